// The table import reader: the first sheet of a CSV, XLS or XLSX file.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

public class ExcelReader
{
	public int RowCount;
	public int ColumnCount;
	private string[,] data = new string[GUITable.maxRows, GUITable.maxColumns];

	public ExcelReader(string path, string fileType)
	{
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		using (var stream = File.OpenRead(path))
		using (var reader = "csv".Equals(fileType, StringComparison.OrdinalIgnoreCase) ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
		{
			// The table holds at most maxRows by maxColumns cells.
			while (RowCount < GUITable.maxRows && reader.Read())
			{
				for (var col = 0; col < reader.FieldCount && col < GUITable.maxColumns; ++col)
				{
					data[RowCount, col] = Convert.ToString(reader.GetValue(col), CultureInfo.InvariantCulture);
					if (data[RowCount, col] != "")
						ColumnCount = Math.Max(ColumnCount, col + 1);
				}
				++RowCount;
			}
		}
	}

	public string GetDataAt(int row, int col)
	{
		return data[row, col] ?? "";
	}

	// Numbers align right, text and empty cells left.
	public static bool IsAlignedLeft(string cell)
	{
		return !ValueHelper.IsDouble(cell);
	}
}

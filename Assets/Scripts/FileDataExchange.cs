/*
 * Reads and writes a plain-text graph file made of four parts: a comma-separated table with one
 * line per column, one setting per line after an END_TABLE marker, material and text entries
 * between MAT_DATA/END_MAT_DATA and TEXTS/END_TEXTS markers, and an optional PIE_DATA line of
 * heights. GraphFile keeps the settings as public fields and collects ObjMaterial and TextData
 * entries. To save, call SetData first, because it clears the collected entries, then the Add
 * methods, then Save. LoadFile fills the same fields and lists back, finding each setting at a
 * fixed offset from END_TABLE. Within an entry, fields are separated by '*' and color or position
 * components by '+'.
 */
using UnityEngine;
using System;
using System.IO;
using System.Data.OleDb;
using System.Text;
using System.Collections.Generic;

public class GraphFile {

	public float[] backGroundColor;
	public float[] lightColor;
	/// <summary>
	/// Pie slice heights. Save writes them as a PIE_DATA block only when the array is non-null and
	/// non-empty, and LoadFile leaves them unchanged when the file has no such block.
	/// </summary>
	public float[] heights;
	public float lightIntensity;
	public float camX;
	public float camY;
	public float camD;
	public float cameraSpeed;
	public int animationData;
	public int cubemapIndex;
	public int planeIndex;
	public int graphType;
	public int graphStyle;
	
	public int firstColumn;
	public int lastColumn;
	public int firstRow;
	public int lastRow;
	public bool isCustomSelection;
	public bool isVertical;
	public bool firstRowHasNames;
	public bool firstColumnHasNames;
	public bool isMultipleMaterial;
	/// <summary>
	/// Filled only by LoadFile, which flattens the table back into one array in the same
	/// column-major order SetData took it; for example, lines "a,b" and "c,d" give a, b, c, d.
	/// </summary>
	public string[] tableData;
	/// <summary>
	/// Set by LoadFile from the line count alone, before any value is parsed, so it only says that
	/// enough lines are present.
	/// </summary>
	public bool loadSuccessful;

	/// <summary>
	/// Table text built by SetData and written unchanged at the start of the file by Save.
	/// </summary>
	private string fileData;
	private string fileName;
	private List<ObjMaterial> materials;
	private List<TextData> texts;
	
	public GraphFile(string fileName) {
		this.fileName = fileName;
		this.materials = new List<ObjMaterial>();
		this.texts = new List<TextData>();
		heights = null;
	}	
	
	/// <summary>
	/// Each output line holds one column: celldata is indexed column-major as i * rows + j. For
	/// example, with rows = 2 and columns = 3, line 0 is cells 0,1, line 1 is cells 2,3 and line 2
	/// is cells 4,5. No trailing newline is added, because Save writes one before END_TABLE.
	/// It starts a new save, so the materials and texts of an earlier save or load are dropped.
	/// </summary>
	public void SetData(string[] celldata, int rows, int columns) {
		StringBuilder sb = new StringBuilder();
		materials.Clear();
		texts.Clear();
		
		for (int i = 0; i < columns; i++) {
			for (int j = 0; j < rows; j++) {
				sb.Append(celldata[i * rows + j]);
				if (j < rows - 1) {
					sb.Append(",");
				}
			}
			if (i < columns - 1) {
				sb.Append("\n");
			}
		}
		
		this.fileData = sb.ToString();
	}
	
	/// <summary>
	/// Uses a fresh instance, so the saved file has no materials, texts or pie block.
	/// </summary>
	public static void SaveFile(string fileName, string[] celldata, int rows, int columns) {
		GraphFile f = new GraphFile(fileName);
		f.SetData(celldata, rows, columns);
		f.Save();
	}
	
	public void AddMaterialData(string name, int materialIndex, Color color, Color specColor, float shininess, float reflection, float metallics, float tiling, GameObject sphere) {
		materials.Add(new ObjMaterial(name, materialIndex, color, specColor, shininess, reflection, metallics, tiling, sphere));	
	}
	public void AddTextData(Vector3 position, string text, Color color, int fontIndex, int fontStyle, int fontSize) {
		texts.Add(new TextData(position, text, color, fontIndex, fontStyle, fontSize));
	}
	public void Save() {
		// Any existing file at the path is removed before a new one is created.
		if (File.Exists(fileName)) {
			File.Delete(fileName);
		}
		
		using (StreamWriter sw = File.CreateText(fileName)) {
			sw.Write(fileData);
			sw.Write("\nEND_TABLE\n");
			sw.WriteLine(graphType);
			sw.WriteLine(firstColumn);
			sw.WriteLine(lastColumn);
			sw.WriteLine(firstRow);
			sw.WriteLine(lastRow);
			sw.WriteLine(isCustomSelection);
			sw.WriteLine(isVertical);
			sw.WriteLine(firstRowHasNames);
			sw.WriteLine(firstColumnHasNames);
			sw.WriteLine(isMultipleMaterial);
			// Both colors need at least four components. They are joined with '*' on one line, and
			// LoadFile splits them on '*'.
			sw.WriteLine(backGroundColor[0] + "*" + backGroundColor[1] + "*" + backGroundColor[2] + "*" + backGroundColor[3]);
			sw.WriteLine(lightColor[0] + "*" + lightColor[1] + "*" + lightColor[2] + "*" + lightColor[3]);
			sw.WriteLine(lightIntensity);
			sw.WriteLine(cubemapIndex);
			sw.WriteLine(planeIndex);
			sw.WriteLine(camX);
			sw.WriteLine(camY);
			sw.WriteLine(camD);
			sw.WriteLine(cameraSpeed);
			sw.WriteLine(animationData);
			sw.WriteLine(graphStyle);
			sw.WriteLine("MAT_DATA");
			for (int i = 0; i < materials.Count; i++) {
				// One line per material, in the order ObjMaterial(string[]) reads it: indices 0 to
				// 8, with both colors as '+'-joined components and spherePos already '+'-joined by
				// its constructor.
				sw.WriteLine(materials[i].name + "*" + materials[i].materialIndex + "*" + materials[i].color[0] + "+" + materials[i].color[1] + "+" + materials[i].color[2] + "+" + materials[i].color[3] + "*" + materials[i].specColor[0] + "+" + materials[i].specColor[1] + "+" + materials[i].specColor[2] + "+" + materials[i].specColor[3] + "*" + materials[i].shininess + "*" + materials[i].reflection + "*" + materials[i].metallics + "*" + materials[i].tiling + "*" + materials[i].spherePos);
			}
			sw.WriteLine("END_MAT_DATA");
			
			sw.WriteLine("TEXTS");
			for (int i = 0; i < texts.Count; i++) {
				// Text entries follow the field order TextData(string[]) reads: position, text,
				// color, font index, style and size.
				sw.WriteLine(texts[i].spherePos + "*" + texts[i].text + "*" + texts[i].color[0] + "+" + texts[i].color[1] + "+" + texts[i].color[2] + "+" + texts[i].color[3] + "*" + texts[i].fontIndex + "*" + texts[i].fontStyle + "*" + texts[i].fontSize);
			}
			sw.WriteLine("END_TEXTS");
			
			if (heights != null && heights.Length > 0) {
				sw.WriteLine("PIE_DATA");
				StringBuilder heightsData = new StringBuilder();
				for (int i = 0; i < heights.Length; i++) {
					if (i != 0) {
						heightsData.Append("*");
					}
					heightsData.Append(heights[i]);
				}
				sw.WriteLine(heightsData.ToString());
				sw.WriteLine("END_PIE_DATA");
			}
		}
	}
	
	public void LoadFile() {
		string fileAllData = File.ReadAllText(fileName);
		string[] fileDataLines = fileAllData.Split('\n');
		string[] strData = null;
		// The field lines follow END_TABLE, whose line number is the table's column count.
		int endTableLine = fileAllData.Substring(0, Math.Max(fileAllData.IndexOf("END_TABLE"), 0)).Split('\n').Length - 1;
		// Lines endTableLine+1 to +21 hold the 21 settings, so at least endTableLine+22 lines must
		// exist. With fewer lines, LoadFile returns and leaves every other field unchanged.
		loadSuccessful = (fileDataLines.Length >= endTableLine + 22);
		
		if (!loadSuccessful) return;
		
		// Trim removes the newline before END_TABLE, so no empty last cell appears, and turning
		// newlines into commas joins the column lines into one list.
		tableData = fileAllData.Substring(0, fileAllData.IndexOf("END_TABLE")).Trim().Replace("\n", ",").Split(',');
		// Field lines are read at fixed offsets from the END_TABLE line, so graphType is the line after it.
		// The order here must match the order of writes in Save.
		graphType = int.Parse(fileDataLines[endTableLine + 1]);
		firstColumn = int.Parse(fileDataLines[endTableLine + 2]);
		lastColumn = int.Parse(fileDataLines[endTableLine + 3]);
		firstRow = int.Parse(fileDataLines[endTableLine + 4]);
		lastRow = int.Parse(fileDataLines[endTableLine + 5]);
		isCustomSelection = bool.Parse(fileDataLines[endTableLine + 6]);
		isVertical = bool.Parse(fileDataLines[endTableLine + 7]);
		firstRowHasNames = bool.Parse(fileDataLines[endTableLine + 8]);
		firstColumnHasNames = bool.Parse(fileDataLines[endTableLine + 9]);
		isMultipleMaterial = bool.Parse(fileDataLines[endTableLine + 10]);
		strData = fileDataLines[endTableLine + 11].Split('*');
		backGroundColor = new float[] { float.Parse(strData[0]), float.Parse(strData[1]), float.Parse(strData[2]), float.Parse(strData[3]) };
		strData = fileDataLines[endTableLine + 12].Split('*');
		lightColor = new float[] { float.Parse(strData[0]), float.Parse(strData[1]), float.Parse(strData[2]), float.Parse(strData[3]) };
		lightIntensity = float.Parse(fileDataLines[endTableLine + 13]);
		cubemapIndex = int.Parse(fileDataLines[endTableLine + 14]);
		planeIndex = int.Parse(fileDataLines[endTableLine + 15]);
		camX = float.Parse(fileDataLines[endTableLine + 16]);
		camY = float.Parse(fileDataLines[endTableLine + 17]);
		camD = float.Parse(fileDataLines[endTableLine + 18]);
		cameraSpeed = float.Parse(fileDataLines[endTableLine + 19]);
		animationData = int.Parse(fileDataLines[endTableLine + 20]);
		graphStyle = int.Parse(fileDataLines[endTableLine + 21]);
		// The line after graphStyle is the MAT_DATA marker. The loop skips it and stops at
		// END_MAT_DATA, so an empty section adds nothing.
		int j = endTableLine + 22;
		while (j < fileDataLines.Length && !fileDataLines[j].Contains("END_MAT_DATA")) {
			if (fileDataLines[j].Contains("MAT_DATA")) {
				j++;
				continue;
			}
			// Entries are added to whatever the list already holds, such as entries from
			// AddMaterialData.
			materials.Add(new ObjMaterial(fileDataLines[j].Split('*')));
			j++;
		}
		// Steps past END_MAT_DATA so the next loop starts at the TEXTS marker.
		j++;
		while (j < fileDataLines.Length && !fileDataLines[j].Contains("END_TEXTS")) {
			if (fileDataLines[j].Contains("TEXTS")) {
				j++;
				continue;
			}
			texts.Add(new TextData(fileDataLines[j].Split('*')));
			j++;
		}
		// Steps past END_TEXTS. The pie block is optional, and without it heights stay as they
		// were, which is null for a new instance.
		j++;
		if (j < fileDataLines.Length && fileDataLines[j].Contains("PIE_DATA")) {
			j++;
			// The heights are on the single line after PIE_DATA, '*'-separated as Save wrote them.
			string[] heightsData = fileDataLines[j].Split('*');
			heights = new float[heightsData.Length];
			for (int i = 0; i < heights.Length; i++) {
				heights[i] = float.Parse(heightsData[i]);
			}
		}
	}
	
	/// <summary>
	/// Returns a new array, but its elements are the same ObjMaterial objects that the list holds.
	/// </summary>
	public ObjMaterial[] GetMaterialsArray() {
		return materials.ToArray();
	}
	public TextData[] GetTextArray() {
		return texts.ToArray();
	}
}

/// <summary>
/// One material entry, kept as plain numbers and strings so it can be written as a single
/// '*'-separated line and rebuilt from one.
/// </summary>
public class ObjMaterial {
	/// <summary>
	/// The spherePos value written when a material has no sphere.
	/// </summary>
	public const string NO_SPHERE = "NONE";
	
	public string name;
	public int materialIndex;
	public float[] color;
	public float[] specColor;
	public float shininess;
	public float reflection;
	public float metallics;
	public float tiling;
	public string spherePos;
	
	/// <summary>
	/// Leaves every field at its default except the two colors, which start as four zeros each.
	/// </summary>
	public ObjMaterial() {
		color = new float[4];
		specColor = new float[4];
	}
	/// <summary>
	/// Converts the Unity colors to r, g, b, a arrays. The sphere divisor is orthographicSize*0.2,
	/// so with size 10 a sphere at local x = 4 is stored as 2, while z is kept as it is.
	/// </summary>
	public ObjMaterial(string name, int materialIndex, Color color, Color specColor, float shininess, float reflection, float metallics, float tiling, GameObject sphere) {
		this.name = name;
		this.materialIndex = materialIndex;
		this.shininess = shininess;
		this.reflection = reflection;
		this.metallics = metallics;
		this.tiling = tiling;
		this.color = new float[] {color.r, color.g, color.b, color.a};
		this.specColor = new float[] { specColor.r, specColor.g, specColor.b, specColor.a };
		// The sphere position is stored as "x+y+z" text, or as NO_SPHERE when no sphere is given.
		// It is kept as a string and never parsed here. x and y are stored unzoomed, as
		// SphereControl keeps them.
		this.spherePos = (sphere == null) ? NO_SPHERE : (sphere.transform.localPosition.x / (Camera.main.orthographicSize*0.2f) + "+" + sphere.transform.localPosition.y / (Camera.main.orthographicSize*0.2f) + "+" + sphere.transform.localPosition.z);
	}
	
	/// <summary>
	/// Expects the nine fields of one split material line in Save's order. Fewer fields, or a color
	/// with fewer than four '+' parts, throws an index exception.
	/// </summary>
	public ObjMaterial(string[] strData) {
		string[] colorData = null;
		this.name = strData[0];
		this.materialIndex = int.Parse(strData[1]);
		colorData = strData[2].Split('+');
		this.color = new float[] { float.Parse(colorData[0]), float.Parse(colorData[1]), float.Parse(colorData[2]), float.Parse(colorData[3]) };
		colorData = strData[3].Split('+');
		this.specColor = new float[] { float.Parse(colorData[0]), float.Parse(colorData[1]), float.Parse(colorData[2]), float.Parse(colorData[3]) };
		this.shininess = float.Parse(strData[4]);
		this.reflection = float.Parse(strData[5]);
		this.metallics = float.Parse(strData[6]);
		this.tiling = float.Parse(strData[7]);
		this.spherePos = strData[8];
	}
}

/// <summary>
/// One text label entry, saved and loaded like ObjMaterial but with six fields.
/// </summary>
public class TextData {
	public string spherePos;	
	public string text;
	public float[] color;
	public int fontIndex;
	public int fontStyle;
	public int fontSize;
	
	public TextData() {
		color = new float[4];	
	}
	
	/// <summary>
	/// Reads the six fields of one split text line and keeps spherePos as its '+'-joined string.
	/// </summary>
	public TextData(string[] strData) {
		string[] colorData = null;
		this.spherePos = strData[0];
		this.text = strData[1];
		colorData = strData[2].Split('+');
		this.color = new float[] { float.Parse(colorData[0]), float.Parse(colorData[1]), float.Parse(colorData[2]), float.Parse(colorData[3]) };
		this.fontIndex = int.Parse(strData[3]);
		this.fontStyle = int.Parse(strData[4]);
		this.fontSize = int.Parse(strData[5]);
	}
	
	public TextData(Vector3 position, string text, Color color, int fontIndex, int fontStyle, int fontSize) {
		// Unlike ObjMaterial, the position is stored as given, with no division by the camera
		// size.
		this.spherePos = position.x + "+" + position.y + "+" + position.z;
		this.text = text;
		this.color = new float[] { color.r, color.g, color.b, color.a };
		this.fontIndex = fontIndex;
		this.fontStyle = fontStyle;
		this.fontSize = fontSize;
	}
}

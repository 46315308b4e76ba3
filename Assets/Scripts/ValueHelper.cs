// The value test for table cells.
using System.Globalization;

public static class ValueHelper
{
	// True when UnityBuiltins.parseFloat reads the cell as a number.
	public static bool IsDouble(string s)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}
}

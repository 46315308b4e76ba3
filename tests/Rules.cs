// Tests of the rules the features rest on: selection checks, chart geometry, the .3dc file, import, menus, licence.
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test fills a fresh editor with a small table, selects part of it, picks a chart type and
/// clicks Chart, then counts the tagged pieces drawn and looks for the warning.
/// </summary>
public class SelectionRules
{
	/// <summary>
	/// Output text that marks a refused selection.
	/// </summary>
	const string Warning = "Error while looking for data to chart";
	/// <summary>
	/// Row 1 and column A hold text, so A1:C3 has numbers only in B2:C3; that 2 by 2 block gives
	/// four bars, or two slices when one of its rows or columns is charted.
	/// </summary>
	static readonly string[] named = { "Name,A,B", "x,1,2", "y,3,4" };

	// Charts the cells and selection with the chart type picked from the menu: its pieces, and whether it warned.
	static (int, bool) Chart(string type, string tag, string from, string to, bool titles, params string[] rows)
	{
		using Session s = Session.Editor();
		Session.Table(rows);
		// Both title flags take the same value, so titles are either on both sides or on neither.
		Session.Select(from, to, titles, titles);
		string o = s.Do($"menu {type}\nclick \"Chart\"\nwait 0.5");
		// Pieces are counted by the tag the chart type draws, such as "Bar" or "PiePiece", and
		// paired with whether the warning appeared.
		return (Session.Tagged(tag).Length, o.Contains(Warning));
	}

	[Fact]
	public void Bars_AcceptNumbersWithTitles() => Assert.Equal((4, false), Chart("Bars", "Bar", "A1", "C3", true, named));

	[Fact]
	public void Bars_RefuseTextOutsideTitles() => Assert.Equal((0, true), Chart("Bars", "Bar", "A1", "C3", false, named));

	[Fact]
	public void Bars_RefuseAnEmptyCell() => Assert.Equal((0, true), Chart("Bars", "Bar", "A1", "B2", false, "1,2", ",4"));

	[Fact]
	public void Bars_RefuseTextInACustomSelection()
	{
		using Session s = Session.Editor();
		Session.Table(named);
		// Ctrl+click adds A3, which holds the text "y", to B2, making a custom selection that
		// mixes text and a number.
		string o = s.Do($"click {Session.Cell("B2")}\nctrl+click {Session.Cell("A3")}\nclick \"Chart\"\nwait 0.5");
		Assert.True(GUITable.isCustomSelection);
		Assert.Contains(Warning, o);
	}

	[Fact]
	public void Pie_AcceptsOneColumnOfNumbers() => Assert.Equal((2, false), Chart("Pie", "PiePiece", "B2", "B3", false, named));

	[Fact]
	public void Pie_TakesTitlesAsNamesNotSlices()
	{
		// A1:B3 names slices x and y with values 1 and 3; A1:C2 names them A and B with 1 and 2;
		// both give two slices.
		Assert.Equal((2, false), Chart("Pie", "PiePiece", "A1", "B3", true, named));
		Assert.Equal((2, false), Chart("Pie", "PiePiece", "A1", "C2", true, named));
	}

	[Fact]
	public void Pie_RefusesText() => Assert.Equal((0, true), Chart("Pie", "PiePiece", "B1", "B3", false, named));

	[Fact]
	public void Pie_RefusesSeveralColumns() => Assert.Equal((0, true), Chart("Pie", "PiePiece", "B2", "C3", false, named));

	[Fact]
	public void Pie_RefusesAnEmptyCell() => Assert.Equal((0, true), Chart("Pie", "PiePiece", "A1", "A3", false, "1", "", "3"));

	[Fact]
	public void Line_AcceptsNumbersWithTitles() => Assert.Equal((2, false), Chart("Line", "LineDraw", "A1", "C3", true, named));

	/// <summary>
	/// B2:C2 is a single row, too little for a line.
	/// </summary>
	[Fact]
	public void Line_RefusesASingleRow() => Assert.Equal((0, true), Chart("Line", "LineDraw", "B2", "C2", false, named));

	[Fact]
	public void Line_RefusesTextOutsideTitles() => Assert.Equal((0, true), Chart("Area", "LineDraw", "A1", "C3", false, named));

	[Fact]
	public void StackedAreas_DrawWithTitlesOnOneSideOrACustomSelection()
	{
		using Session s = Session.Editor();
		Session.Table(named);
		// Only line objects whose mesh was built count as drawn.
		int Drawn(string commands)
		{
			s.Do(commands + "\nwait 0.5");
			return Session.Tagged("LineDraw").Count(l => l.GetComponent<MeshFilter>().mesh != null);
		}
		// Titles on one side only: the second flag over A2:C3 here, the first flag over B1:C3
		// below.
		Session.Select("A2", "C3", false, true);
		Assert.Equal((2, 2), (Drawn("menu Stacked Area\nclick \"Chart\""), Drawn("menu Percentage Area")));
		Session.Select("B1", "C3", true, false);
		Assert.Equal((2, 2), (Drawn("click \"Swap Axis\""), Drawn("menu Stacked Area")));
		// Back on the Data tab, B2, C2 and C3 form a custom selection, which draws one area.
		s.Do($"click \"Data\"\nclick {Session.Cell("B2")}\nctrl+click {Session.Cell("C2")}\nctrl+click {Session.Cell("C3")}");
		Assert.Equal((1, 1), (Drawn("click \"Chart\""), Drawn("menu Percentage Area")));
	}

	[Fact]
	public void Line_RefusesAnEmptyCell() => Assert.Equal((0, true), Chart("Line", "LineDraw", "A1", "A3", false, "1", "", "3"));
}

/// <summary>
/// Charts one column or a small table and checks where the pieces land: bar heights scale so the
/// largest value reaches 7, percentage stacks each sum to 7, pie angles share 360 degrees in
/// proportion, and line vertices are spaced 2 units along x.
/// </summary>
public class Geometry
{
	// The values 2, 4, 8 down column A, charted with the chart type picked from the menu.
	static Session Chart(string type, params string[] rows)
	{
		// Returned undisposed so the caller can inspect the chart; each caller disposes it with
		// using.
		Session s = Session.Editor();
		Session.Table(rows);
		// The last column letter comes from the first row's field count and the last row from the
		// row count: three rows of "1,3" give B3, one column of three values gives A3.
		Session.Select("A1", (char)('A' + rows[0].Split(',').Length - 1) + rows.Length.ToString());
		s.Do($"menu {type}\nclick \"Chart\"\nwait 0.5");
		return s;
	}

	[Fact]
	public void BarHeightsFollowTheValues()
	{
		using Session s = Chart("Bars", "2", "4", "8");
		float[] heights = Session.Tagged("Bar").Select(b => b.GetComponent<BarPiece>().endY).ToArray();
		// The largest value 8 maps to 7, a scale of 0.875, so 2 and 4 give 1.75 and 3.5.
		Assert.Equal(new[] { 1.75f, 3.5f, 7f }, heights);
		// The tallest bar's mesh is expected 7.2 tall, 0.2 above its endY.
		Assert.Equal(7.2f, Session.Tagged("Bar")[2].GetComponent<MeshFilter>().mesh.bounds.size.y, 3);
	}

	[Fact]
	public void PercentageBarStacksAreEquallyTall()
	{
		using Session s = Chart("Percentage Bars", "1,3", "2,2", "5,15");
		BarPiece[] pieces = Session.Tagged("Bar").Select(b => b.GetComponent<BarPiece>()).ToArray();
		Assert.Equal(6, pieces.Length);
		foreach (var stack in pieces.GroupBy(p => p.transform.localPosition.x))
			Assert.Equal(7f, stack.Sum(p => p.endY), 3);
		// Stacks are grouped by x; the smallest piece is 1 of the 1 + 3 row, a quarter of 7.
		Assert.Equal(1.75f, pieces.Min(p => p.endY), 3);
	}

	[Fact]
	public void PieSlicesAreProportionalAndCloseTheCircle()
	{
		using Session s = Chart("Pie", "1", "3", "5");
		PiePiece[] slices = Session.Tagged("PiePiece").Select(p => p.GetComponent<PiePiece>()).ToArray();
		// Values 1, 3 and 5 total 9, so each unit is 40 degrees: slices span 0 to 40, 40 to 160
		// and 160 to 360.
		Assert.Equal(new[] { 0f, 40f, 160f }, slices.Select(p => p.startAngle));
		Assert.Equal(new[] { 40f, 160f, 360f }, slices.Select(p => p.endAngle));
	}

	// Stacked and percentage bars, first chart and after a swap: one series per title, each in its own colour.
	[Fact]
	public void StackedBarSeriesTakeTheirTitlesAndColours()
	{
		using Session s = Session.Editor();
		// Column A stays empty, so the titles sit in row 1 and column B.
		Session.Table(",Name,A,B", ",x,1,2", ",y,3,4");
		Session.Select("B1", "D3", true, true);
		string Series(string commands)
		{
			s.Do(commands + "\nwait 0.5");
			// Joins the field names of the graph's relations and appends how many distinct bar
			// colours are used, giving for example "A,B 2".
			string names = string.Join(",", Enumerable.Range(0, GUIGraph.relations.length).Select(i => ((GraphsBulletRelation)GUIGraph.relations[i]).fieldName));
			return names + " " + Session.Tagged("Bar").Select(b => b.GetComponent<Renderer>().material.color).Distinct().Count();
		}
		Assert.Equal(("A,B 2", "A,B 2"), (Series("menu Stacked Bars\nclick \"Chart\""), Series("menu Percentage Bars")));
		// After the swap the row titles x and y become the series, and a later Stacked Bars pick
		// keeps them.
		Assert.Equal(("x,y 2", "x,y 2"), (Series("click \"Swap Axis\""), Series("menu Stacked Bars")));
	}

	[Fact]
	public void LineVerticesSitAtTheValues()
	{
		using Session s = Chart("Line", "2", "4", "8");
		Vector3[] v = Session.Tagged("LineDraw").Single().GetComponent<MeshFilter>().mesh.vertices;
		float[] values = { 2, 4, 8 };
		for (int i = 0; i < 3; i++)
		{
			// Each point owns four vertices, so point i starts at vertex 4i, 2 units along x from
			// the previous one.
			Assert.Equal(2f * i, v[4 * i].x);
			// v[0].y stands for the value 2, so the point for 8 lies four times as high.
			Assert.Equal(v[0].y / 2 * values[i], v[4 * i].y, 3);
		}
		Assert.True(v[8].y > 3);
	}
}

/// <summary>
/// Each test changes the sales chart, saves chart.3dc, starts a new table and opens the file again,
/// then checks the change came back.
/// </summary>
public class RoundTrip
{
	// Saves the chart, starts a new table on the Data tab, then opens the file again.
	static void SaveNewOpen(Session s, string afterNew = "")
	{
		// afterNew runs between New and Open, so whatever it picks must be overwritten by the
		// opened file.
		s.Do("menu Save As\nchart.3dc\nclick \"Data\"\nmenu New\n" + afterNew + "\nmenu Open\nchart.3dc\nwait 1.5");
	}

	[Fact]
	public void CameraAndAnimationsComeBack()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("hold left 1\nhold a 1\nclick \"Zoom\"");
		float x = CameraControl.x, size = Camera.main.orthographicSize;
		// These picks differ from the saved ones; after Open the ticks must show the saved Zoom
		// and Forward Fast again.
		SaveNewOpen(s, "menu Zoom\nmenu Oscillation\nmenu Forward Slow");
		Assert.Equal(x, CameraControl.x, 3);
		Assert.Equal(size, Camera.main.orthographicSize, 3);
		string menus = s.Do("menus");
		Assert.Contains("[x] Zoom", menus);
		Assert.DoesNotContain("[x] Oscillation", menus);
		Assert.Contains("[x] Forward Fast", menus);
		Assert.DoesNotContain("[x] Forward Slow", menus);
		// Opened again with the saved speed's preset already ticked.
		s.Do("menu Open\nchart.3dc\nwait 1.5");
		Assert.Contains("[x] Forward Fast", s.Do("menus"));
	}

	[Fact]
	public void MaterialsComeBack()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// Chrome is picked and its dialog confirmed, then Map 1, whose cube texture must be named
		// Sky after reopening.
		s.Do("click \"Chrome\"\nclick \"OK\"\nmenu Map 1");
		Color[] colours = Colours("color"), specular = Colours("_SpecColor");
		SaveNewOpen(s);
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal("Chrome", b.GetComponent<Renderer>().material.name));
		Assert.Equal(colours, Colours("color"));
		Assert.Equal(specular, Colours("_SpecColor"));
		Assert.Equal("Sky", Session.Tagged("Bar")[0].GetComponent<Renderer>().material.GetTexture("_Cube").name);
		string menus = s.Do("menus");
		Assert.Contains("[x] Chrome", menus);
		Assert.Contains("[x] Map 1", menus);
		// Saved a second time, then opened while the Chart tab shows the chart.
		s.Do("menu Save\nmenu Open\nchart.3dc\nwait 1.5");
		// The file saved a second time holds exactly two lines containing "*NONE".
		Assert.Equal(2, File.ReadAllLines(s.InDir("chart.3dc")).Count(l => l.Contains("*NONE")));
		Assert.Equal(1, GUITable.selectedOption);
		Assert.Equal(colours, Colours("color"));
		s.Do("click \"Multiple\"");
		SaveNewOpen(s);
		Assert.Contains("[x] Multiple", s.Do("menus"));
	}

	/// <summary>
	/// Reads one colour property from every bar in tag order, so lists from before and after
	/// compare element by element.
	/// </summary>
	static Color[] Colours(string name) => Session.Tagged("Bar").Select(b => b.GetComponent<Renderer>().material.GetColor(name)).ToArray();

	[Fact]
	public void TextsComeBack()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Titles\"\nwait 0.5\nclick \"New Text\"\nwait 0.5\nhold a 0.5");
		FieldController field = Text().GetComponent<FieldController>();
		Color red = new Color(0.9f, 0.1f, 0.1f, 1);
		(field.fontColor, field.fontIndex, field.fontStyle, field.fontSize) = (red, 1, 1, 15);
		string[] at = Placed();
		SaveNewOpen(s);
		Assert.Equal(at, Placed());
		field = Text().GetComponent<FieldController>();
		Assert.Equal((red, 1, 1, 15), (field.fontColor, field.fontIndex, field.fontStyle, field.fontSize));
		Assert.Equal(red, Text().GetComponent<CCText>().Color);
	}

	/// <summary>
	/// The one text object whose content is "Text", made by New Text.
	/// </summary>
	static GameObject Text() => Session.Tagged("TextField").Single(t => t.GetComponent<CCText>().Text == "Text");

	// Where the texts and legend spheres are anchored on the screen, to the pixel.
	static string[] Placed() => Session.Tagged("TextField").Concat(Session.Tagged("Spheres"))
		.Select(o => Camera.main.WorldToScreenPoint(o.transform.position)).Select(p => $"{p.x:F0} {p.y:F0}").Order().ToArray();

	[Fact]
	public void BackgroundAndLightComeBack()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Bkg. Color\"\n1 0 0 1\nwait 1.5\nclick \"Light\"\nclick 834 182\n0 1 0 1\nclick \"OK\"");
		SaveNewOpen(s);
		Assert.Equal(new Color(1, 0, 0, 1), Camera.main.backgroundColor);
		Assert.Equal(new Color(0, 1, 0, 1), Session.Find<Light>().color);
	}

}

/// <summary>
/// cellData is laid out column by column in steps of 100: column c, row r sits at (c - 1) * 100 +
/// (r - 1).
/// </summary>
public class ImportRules
{
	[Fact]
	public void LargeCsvIsClampedTo100By13()
	{
		using Session s = Session.Editor();
		StringBuilder csv = new StringBuilder();
		// 120 rows of 15 fields, each field naming its row and column, so every kept cell shows
		// where it came from.
		for (int r = 1; r <= 120; r++)
			csv.AppendLine(string.Join(",", Enumerable.Range(1, 15).Select(c => "r" + r + "c" + c)));
		File.WriteAllText(s.InDir("big.csv"), csv.ToString());
		string o = s.Do("menu Import Data\nbig.csv");
		Assert.DoesNotContain("Exception", o);
		Assert.Equal("r100c1", GUITable.cellData[99]);
		// Index 1299 is 12 * 100 + 99, row 100 of column 13.
		Assert.Equal("r100c13", GUITable.cellData[1299]);
		Assert.DoesNotContain(GUITable.cellData, c => c.StartsWith("r101") || c.EndsWith("c14"));
	}

	[Fact]
	public void ImportedNumbersAlignRight()
	{
		using Session s = Session.Editor();
		s.Import("sales.csv");
		// Index 1 is row 2 of column A, left aligned; index 101 is row 2 of column B, right
		// aligned.
		Assert.True(GUITable.cellsAlignLeft[1]);
		Assert.False(GUITable.cellsAlignLeft[101]);
	}

	[Fact]
	public void TypedNumbersAlignRightOnceTheEditSettles()
	{
		using Session s = Session.Editor();
		s.Do($"click {Session.Cell("A1")}\ntype 12\nkey return");
		// The typed number stays left aligned until the wait lets the edit settle, and the table
		// is then marked unsaved.
		Assert.True(GUITable.cellsAlignLeft[0]);
		s.Do("wait 1.5");
		Assert.False(GUITable.cellsAlignLeft[0]);
		Assert.False(GUITable.isSaved);
	}
}

/// <summary>
/// Each test picks a menu entry and checks the state it reaches: chart type and style, screen size,
/// scene, material, camera animation or image export.
/// </summary>
public class MenuDispatch
{
	[Fact]
	public void ChartPickSwitchesTypeAndTick()
	{
		using Session s = Session.Editor();
		s.Do("menu Pie");
		// Pie sets type 1 style 0; Percentage Area sets type 3 style 2 and alone stays ticked.
		Assert.Equal((1, 0), (GUITable.graphType, GUITable.graphStyle));
		s.Do("menu Percentage Area");
		Assert.Equal((3, 2), (GUITable.graphType, GUITable.graphStyle));
		string menus = s.Do("menus");
		Assert.Contains("[x] Percentage Area", menus);
		Assert.DoesNotContain("[x] Pie", menus);
		Assert.DoesNotContain("[x] Bars", menus);
	}

	[Fact]
	public void ResolutionPickSetsTheScreen()
	{
		using Session s = Session.Editor();
		s.Do("menu 800 x 600");
		Assert.Equal((800, 600), (Screen.width, Screen.height));
		Assert.Contains("[x] 800 x 600", s.Do("menus"));
	}

	[Fact]
	public void ScenePickReachesTheGraph()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("menu Titles\nwait 0.5");
		Assert.Equal(2, Session.Tagged("TextField").Length);
		s.Do("menu Background Color\n0 0 1 1");
		Assert.Equal(new Color(0, 0, 1, 1), Camera.main.backgroundColor);
	}

	[Fact]
	public void MaterialPickReachesTheGraph()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("menu Wood");
		Assert.True(Session.Shows("Wood Material Options"));
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal("Wood", b.GetComponent<Renderer>().material.name));
	}

	[Fact]
	public void AnimationPickReachesTheCamera()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// Reverse Slow shows a slider at -20, and after a second of Test the camera x lies within
		// 5 of it.
		s.Do("menu Reverse Slow\nmenu Around\nmenu Test\nwait 1");
		Assert.Contains(GUI.Screen, r => r.Kind == "Slider" && r.Value == "-20");
		Assert.InRange(CameraControl.x, -25, -15);
	}

	[Fact]
	public void ExportImagePickWritesTheFile()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("menu Export Image\nshot.jpg\nwait 0.5");
		Assert.True(File.Exists(s.InDir("shot.jpg")));
	}
}

/// <summary>
/// Checks that neither a stored nor a typed key unlocks the program.
/// </summary>
public class Licence
{
	const string Key = "ABCDEFGHIJKLMNOPQRSTUVWXYZ123456";

	[Fact]
	public void NoGeneratedPasswordMatchesAnEnteredKey()
	{
		// For each of three product names the generated password must be non-empty and differ from
		// the key.
		foreach (string product in new[] { "Subscription", "Charts", "PayPerPlay" })
		{
			Assert.NotEqual(Key, GUIAbout.generatePassword("user@example.com", product));
			Assert.NotEqual("", GUIAbout.generatePassword("user@example.com", product));
		}
	}

	[Fact]
	public void StoredKeyDoesNotUnlockAtStart()
	{
		using Session s = new Session(prefs: "Email=user%40example.com\nKeyCode=" + Key + "\n");
		s.Do("wait 2");
		Assert.True(Session.Shows("Email or KeyCode is not correct."));
		s.Do("wait 2\nclick \"Chart\"");
		// unlocked is turned into a bool through the Boo runtime's ToBool.
		Assert.False(Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked));
		Assert.True(Session.Shows("watermark"));
	}

	[Fact]
	public void ShortKeyAsksForBothFields()
	{
		using Session s = Session.Editor();
		// A four-character key with an email filled in gets the fill-in-each-field message and
		// leaves the program locked.
		s.Do("click \"About\"\nwait 0.5\nclick 512 269\ntype user@example.com\nclick 512 339\ntype 1234\nclick \"Unlock\"");
		Assert.True(Session.Shows("Please fill in each field"));
		Assert.False(Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked));
	}
}

// One test per feature, driven through the player's commands.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Features
{
	/// <summary>
	/// The local server serves these files; a test that changes them copies the folder first, as
	/// NewMajorVersionOffersDownload does, so the shared folder stays as it is.
	/// </summary>
	static readonly string web = Path.Combine(Session.Root, "stubs", "web");

	[Fact]
	public void IntroOpensEditor()
	{
		using Session s = new Session();
		// One second in, the intro still shows; four seconds in all are enough for the Editor to
		// load.
		s.Do("wait 1");
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.True(Session.Shows("intro"));
		s.Do("wait 3");
		Assert.Equal("Editor", Application.loadedLevelName);
		Assert.True(Session.Shows("Titles on First Row"));
	}

	[Fact]
	public void AppStoreQuitsWithoutReceipt()
	{
		// Before Mac OS X 10.6.6 Validator.Start quits at once; later, with no receipt, it quits with exit code 173.
		foreach ((string os, int code) in new[] { ("Mac OS X 10.6.5", 0), ("Mac OS X 10.9.5", 173) })
		{
			// Set before the session starts so the version check sees it; Session.Dispose clears
			// it again at the end of each pass of the loop.
			System.Environment.SetEnvironmentVariable("OPERATING_SYSTEM", os);
			using Session s = new Session(RuntimePlatform.OSXPlayer, appStore: true);
			s.Do("wait 3");
			// Both versions quit and never reach the Editor; only the exit code tells them apart.
			Assert.True(EngineHost.HasQuit);
			Assert.Equal(code, EngineHost.ExitCode);
			Assert.NotEqual("Editor", Application.loadedLevelName);
		}
	}

	[Fact]
	public void UpdateIsWrittenAndInstalled()
	{
		// Both platforms write the update as Data/Data.zip in the program's folder (the data folder's parent).
		foreach ((RuntimePlatform platform, string zip) in new[] { (RuntimePlatform.WindowsPlayer, "WData.zip"), (RuntimePlatform.OSXPlayer, "Data.zip") })
		{
			using Session s = new Session(platform);
			using Web server = new Web(web);
			// Until waits in real time, because the update goes over a real HTTP connection to the
			// local Web server.
			s.Until(() => Session.Shows("Update Installed"));
			// The bytes written must equal the platform's own zip on the server: WData.zip for
			// Windows, Data.zip for Mac.
			Assert.Equal(File.ReadAllBytes(Path.Combine(web, "Charts", "downloads", zip)), File.ReadAllBytes(s.InDir("Data/Data.zip")));
			Assert.False(Session.Shows("Download"));
			s.Do("wait 3");
			Assert.Equal("Editor", Application.loadedLevelName);
		}
	}

	[Fact]
	public void NewMajorVersionOffersDownload()
	{
		using Session s = new Session();
		// The web folder is copied into the session's own folder, so writing the version file
		// below changes only this copy.
		string copy = s.InDir("web");
		foreach (string f in Directory.GetFiles(web, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(copy, Path.GetRelativePath(web, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		File.WriteAllText(Path.Combine(copy, "Charts", "downloads", "mayorversion.txt"), "3");
		using Web server = new Web(copy);
		s.Until(() => Session.Shows("Download"));
		Assert.True(Session.Shows("There is a new Charts version 1.0.0.2"));
		// Download opens a web page through OpenURL, and no zip is written into the session
		// folder.
		Assert.Contains("OpenURL: http", s.Do("click \"Download\""));
		Assert.Empty(Directory.GetFiles(s.Dir, "*Data.zip"));
	}

	[Fact]
	public void Tabs()
	{
		using Session s = Session.Editor();
		// Chart only switches the option inside the Editor scene, while Instructions and About
		// load their own levels, which is why those clicks need a wait.
		s.Do("click \"Chart\"");
		Assert.Equal(1, GUITable.selectedOption);
		Assert.True(Session.Shows("Swap Axis"));
		s.Do("click \"Instructions\"\nwait 0.5");
		Assert.Equal("Instructions", Application.loadedLevelName);
		s.Do("click \"About\"\nwait 0.5");
		Assert.Equal("About", Application.loadedLevelName);
		s.Do("click \"Data\"\nwait 0.5");
		Assert.Equal("Editor", Application.loadedLevelName);
		Assert.Equal(0, GUITable.selectedOption);
		Assert.True(Session.Shows("Titles on First Row"));
	}

	[Fact]
	public void TypeEnterArrowsDelete()
	{
		using Session s = Session.Editor();
		// Session.Cell puts A1's centre at 125 120 (125 + 150 × 0, 90 + 30 × 1); the second click
		// and 42 replace the 7, and Return moves the selection down to A2, index 1.
		s.Do($"click {Session.Cell("A1")}\ntype 7\nkey return\nclick {Session.Cell("A1")}\ntype 42\nkey return");
		Assert.Equal("42", GUITable.cellData[0]);
		Assert.True(GUITable.cellsSelected[1]);
		// The 5 goes into A2 and Return moves on to A3; up comes back to A2 and right reaches B2,
		// index 100 × 1 + 1 = 101, leaving A3 (index 2) unselected.
		s.Do("type 5\nkey return\nkey up\nkey right");
		Assert.Equal("5", GUITable.cellData[1]);
		Assert.True(GUITable.cellsSelected[101]);
		Assert.False(GUITable.cellsSelected[2]);
		// Delete clears only the selected A1; A2 keeps its 5.
		s.Do($"click {Session.Cell("A1")}\nkey delete");
		Assert.Equal("", GUITable.cellData[0]);
		Assert.Equal("5", GUITable.cellData[1]);
	}

	[Fact]
	public void SelectColumnRowRangeAndCells()
	{
		using Session s = Session.Editor();
		// Shift+click before any cell was clicked takes the clicked cell as the anchor.
		s.Do($"shift+click {Session.Cell("B2")}");
		// B2 is column 1, row 2, so its index is 100 × 1 + (2 − 1) = 101, the one selected cell.
		Assert.Equal(101, Enumerable.Range(0, 1300).Single(i => GUITable.cellsSelected[i]));
		// The column header B selects all 100 cells of column 1, indices 100 to 199.
		s.Do("click \"B\"");
		Assert.Equal(100, Enumerable.Range(0, 1300).Count(i => GUITable.cellsSelected[i] && i / 100 == 1));
		// A row header replaces the column selection: row 3 is index 2 in each of the 13 columns,
		// so 13 cells and no others.
		s.Do("click \"3\"");
		Assert.Equal(13, Enumerable.Range(0, 1300).Count(i => GUITable.cellsSelected[i] && i % 100 == 2));
		Assert.Equal(13, GUITable.cellsSelected.Count(b => b));
		// A1 to C4 spans columns 1 to 3 and rows 1 to 4, 3 × 4 = 12 cells, each drawn with the
		// cellStyles2 style.
		s.Do($"click {Session.Cell("A1")}\nshift+click {Session.Cell("C4")}");
		Assert.Equal((1, 3, 1, 4), (GUITable.firstCol, GUITable.lastCol, GUITable.firstRow, GUITable.lastRow));
		Assert.Equal(12, GUITable.cellsSelected.Count(b => b));
		Assert.Equal(12, s.Do("screen").Split('\n').Count(l => l.Contains(" style cellStyles2")));
		Assert.False(GUITable.isCustomSelection);
		// Ctrl+click adds single cells, E7 at 100 × 4 + 6 = 406 and F9 at 100 × 5 + 8 = 508,
		// giving 12 + 2 = 14 and a custom selection.
		s.Do($"ctrl+click {Session.Cell("E7")}\nctrl+click {Session.Cell("F9")}");
		Assert.True(GUITable.isCustomSelection);
		Assert.True(GUITable.cellsSelected[406] && GUITable.cellsSelected[508]);
		Assert.Equal(14, GUITable.cellsSelected.Count(b => b));
	}

	[Fact]
	public void TitleToggles()
	{
		using Session s = Session.Editor();
		// The first click turns the row toggle on and leaves the column toggle off.
		s.Do("click \"Titles on First Row\"");
		Assert.True(GUITable.firstRowHasNames);
		Assert.False(GUITable.firstColumnHasNames);
		// The toggles act apart: turning the column one on leaves the row one on, and the second
		// click on the row toggle turns it off.
		s.Do("click \"Titles on First Column\"\nclick \"Titles on First Row\"");
		Assert.True(GUITable.firstColumnHasNames);
		Assert.False(GUITable.firstRowHasNames);
	}

	[Fact]
	public void FileMenu()
	{
		using Session s = Session.Editor();
		// In sales.csv the cell A2, index 1, holds North.
		s.Import("sales.csv");
		Assert.Equal("North", GUITable.cellData[1]);
		Assert.Equal("sales.csv", GUITable.fileName);
		// Save and Save As each take the next line as the file name; New then empties the table
		// and names it Untitled.
		s.Do("menu Save\nfirst.3dc\nmenu Save As\nsecond.3dc\nmenu New");
		Assert.True(File.Exists(s.InDir("first.3dc")) && File.Exists(s.InDir("second.3dc")));
		Assert.Equal("", GUITable.cellData[1]);
		Assert.Equal("Untitled", GUITable.fileName);
		// The wait gives the opened file time to reach the table.
		s.Do("menu Open\nfirst.3dc\nwait 1");
		Assert.Equal("North", GUITable.cellData[1]);
		Assert.Equal("first.3dc", GUITable.fileName);
		s.Do("menu Exit");
		Assert.True(EngineHost.HasQuit);
	}

	[Fact]
	public void FileKeys()
	{
		using Session s = Session.Editor();
		s.Do("key ctrl+i\n" + Session.Csv("sales.csv"));
		Assert.Equal("15", GUITable.cellData[201]);
		// Ctrl+Shift+S asks once (Save As only); Ctrl+S on a selected cell saves it, not wipes it.
		string o = s.Do($"key ctrl+shift+s\nfirst.3dc\nclick {Session.Cell("C2")}\nkey ctrl+s\nkey ctrl+n");
		Assert.Single(o.Split('\n'), l => l.StartsWith("Save file"));
		Assert.True(File.Exists(s.InDir("first.3dc")));
		// Ctrl+N emptied the table, so C2 stays empty until first.3dc is opened again.
		Assert.Equal("", GUITable.cellData[201]);
		s.Do("key ctrl+o\nfirst.3dc\nwait 1");
		Assert.Equal("15", GUITable.cellData[201]);
		s.Do("key ctrl+q");
		Assert.True(EngineHost.HasQuit);
	}

	[Fact]
	public void MacMenuKeys()
	{
		using Session s = Session.Editor(RuntimePlatform.OSXPlayer);
		// The Mac player takes Cmd where the Windows player takes Ctrl for the same commands.
		s.Do("key cmd+i\n" + Session.Csv("sales.csv") + $"\nclick {Session.Cell("C2")}\nkey cmd+shift+s\nfirst.3dc\nkey cmd+n");
		Assert.True(File.Exists(s.InDir("first.3dc")));
		Assert.Equal("", GUITable.cellData[201]);
		s.Do("key cmd+o\nfirst.3dc\nwait 1");
		Assert.Equal("15", GUITable.cellData[201]);
	}

	[Fact]
	public void SavedChartOpensAgain()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// The chart is saved as a stacked area from the Chart tab; New and Bars then change both
		// table and chart type, so reopening has to restore all of it.
		s.Do("click \"Stacked Area\"\nwait 0.5\nmenu Save As\nchart.3dc\nclick \"Data\"\nmenu New\nmenu Bars");
		Assert.Equal("", GUITable.cellData[0]);
		s.Do("menu Open\nchart.3dc\nwait 1");
		Assert.Equal("Region", GUITable.cellData[0]);
		// The saved selection A1:C5 comes back as columns 1 to 3 and rows 1 to 5, with both title
		// toggles and the Chart tab.
		Assert.Equal((1, 3, 1, 5), (GUITable.firstCol, GUITable.lastCol, GUITable.firstRow, GUITable.lastRow));
		Assert.True(GUITable.firstRowHasNames && GUITable.firstColumnHasNames);
		Assert.Equal((3, 1), (GUITable.graphType, GUITable.graphStyle));
		Assert.Equal(1, GUITable.selectedOption);
		// The two series, Q1 and Q2, give two line objects.
		Assert.Equal(2, Session.Tagged("LineDraw").Length);
		// A file whose table holds 3 columns, not 13, opens too.
		string[] lines = File.ReadAllLines(s.InDir("chart.3dc"));
		// Take(3) and Skip(13) drop the fourth to the thirteenth lines and keep all the rest.
		File.WriteAllText(s.InDir("narrow.3dc"), string.Join("\n", lines.Take(3).Concat(lines.Skip(13))));
		s.Do("menu Open\nnarrow.3dc\nwait 1");
		Assert.Equal("Region", GUITable.cellData[0]);
		Assert.Equal(2, Session.Tagged("LineDraw").Length);
		// A pie refused for this selection does not stop the save.
		s.Do("menu Pie\nwait 0.5\nmenu Save As\npie.3dc");
		Assert.True(File.Exists(s.InDir("pie.3dc")));
		// A file cut before its last field line is refused, not read past its end.
		File.WriteAllText(s.InDir("short.3dc"), string.Join("\n", File.ReadAllLines(s.InDir("chart.3dc")).Take(34)));
		Assert.DoesNotContain("Exception", s.Do("menu Open\nshort.3dc\nwait 1"));
	}

	[Fact]
	public void ResolutionMenuAndCustom()
	{
		using Session s = Session.Editor();
		// A size from the menu sets the screen at once and moves the check mark to it.
		s.Do("menu 1280 x 1024");
		Assert.Equal((1280, 1024), (Screen.width, Screen.height));
		string menus = s.Do("menus");
		Assert.Contains("[x] 1280 x 1024", menus);
		Assert.DoesNotContain("[x] 1024 x 768", menus);
		s.Do("menu Custom");
		Assert.True(Session.Shows("Custom Resolution"));
		// Cancel closes the dialog; reopened, its width field holds 800, three backspaces empty
		// it, and 900 with the height left at 600 gives 900 × 600.
		s.Do("click \"Cancel\"\nmenu Custom\nclick \"800\"\nkey backspace\nkey backspace\nkey backspace\ntype 900\nclick \"OK\"");
		Assert.Equal((900, 600), (Screen.width, Screen.height));
		Assert.False(Session.Shows("Custom Resolution"));
	}

	[Fact]
	public void ToolsMenuHidesPanels()
	{
		using Session s = Session.Editor();
		// After these four Tools items none of the panels' buttons shows; only Scene is turned
		// back on below.
		s.Do("click \"Chart\"\nmenu Scene\nmenu Charts\nmenu Materials\nmenu Animations");
		Assert.False(Session.Shows("Swap Axis") || Session.Shows("Percent. Bars") || Session.Shows("Chrome") || Session.Shows("Oscillation"));
		Assert.DoesNotContain("[x] Scene", s.Do("menus"));
		s.Do("menu Scene");
		Assert.True(Session.Shows("Swap Axis"));
		Assert.Contains("[x] Scene", s.Do("menus"));
	}

	[Fact]
	public void EachChartTypeBuildsItsPieces()
	{
		using Session s = Session.Editor();
		s.Import("sales.csv");
		// B2:B5 is one series of four values, so bar and pie types build 4 pieces and line and
		// area types one line object.
		Session.Select("B2", "B5");
		s.Do("click \"Chart\"\nwait 0.5");
		string[] tags = { "Bar", "PiePiece", "LineDraw" };
		foreach ((string button, string tag, int count) in new[] { ("Bars", "Bar", 4), ("Stacked Bars", "Bar", 4), ("Percent. Bars", "Bar", 4),
			("Pie", "PiePiece", 4), ("Line", "LineDraw", 1), ("Area", "LineDraw", 1), ("Stacked Area", "LineDraw", 1), ("Percent. Area", "LineDraw", 1) })
		{
			s.Do($"click \"{button}\"\nwait 0.5");
			// Every tag is checked, so a type switch must also remove the pieces of the type
			// before it.
			foreach (string t in tags)
				Assert.True(Session.Tagged(t).Length == (t == tag ? count : 0), button + ": " + t);
		}
	}

	[Fact]
	public void TextSelectionIsRefused()
	{
		using Session s = Session.Editor();
		s.Import("sales.csv");
		// The selection starts on the Region title cell, so it holds text; charting is refused
		// with an error and no bars are built.
		string o = s.Do($"click \"Region\"\nshift+click {Session.Cell("C5")}\nclick \"Chart\"\nwait 0.5");
		Assert.Contains("Error while looking for data to chart", o);
		Assert.Empty(Session.Tagged("Bar"));
	}

	[Fact]
	public void SwapAxis()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// The sales table has two value columns and four regions: two series upright, four after
		// the swap, and 2 × 4 = 8 bars either way.
		Assert.Equal(2, Series());
		s.Do("click \"Swap Axis\"\nwait 0.5");
		Assert.False(GUITable.isVertical);
		Assert.Equal(4, Series());
		Assert.Equal(8, Session.Tagged("Bar").Length);
		// The Swap Axis menu item turns the same setting back.
		s.Do("menu Swap Axis\nwait 0.5");
		Assert.True(GUITable.isVertical);
		Assert.Equal(2, Series());
	}

	// The chart's series that hold pieces.
	static int Series() => Enumerable.Range(0, GUIGraph.relations.length).Count(i => ((GraphsBulletRelation)GUIGraph.relations[i]).myObjects.length > 0);

	[Fact]
	public void BackgroundAndLight()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// The colour dialog reads its answer, red as r g b a, from the next line.
		s.Do("click \"Bkg. Color\"\n1 0 0 1\nwait 1.5");
		Assert.Equal(new Color(1, 0, 0, 1), Camera.main.backgroundColor);
		Light light = Session.Find<Light>();
		// The click at 834 182 in the light panel takes green from the next line; after OK the
		// panel is closed, so its Intensity label is gone.
		s.Do("click \"Light\"\nclick 834 182\n0 1 0 1\nwait 1.5\nclick \"OK\"");
		Assert.Equal(new Color(0, 1, 0, 1), light.color);
		Assert.False(Session.Shows("Intensity:"));
		// Cancel drops the blue just picked and keeps green.
		s.Do("click \"Light\"\nclick 834 182\n0 0 1 1\nclick \"Cancel\"");
		Assert.Equal(new Color(0, 1, 0, 1), light.color);
		// Back from another view the light keeps its colour.
		s.Do("click \"Instructions\"\nwait 0.5\nclick \"Data\"\nwait 0.5\nclick \"Chart\"\nwait 1");
		// The light is looked up again rather than through light, so the check holds for whatever
		// light the scene has after coming back.
		Assert.Equal(new Color(0, 1, 0, 1), Session.Find<Light>().color);
	}

	[Fact]
	public void FloorsAndReflectionMaps()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Floor\"\nwait 0.2");
		// The Floor button makes exactly one Shadows floor.
		Assert.Single(EngineHost.SceneObjects, o => o.name == "Shadows(Clone)");
		// Reflections replaces the Shadows floor rather than adding a second one.
		s.Do("menu Reflections");
		Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name == "Shadows(Clone)");
		Assert.Single(EngineHost.SceneObjects, o => o.name == "Reflections(Clone)");
		Assert.Contains("[x] Reflections", s.Do("menus"));
		// None removes every untagged clone, the floors included, while the tagged chart pieces
		// stay.
		s.Do("menu None");
		Assert.DoesNotContain(EngineHost.SceneObjects, o => o.name.EndsWith("(Clone)") && o.tag == "Untagged");
		s.Do("menu Map 2");
		Assert.Contains("[x] Map 2", s.Do("menus"));
		// Map 2 gives the bars' material a _Cube texture; the first bar stands for the rest.
		Assert.NotNull(Session.Tagged("Bar")[0].GetComponent<Renderer>().material.GetTexture("_Cube"));
	}

	[Fact]
	public void NewTextAndTitles()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Titles\"\nwait 0.5");
		// Titles makes one text per series, named from the title row, and one sphere each.
		Assert.Equal(new[] { "Q1", "Q2" }, Session.Tagged("TextField").Select(t => t.GetComponent<CCText>().Text));
		Assert.Equal(2, Session.Tagged("Spheres").Length);
		// A second click removes both the texts and the spheres.
		s.Do("click \"Titles\"\nwait 0.2");
		Assert.Empty(Session.Tagged("TextField"));
		Assert.Empty(Session.Tagged("Spheres"));
		// New Text adds a single text holding Text.
		s.Do("click \"New Text\"\nwait 0.5");
		Assert.Equal("Text", Session.Tagged("TextField").Single().GetComponent<CCText>().Text);
	}

	[Fact]
	public void EditAndDragTexts()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Titles\"\nwait 0.5");
		GameObject text = Session.Tagged("TextField")[0];
		// Cancel puts back the Bold button too, so the next Bold press makes the text bold.
		s.Do($"dblclick {Session.At(text)}\nwait 0.2\nclick \"Bold\"\nwait 0.3\nclick \"Cancel\"\nwait 0.3\ndblclick {Session.At(text)}\nwait 0.2\nclick \"Bold\"\nwait 0.3\nclick \"OK\"\nwait 0.3");
		Assert.Equal(1, text.GetComponent<FieldController>().fontStyle);
		s.Do($"dblclick {Session.At(text)}");
		Assert.True(Session.Shows("Edit Field"));
		// Clicking the field showing Q1 and two backspaces clear its two letters before Hello is
		// typed; OK writes it to both FieldController and CCText.
		s.Do("click \"Q1\"\nkey backspace\nkey backspace\ntype Hello\nclick \"OK\"\nwait 0.3");
		Assert.Equal("Hello", text.GetComponent<FieldController>().myText);
		Assert.Equal("Hello", text.GetComponent<CCText>().Text);
		Assert.False(Session.Shows("Edit Field"));
		GameObject sphere = Session.Tagged("Spheres")[0];
		Vector3 before = sphere.transform.position;
		string[] at = Session.At(sphere).Split(' ');
		// The drag runs 100 pixels right at the sphere's height, and the sphere must move more
		// than 0.5 in world x.
		s.Do($"drag {at[0]} {at[1]} {float.Parse(at[0]) + 100} {at[1]}\nwait 0.2");
		Assert.True(sphere.transform.position.x > before.x + 0.5f);
	}

	[Fact]
	public void MaterialsForAllSeries()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// Metal opens its options dialog; OK then applies it to every bar.
		s.Do("click \"Metal\"");
		Assert.True(Session.Shows("Metal Material Options"));
		s.Do("click \"OK\"");
		Assert.False(Session.Shows("Metal Material Options"));
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal("Metal", b.GetComponent<Renderer>().material.name));
		// Chrome followed by Cancel changes nothing.
		s.Do("click \"Chrome\"\nclick \"Cancel\"");
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal("Metal", b.GetComponent<Renderer>().material.name));
		// Glass's Opacity slider (0.1..1 over x 240..340) starts at the series' opacity, then reaches every series.
		s.Do("click \"Glass\"");
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal(1, b.GetComponent<Renderer>().sharedMaterials[0].color.a));
		// A click at x 284 is (284 − 240) / 100 = 0.44 along the slider, so 0.1 + 0.44 × 0.9 =
		// 0.496, checked to 3 places on every bar.
		s.Do("click 284 360\nclick \"OK\"");
		Assert.All(Session.Tagged("Bar"), b => Assert.Equal(0.496f, b.GetComponent<Renderer>().material.color.a, 3));
		// Multiple switches its button to Single and ticks its menu item.
		s.Do("click \"Multiple\"");
		Assert.True(Session.Shows("Single"));
		Assert.Contains("[x] Multiple", s.Do("menus"));
	}

	[Fact]
	public void OneSeriesProperties()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// Sorting by z gives the front and the back bar; the back bar's colour is kept to show the
		// change stays with the front bar's series.
		GameObject bar = Session.Tagged("Bar").OrderBy(b => b.transform.position.z).First();
		GameObject back = Session.Tagged("Bar").OrderBy(b => b.transform.position.z).Last();
		Color other = back.GetComponent<Renderer>().material.color;
		s.Do($"dblclick {Session.At(bar)}");
		Assert.True(Session.Shows("Properties"));
		// The click at 552 349 in Properties takes blue from the next line.
		s.Do("click 552 349\n0 0 1 1\nclick \"OK\"");
		Assert.False(Session.Shows("Properties"));
		Assert.Equal(new Color(0, 0, 1, 1), bar.GetComponent<Renderer>().material.color);
		Assert.Equal(other, back.GetComponent<Renderer>().material.color);
		// Pie slice height (slider 1..2 over x 502..602): OK keeps 1.5; a cancelled 1.99 stays cancelled.
		Session.Select("B2", "B5");
		s.Do("click \"Pie\"\nwait 1");
		string slice = Session.At(Session.Tagged("PiePiece")[0]);
		// 552 lies halfway over 502..602, giving 1.5; 601 gives 1 + 99 / 100 = 1.99, which Cancel
		// drops; Bars then Pie rebuilds the pie, still at 1.5.
		s.Do($"dblclick {slice}\nclick 552 406\nclick \"OK\"\ndblclick {slice}\nclick 601 406\nclick \"Cancel\"\nclick \"Bars\"\nclick \"Pie\"\nwait 1");
		Assert.Equal(1.5f, Session.Tagged("PiePiece").Max(p => p.GetComponent<PiePiece>().scaleY));
	}

	[Fact]
	public void CameraKeysWheelAndDrag()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		Vector3 start = Camera.main.transform.position;
		float x = CameraControl.x;
		// Holding the left arrow one second must move CameraControl.x by 80 to 100 and move the
		// camera.
		s.Do("hold left 1");
		Assert.InRange(CameraControl.x - x, 80, 100);
		Assert.NotEqual(start, Camera.main.transform.position);
		// Holding A for a second must leave the orthographic size within 6.5..7; the wheel then
		// brings it below 6.5.
		s.Do("hold a 1");
		Assert.InRange(Camera.main.orthographicSize, 6.5f, 7);
		s.Do("scroll 300 650 1");
		Assert.True(Camera.main.orthographicSize < 6.5f);
		x = CameraControl.x;
		// A drag 100 pixels to the right lowers CameraControl.x by more than 1.
		s.Do("drag 300 650 400 650");
		Assert.True(CameraControl.x < x - 1);
	}

	[Fact]
	public void AnimationsTest()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		float x = CameraControl.x;
		// Test runs the Around motion; after one second x has moved by 60 to 100.
		s.Do("click \"Around\"\nclick \"Test\"\nwait 1");
		Assert.Contains("[x] Around", s.Do("menus"));
		Assert.InRange(CameraControl.x - x, 60, 100);
		// Six seconds in, x has moved by about 360 and the Test button is enabled again.
		s.Do("wait 5");
		Assert.InRange(CameraControl.x - x, 355, 365);
		Assert.Contains(GUI.Screen, r => r.Text == "Test" && r.Enabled);
		// Forward Slow sets the speed slider to 20 and ticks its menu item.
		s.Do("menu Forward Slow");
		Assert.Contains(GUI.Screen, r => r.Kind == "Slider" && r.Value == "20");
		Assert.Contains("[x] Forward Slow", s.Do("menus"));
		// At a reverse speed each of the other animations ends too.
		s.Do("menu Reverse Fast\nclick \"Around\"");
		foreach (string motion in new[] { "Oscillation", "Panning", "Zoom" })
		{
			s.Do($"click \"{motion}\"\nclick \"Test\"\nwait 6");
			Assert.Contains(GUI.Screen, r => r.Text == "Test" && r.Enabled);
			s.Do($"click \"{motion}\"");
		}
	}

	[Fact]
	public void ExportImage()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		s.Do("click \"Exp. Image\"\nshot.jpg\nwait 0.5");
		byte[] jpg = File.ReadAllBytes(s.InDir("shot.jpg"));
		// 0xFF 0xD8 is the JPEG start-of-image marker.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
	}

	[Fact]
	public void ExportVideoWindows()
	{
		using Session s = Session.Editor();
		s.SalesChart();
		// Twelve seconds of Around recorded at 75 frames per second must give more than 100 frame
		// lines and end with recording off.
		s.Do("click \"Around\"\nclick \"Exp. Video\"\nmovie.avi\nwait 12");
		string[] record = File.ReadAllLines(s.InDir("movie.avi"));
		Assert.Equal("fps 75", record[0]);
		Assert.True(record.Count(l => l.StartsWith("frame ")) > 100);
		Assert.False(GUITable.isRecording);
	}

	[Fact]
	public void ExportVideoMac()
	{
		using Session s = Session.Editor(RuntimePlatform.OSXPlayer);
		s.SalesChart();
		// Back from another screen the capture still works, and leaving the Editor again is clean.
		s.Do("click \"Instructions\"\nwait 0.5\nclick \"Chart\"\nwait 1\nclick \"Around\"\nclick \"Exp. Video\"\nmovie.mov\nwait 12");
		string[] record = File.ReadAllLines(s.InDir("movie.mov"));
		Assert.Equal("fps 30", record[0]);
		Assert.True(record.Count(l => l.StartsWith("frame ")) > 50);
		Assert.False(GUITable.isRecording);
		Assert.DoesNotContain("Exception", s.Do("click \"Instructions\"\nwait 0.5"));
	}

	[Fact]
	public void WatermarkOnChartTab()
	{
		using Session s = Session.Editor();
		// The watermark shows on the Chart tab, not on the Data tab.
		Assert.False(Session.Shows("watermark"));
		s.Do("click \"Chart\"");
		Assert.True(Session.Shows("watermark"));
	}

	[Fact]
	public void InstructionsScrollAndWindowedMode()
	{
		using (Session s = Session.Editor())
		{
			s.Do("click \"Instructions\"\nwait 0.5");
			// Instructions shows a text area over 500 characters; scrolling moves its scroll view
			// off 0,0.
			Assert.Contains(GUI.Screen, r => r.Kind == "TextArea" && r.Text.Length > 500);
			s.Do("scroll 512 384 -5");
			Assert.Contains(GUI.Screen, r => r.Kind == "ScrollView" && r.Value != "0,0");
			// Without --fullscreen the Windowed Mode button is absent.
			Assert.False(Session.Shows("Windowed Mode"));
		}
		// The player started with --fullscreen offers Windowed Mode, which gives an 800 x 600 window.
		using Session f = new Session();
		// Program.Main reads its commands from standard input; wait 4 first reaches the Editor.
		System.Console.SetIn(new StringReader("wait 4\nclick \"Instructions\"\nwait 0.5\nclick \"Windowed Mode\""));
		Assert.Equal(0, Program.Main(new[] { "--fullscreen" }));
		Assert.Equal((800, 600, false), (Screen.width, Screen.height, Screen.fullScreen));
	}

	[Fact]
	public void AboutRefusesKeys()
	{
		using Session s = Session.Editor();
		// The clicks at 512 269 and 512 339 focus the email and key fields; the made-up key is
		// refused and unlocked stays false.
		s.Do("click \"About\"\nwait 0.5\nclick 512 269\ntype user@example.com\nclick 512 339\ntype ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-Z1234\nclick \"Unlock\"");
		Assert.True(Session.Shows("Invalid Email or Key Code"));
		Assert.False(Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked));
		Assert.Contains("OpenURL: http", s.Do("click \"Buy Now\""));
		Assert.Contains("OpenURL: mailto:", s.Do("click \"Email\""));
		// Setting unlocked by hand shows that Cmd+L locks it again.
		GUIAbout.unlocked = true;
		s.Do("key cmd+l");
		Assert.False(Boo.Lang.Runtime.RuntimeServices.ToBool(GUIAbout.unlocked));
	}

	[Fact]
	public void QuitWithUnsavedChangesAsks()
	{
		using Session s = Session.Editor();
		// A cancelled Save As leaves the changes unsaved.
		s.Do($"click {Session.Cell("A1")}\ntype 5\nkey return\nwait 1.5\nmenu Save As\ncancel");
		// With EchoAnswers on, each answer is printed after the question; no, cancel and an empty
		// line all keep the program running.
		foreach (string answer in new[] { "no", "cancel", "" })
			Assert.Contains("without saving changes (yes/no):\n" + answer + "\nquit cancelled", s.Do("quit\n" + answer));
		Assert.False(EngineHost.HasQuit);
		// Once saved to saved.3dc, quit asks nothing and the program quits.
		Assert.DoesNotContain("without saving", s.Do("menu Save\nsaved.3dc\nquit"));
		Assert.True(EngineHost.HasQuit);
	}
}

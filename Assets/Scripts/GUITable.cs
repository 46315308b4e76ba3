/*
 * A spreadsheet-style data grid and chart picker built with Unity's immediate-mode GUI, with
 * native menus and file load/save. Start builds the menus through Dialogs and allocates the static
 * cell arrays, but only when `dialogs` is still null, so this setup happens once per run. Each
 * frame, Update polls menu actions and shortcut keys, and handles Delete and arrow-key moves
 * between cells. OnGUI draws either the editable grid (option 0) or the chart-type panels (option
 * 1). The LoadFile and SaveFile coroutines copy the grid and chart settings between the statics, a
 * GraphFile, graphChart and camControl. Because the table lives in static fields, it outlives any
 * single instance of this component.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GUITable : MonoBehaviour
{
	[System.NonSerialized]
	public static int maxRows = 100;
	
	[System.NonSerialized]
	public static int maxColumns = 13;
	
	[System.NonSerialized]
	public static String[] cellData;
	
	[System.NonSerialized]
	public static String[] screenResolutions;
	
	[System.NonSerialized]
	public static String fileName;
	
	/// <summary>
	/// The chart code uses 0 for bars, 1 for pie, 2 for line and 3 for area. graphStyle is an index
	/// into the current graphStyles list.
	/// </summary>
	[System.NonSerialized]
	public static int graphType = 0;
	
	[System.NonSerialized]
	public static int graphStyle = 0;
	
	[System.NonSerialized]
	public static int selectedOption;
	
	[System.NonSerialized]
	public static int prevSelectedOption;
	
	/// <summary>
	/// One-based column and row bounds of the last Shift-click rectangle, filled in OnGUI. They are
	/// also written to and read back from the saved file.
	/// </summary>
	[System.NonSerialized]
	public static int firstRow =0;
	
	[System.NonSerialized]
	public static int firstCol = 0;
	
	[System.NonSerialized]
	public static int lastRow = 0;
	
	[System.NonSerialized]
	public static int lastCol = 0;
	
	[System.NonSerialized]
	public static String strHeight = "800";
	
	[System.NonSerialized]
	public static String strWidth = "600";	
	
	/// <summary>
	/// Restored into the text fields when the custom-resolution window is cancelled, and updated
	/// when OK is accepted.
	/// </summary>
	[System.NonSerialized]
	public static String prevStrHeight = "600";
	
	[System.NonSerialized]
	public static String prevStrWidth = "800";		
	
	/// <summary>
	/// The position passed to AddMenu for each top-level menu. It starts at 0 or 1 depending on
	/// dialogs.isWindows and goes up by one before each new menu.
	/// </summary>
	[System.NonSerialized]
	public static int menuIndex = 0;

	[System.NonSerialized]
	public static bool[] cellsSelected;
	
	/// <summary>
	/// Computed by ExcelReader.IsAlignedLeft from the cell text. OnGUI uses it, together with the
	/// selection flag, to pick one of the cellStyles.
	/// </summary>
	[System.NonSerialized]
	public static bool[] cellsAlignLeft;
	
	[System.NonSerialized]
	public static bool isVertical;

	[System.NonSerialized]
	public static bool isCustomSelection = false;

	[System.NonSerialized]
	public static bool firstRowHasNames = false;
	
	[System.NonSerialized]
	public static bool firstColumnHasNames = false;
	
	/// <summary>
	/// Cleared once edits in the grid settle; set again after a save or a successful load.
	/// </summary>
	[System.NonSerialized]
	public static bool isSaved;

    [System.NonSerialized]
	public static Dialogs dialogs;
	
	[System.NonSerialized]
  	public static bool changeAllFonts = false;

	/// <summary>
	/// While this is set, OnGUI draws nothing for the data and chart views.
	/// </summary>
	[System.NonSerialized]
	public static bool isRecording = false;
	
	[System.NonSerialized]
	public static bool isSaving = false;
	
	[System.NonSerialized]
	public static bool viewCharts;
	
	[System.NonSerialized]
	public static bool viewMaterials;
	
	[System.NonSerialized]
	public static bool viewScene;
	
	[System.NonSerialized]
	public static bool viewAnimations;
	
	[System.NonSerialized]
	public static GraphFile savedFile;  
	
	[System.NonSerialized]
	public static bool isCustomResolution = false;
	
	
	public GUIGraph graphChart;

	public GUIStyle leftMenuStyle;
	public GUIStyle centerMenuStyle;
	public GUIStyle rightMenuStyle;
	public GUIStyle fileNameStyle;
	public GUIStyle[] verticalStyles;
	public GUIStyle[] verticalStyles2;
	public GUISkin defaultSkin;
	public GUIStyle[] cellStyles;
	
	public GUIStyle headColumnStyle;
	public GUIStyle headRowStyle;
	
	

	private String[] options = new String[] {"Data", "Chart", "Instructions", "About"};

	/// <summary>
	/// Button labels for the chart panel. graphMenuNames holds the menu item text in the same
	/// order, and CheckMenu turns the position of a matched name into graphType and graphStyle, so
	/// the order of both arrays matters.
	/// </summary>
	String[] graphs = new String[] {"Bars","Stacked Bars", "Percent. Bars", "Pie", "Line", "Area", "Stacked Area","Percent. Area"};
	String[] graphMenuNames = new String[] {"Bars","Stacked Bars", "Percentage Bars", "Pie", "Line", "Area", "Stacked Area","Percentage Area"};
	
	String[] barStyles = new String[] {"Normal Bars", "Stacked Bars", "Percentage Bars"};
	String[] lineStyles = new String[] {"Normal Area", "Stacked Area", "Percentage Area"};
	/// <summary>
	/// Points at barStyles or lineStyles, or is empty for pie and line charts. Its length sets the
	/// height and position of the style panel in OnGUI.
	/// </summary>
	String[] graphStyles;
	
	private Transform camTransform;
	private Vector3 origCamPos;
	private Quaternion origCamRot;
	
	private Event myEvent;
	
	private GUIStyle tempStyle;
	
	private Color startColor;
	
	Rect baseRect;
	
	CameraControl camControl;
	 
	
	String constFName = "Untitled";
	
	String fullFilePath;
	/// <summary>
	/// A cell name made of a column letter and a one-based row, such as "C5"; empty means no cell
	/// has focus. firstCell is the anchor that Shift-click uses to span a rectangle.
	/// </summary>
	String focusedCell = String.Empty;
	String firstCell = String.Empty;
	String tempCell;
	
	bool hasTableLoaded;
	bool isShiftPressed;
	bool isControlPressed;
	bool isGraphSelected;
	bool menuSelected;
	
	char tempChar;
	
	Vector2 scrollVect = Vector2.zero;
	
	int rowCount;
	int columnCount;
	/// <summary>
	/// Loop counters shared as fields by Start, OnGUI, LoadFile, ClearTable and CheckTableData, so
	/// each of these methods overwrites their values.
	/// </summary>
	int i;
	int j;
	int k;
	int theRow;
	int theCol;
	int m;
	int n;
	int prevStyle;
	int prevType;
	
	/// <summary>
	/// Together with maxColumns and maxRows, these set both the cell rectangles and the size of the
	/// scroll view's content.
	/// </summary>
	float cellWidth = 150;
	float cellHeight = 30;
	
	ExcelReader reader;
	
	/// <summary>
	/// offsetTime records the last GUI change and hasChanged marks a pending one; OnGUI uses them
	/// to wait before recomputing alignment. menuOffsetTime throttles menu polling in CheckMenu.
	/// </summary>
	float timer;
	float offsetTime;
	float menuOffsetTime;
	bool hasChanged;
	
	int cellType;
	
	/// <summary>
	/// Matched with Contains against the name of the pressed KeyCode, so any key whose name appears
	/// inside this text counts. That covers single letters, Alpha0 to Alpha9 and Keypad0 to
	/// Keypad9.
	/// </summary>
	String validChar = "ABCDEFGHIJKLMNOPQRSTUVWXYZAlpha0Alpha1Alpha2Alpha3Alpha4Alpha5Alpha6Alpha7Alpha8Alpha9Keypad0Keypad1Keypad2Keypad3Keypad4Keypad5Keypad6Keypad7Keypad8Keypad9";
	
	/// <summary>
	/// Characters that SetCustomResolution strips from the width and height fields.
	/// </summary>
	char[] nonNumericChars;
	
	/// <summary>
	/// A coroutine. The one-time menu and table setup runs only while the static `dialogs` is null.
	/// Camera data and prevSelectedOption are set on every start, and after a 0.1 second wait
	/// GUINavegation.hasMoved is cleared.
	/// </summary>
	public IEnumerator Start()
	{
		// Non-numeric chars
		nonNumericChars = "qwertyuiopasdfghjklçzxcvbnmQWERTYUIOPASDFGHJKLÇZXCVBNM;,:.-_+-*/{}[]\\!\"@£#$%&/()=?¿'".ToCharArray();
	
		// Set to view all regions in the application
		viewCharts = true;
		viewMaterials = true;
		viewScene = true;
		viewAnimations = true;
		
		// Clear loaded file
		savedFile = null;
		
		// Get camera transform data
		camTransform = Camera.main.transform;
  	 	// Kept so that ClearTable can restore the background colour after a chart has changed it.
  	 	startColor = Camera.main.backgroundColor;
	    	
		// In the data view, OnGUI puts the camera back to this pose on every call.
		origCamPos = this.camTransform.position;
		origCamRot = this.camTransform.rotation;
		camControl = Camera.main.GetComponent<CameraControl>();
  	 	
  	 	 // Create a dialog
		if(dialogs == null)
		{
			// Building the menus below depends on this object existing. Setting isSaved here means
			// a fresh, empty table starts out as not needing a save.
			dialogs = new Dialogs();
			isSaved = true;
			prevType = 0;
			prevStyle = 0;
			changeAllFonts = true;
			
			// Add menu options
			menuIndex = dialogs.isWindows ? 0 : 1;
			// The File menu is labelled "MyFile" when running inside the editor.
			String fString = "File";
			if(Application.isEditor)
				fString = "MyFile";
  	 	
  	 		// For each menu, the call with empty item text and the menu index comes first, and its
  	 		// items follow. The item calls pick their modifier value from dialogs.isWindows.
  	 		dialogs.AddMenu(fString, "", "", 0, menuIndex);
  	 			
  	 		dialogs.AddMenu(fString, "New", "n", (uint)(dialogs.isWindows ? 262144 : 1048576), false);
  	 		dialogs.AddMenu(fString, "Open", "o", (uint)(dialogs.isWindows ? 262144 : 1048576), false);
  	 		dialogs.AddMenu(fString, "Import Data", "i", (uint)(dialogs.isWindows ? 262144 : 1048576), false);
  	 		dialogs.AddMenu(fString, "Save", "s", (uint)(dialogs.isWindows ? 262144 : 1048576), false);
  	 		// Save As ORs an extra bit into the same modifier value that Save uses, which keeps
  	 		// the two apart even though both use the key "s".
  	 		dialogs.AddMenu(fString, "Save As", "s", (uint)((dialogs.isWindows ? 262144 : 1048576) | 131072), false);
  	 		
  	 		// Exit is added only in the Windows player.
  	 		if(Application.platform == RuntimePlatform.WindowsPlayer)
	  	 		dialogs.AddMenu(fString, "Exit", "q", (uint)(dialogs.isWindows ? 262144 : 1048576), false);
  	 		
  	 		// Add screen resolutions
  	 		UnityScript.Lang.Array resArray = new UnityScript.Lang.Array();
  	 		// Only resolutions at least 600 pixels tall are listed, each as text like "1024 x
  	 		// 768". The entry matching the current screen size becomes the checked one and fills
  	 		// the custom width and height fields.
  	 		selectedResolution = String.Empty;
  	 		
  	 		String strVal = String.Empty;
  	 		for(i = 0; i<(Screen.resolutions.Length); i++)
  	 			if(Screen.resolutions[i].height >= 600)
			{
				strVal = Screen.resolutions[i].width.ToString() + " x " + Screen.resolutions[i].height.ToString();
				resArray.Add(strVal);
					
				if((Screen.width == Screen.resolutions[i].width) && (Screen.height == Screen.resolutions[i].height))
				{
					selectedResolution = strVal;
					strWidth = Screen.width.ToString();
    			 		strHeight = Screen.height.ToString();
				}
  	 		}
  	 		
  	 		// "Custom" is always the last entry. In CheckMenu it opens the custom-resolution
  	 		// window instead of calling SetResolution.
  	 		resArray.Add("Custom");
  	 		screenResolutions = (String[])resArray.ToBuiltin(typeof(String));
  	 		
  	 		++menuIndex;
  	 		
  	 		dialogs.AddMenu("Resolution", "", "", 0, menuIndex);
  	 		
  	 		for(i = 0; i<(screenResolutions.Length); i++)
  	 			dialogs.AddMenu("Resolution", screenResolutions[i], "", 0, false);
  	 		
  	 		// Check current resolution menu
  	 		if(!selectedResolution.Equals(String.Empty))
  	 			Dialogs.CheckMenu(selectedResolution);
  	 		
  	 		// Add Tools to view menu
  	 		++menuIndex;
			
  	 		dialogs.AddMenu("Tools", "", "", 0, menuIndex);
  	 		
  	 		dialogs.AddMenu("Tools", "Charts", "", 0, false);
  	 		Dialogs.CheckMenu("Charts");
  	 		
  	 		dialogs.AddMenu("Tools", "Scene", "", 0, false);
  	 		Dialogs.CheckMenu("Scene");
  	 		
  	 		dialogs.AddMenu("Tools", "Materials", "", 0, false);
  	 		Dialogs.CheckMenu("Materials");
  	 		
  	 		dialogs.AddMenu("Tools", "Animations", "", 0, false);
  	 		Dialogs.CheckMenu("Animations"); 
  	 		
  	 		
  	 		++menuIndex;
  	 		
  	 		// Tracks which chart item carries the check mark, so CheckMenu can move the mark to
  	 		// another item.
  	 		selectedChart = graphMenuNames[0];
  	 		dialogs.AddMenu("Charts", "", "", 0, menuIndex);
  	 		dialogs.AddMenu("Charts", graphMenuNames[0], "", 0, false);
  	 		Dialogs.CheckMenu(graphMenuNames[0]);
  	 		
  	 		// Add items to chart menus	
  	 		dialogs.AddMenu("Charts", graphMenuNames[1], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[2], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[3], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[4], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[5], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[6], "", 0, false);
  	 		dialogs.AddMenu("Charts", graphMenuNames[7], "", 0, false);
  	 		
  	 		// Add chart menu options
  	 		++menuIndex;
  	 		
  	 		graphChart.AddMenuItems();
  	 		
  	 		// Setting this one second ahead holds off the first menu poll in CheckMenu until about
  	 		// 1.15 seconds have passed.
  	 		menuOffsetTime = Time.time + 1;

			// Add new file extensions
  	 		dialogs.AddLoadExtension("csv");
  	 		dialogs.AddLoadExtension("xls");
  	 		dialogs.AddLoadExtension("xlsx");
			dialogs.AddSaveExtension("3dc");
			
			// Add camera menu options
			++menuIndex;
			
			camControl.AddMenuItems();
			
				// Clear the table
			isCustomSelection = false;
			firstRowHasNames = false;
			firstColumnHasNames = false;
				
			fileName = constFName;
			
			// Initialize table cells
			cellData = new String[maxRows*maxColumns];
	   	 	cellsAlignLeft = new bool[maxRows*maxColumns];
	   	 	cellsSelected = new bool[maxRows*maxColumns];
	   		
	   		// Clear arrays
	   		ClearTable();
	   		
	   		isVertical = true;
	   		
	   		isRecording = false;
	   		isCustomResolution = false;
		}
		
		prevSelectedOption = 0;
		
		// The hasMoved flag is cleared only after this short wait, not straight away.
		yield return new WaitForSeconds(0.1f);
		
		// Stop camera movement
		GUINavegation.hasMoved = false;
  	 }

	/// <summary>
	/// Runs every frame: first the throttled menu poll, then shortcut keys on Windows, then the
	/// keys that act on the grid (only Delete is limited to the data view).
	/// </summary>
	public void Update()
	{
		CheckMenu();
		
		// Check input
		if(dialogs.isWindows)
			CheckInput();
		
		// If deleting cell data
		if(selectedOption == 0 && Input.GetKeyDown("delete"))
		{
			// Delete empties the text and clears the selection of every selected cell, then drops
			// focus and editing.
			for(var m=1; m<=maxColumns; ++m)
				for(var n=1; n<=maxRows; ++n)
					if(cellsSelected[(maxRows*(m-1)) + (n-1)])
						{
							cellsSelected[(maxRows*(m-1)) + (n-1)] = false;
							cellData[(maxRows*(m-1)) + (n-1)] = String.Empty;
						}
			
			focusedCell = String.Empty;
			editCell = String.Empty;
		}
		
		// Arrow keys move the single selected cell. The focused name is parsed into a zero-based
		// column and a one-based row; for example "C5" gives theCol 2 and theRow 5. The move is
		// skipped at the edges of the grid.
		if(focusedCell != String.Empty)
		{			
			// Change selection with arrow keys
			if(Input.GetKeyDown("left"))
			{
				theCol = focusedCell[0] - 65;
				theRow = int.Parse(focusedCell.Substring(1));
				
				if((theCol-1) >= 0)
				{
					ClearSelected();
				
					--theCol;
					cellsSelected[(maxRows*theCol) + (theRow-1)] = true;
				
					focusedCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					firstCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
				
					editCell = String.Empty;
				}
			}
			
			if(Input.GetKeyDown("right"))
			{
				theCol = focusedCell[0] - 65;
				theRow = int.Parse(focusedCell.Substring(1));
				
				if((theCol+1) < maxColumns)
				{
					ClearSelected();
				
					++theCol;
					cellsSelected[(maxRows*theCol) + (theRow-1)] = true;
				
					focusedCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					firstCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					
					editCell = String.Empty;
				}
			}
			
			if(Input.GetKeyDown("down"))
			{
				theCol = focusedCell[0] - 65;
				theRow = int.Parse(focusedCell.Substring(1));
				
				if((theRow+1) <= maxRows)
				{
					ClearSelected();
				
					++theRow;
					cellsSelected[(maxRows*theCol) + (theRow-1)] = true;
				
					focusedCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					firstCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					
					editCell = String.Empty;
				}
			}
			
			if(Input.GetKeyDown("up"))
			{
				theCol = focusedCell[0] - 65;
				theRow = int.Parse(focusedCell.Substring(1));
				
				if((theRow-1) >= 1)
				{
					ClearSelected();
				
					--theRow;
					cellsSelected[(maxRows*theCol) + (theRow-1)] = true;
				
					focusedCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					firstCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
					
					editCell = String.Empty;
				}
			}
		}
	}
	
	/// <summary>
	/// Asks Dialogs for an action at most once every 0.15 seconds; "NULL" means nothing was chosen.
	/// Fixed names are matched first, then resolutions, then chart names, then graphChart and
	/// camControl. menuSelected stops the search at the first match.
	/// </summary>
	public void CheckMenu()
	{
		if(Time.time - menuOffsetTime > 0.15f)
		{
			menuSelected = false;
			
			// Check menu
			menuOffsetTime = Time.time;
			
			String action = dialogs.CheckAction();
			
			if(!action.Equals("NULL"))
			{
				if(action.Equals("New"))
				{
					ClearTable();
					fileName = constFName;
				}
				else if(action.Equals("Open"))
					StartCoroutine(LoadFile(false));
				else if(action.Equals("Import Data"))
					StartCoroutine(LoadFile(true));
				else if(action.Equals("Save"))
				{
					StartCoroutine(SaveFile(false));
				}
				else if(action.Equals("Save As"))
				{
					StartCoroutine(SaveFile(true));
				}
				else if(action.Equals("Exit"))
					Application.Quit();
				else if(action.Equals("Charts"))
				{
					viewCharts = !viewCharts;
					Dialogs.CheckMenu(action);
				}
				else if(action.Equals("Scene"))
				{
					viewScene = !viewScene;
					Dialogs.CheckMenu(action);
				}
				else if(action.Equals("Materials"))
				{
					viewMaterials = !viewMaterials;
					Dialogs.CheckMenu(action);
				}
				else if(action.Equals("Animations"))
				{
					viewAnimations = !viewAnimations;
					Dialogs.CheckMenu(action);
				}
				else
				{
					// Change resolution
					for(k = 0; k<(screenResolutions.Length); ++k)
					{
						if(screenResolutions[k].Equals(action))
						{
							if(screenResolutions[k].Equals("Custom"))
								isCustomResolution = true;
							else
							{
								// "1024 x 768" splits on 'x' into "1024 " and " 768". int.Parse
								// accepts the surrounding spaces.
								String[] arrRes = screenResolutions[k].Split(new char[] {"x"[0]});
								Screen.SetResolution(int.Parse(arrRes[0]), int.Parse(arrRes[1]), false);
								
								// Started on graphChart, so the coroutine runs on that object.
								graphChart.StartCoroutine(graphChart.AdjustToResolution());
								
								isCustomResolution = false;
							}
							
							menuSelected = true;
							
							// Moves the check mark: the old resolution is toggled off and the new
							// one toggled on.
							if(!selectedResolution.Equals(screenResolutions[k]))
							{
								if(!selectedResolution.Equals(String.Empty))
									Dialogs.CheckMenu(selectedResolution);
									
								selectedResolution = screenResolutions[k];
								Dialogs.CheckMenu(selectedResolution);
							}
							break;
						}
					}
					
					if(menuSelected)
						return;
					// Change chart type
					for(k = 0; k<(graphMenuNames.Length); ++k)
					{
						if(graphMenuNames[k].Equals(action))
						{
							// Positions 0 to 2 are bar styles and 5 to 7 are area styles, each
							// with graphStyle = k minus the group's start. Position 3 (Pie) and
							// position 4 (Line) give graphType 1 and 2 with no styles; for
							// example, "Line" has k=4, so graphType is 2.
							if(k < 3)
							{
								graphType = 0; graphStyle = k;
								graphStyles = barStyles;
								menuSelected = true;
							}
							else if(k > 4)
							{
								graphType = 3; graphStyle = k-5;
								graphStyles = lineStyles;
								menuSelected = true;
							}
							else
							{
								graphType = (k-2); graphStyle = 0;
								graphStyles = new String[0];
								menuSelected = true;
							}
							
							if(!selectedChart.Equals(action))
							{
								Dialogs.CheckMenu(selectedChart);
								Dialogs.CheckMenu(action);
							
								selectedChart = action;
							}
							break;
						}
					}

					if(menuSelected)
						return;
					
					// A true return means graphChart handled the action, so the search ends there.
					if(graphChart.CheckMenu(action))
						return;
						
					if(camControl.CheckMenu(action))
						return;
				}
			}
		}
	}
	
	/// <summary>
	/// Called from Update only when dialogs.isWindows is set. The Shift test on Ctrl+S keeps Save
	/// and Save As from both firing on Ctrl+Shift+S.
	/// </summary>
	public void CheckInput()
	{
		if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
		{
			// New (Ctrl + N)
			if(Input.GetKeyDown(KeyCode.N))
			{
				ClearTable();
				fileName = constFName;
			}
			
			// Open (Ctrl + O)
			if(Input.GetKeyDown(KeyCode.O))
				StartCoroutine(LoadFile(false));
			
			// Import (Ctrl + I)
			if(Input.GetKeyDown(KeyCode.I))
				StartCoroutine(LoadFile(true));
				
			// Save (Ctrl + S)
			if(Input.GetKeyDown(KeyCode.S) && !(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
			{
				StartCoroutine(SaveFile(false));
			}
			
			// Save As (Ctrl + Shift + S)
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				if(Input.GetKeyDown(KeyCode.S))
				{
					StartCoroutine(SaveFile(true));
				}
			
			// Exit (Ctrl + Q)
			if(Input.GetKeyDown(KeyCode.Q))
				Application.Quit();
		}
	}
	
	/// <summary>
	/// The cell currently drawn as a text field. While editing it equals focusedCell; empty means
	/// no edit is in progress.
	/// </summary>
	private String editCell = String.Empty;
	private String cellName;
	
	private String selectedChart;
	private String selectedResolution = String.Empty;
	
	/// <summary>
	/// Handles typing and Enter first, then draws the view chosen by selectedOption, and finally
	/// the custom-resolution window when it is open.
	/// </summary>
	public void OnGUI()
	{
		myEvent = Event.current;
		
		// A valid key pressed without Ctrl or Command while a cell has focus starts editing. If
		// that cell was not already being edited, its text is cleared first, so typing replaces
		// the old value instead of appending to it.
		if(myEvent.isKey && (myEvent.modifiers & (EventModifiers.Control | EventModifiers.Command)) == 0 && focusedCell != String.Empty && validChar.Contains(myEvent.keyCode.ToString()))
		{
			if(editCell != focusedCell)
				cellData[(maxRows*(focusedCell[0] - 65)) + (int.Parse(focusedCell.Substring(1))-1)] = String.Empty;
			
			editCell = focusedCell;
		}
		
		// Enter commits the edit and moves focus one row down, stopping at the last row.
		if(editCell != String.Empty && myEvent.Equals(Event.KeyboardEvent("return")))
		{
			// Change selection with enter key
			theCol = focusedCell[0] - 65;
			theRow = int.Parse(focusedCell.Substring(1));
				
			if((theRow+1) <= maxRows)
			{
				ClearSelected();
				
				++theRow;
				cellsSelected[(maxRows*theCol) + (theRow-1)] = true;
				
				focusedCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
				firstCell = Convert.ToChar(65+theCol).ToString() + theRow.ToString();
			}

			editCell = String.Empty;
		}
				
		GUI.skin = defaultSkin;
		
		if(selectedOption == 0)
		{
			if(isRecording) return;
			
			// Keeps the camera fixed at its starting pose while the grid is shown.
			camTransform.position = origCamPos;
			camTransform.rotation = origCamRot;
			
			graphChart.doGUI = false;
			
			isShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
			// Control also counts the left and right Command keys. These flags decide which kind
			// of click each cell handles below.
			isControlPressed = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey("left cmd") || Input.GetKey("right cmd");
			
			// A box slightly larger than the screen covers everything behind the grid.
			GUI.Box(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), String.Empty);
			
			// Label
			GUI.Label(new Rect(40, 45, 30, 30), "File: ");
			
			GUI.Label(new Rect(75, 40, 300, 30), fileName, fileNameStyle);
			
			// Is first row with names
			firstRowHasNames = GUI.Toggle(new Rect((Screen.width*0.5f)-20, 38, 200, 30), firstRowHasNames, "Titles on First Row");
  	 	
  	 		// Is first column with names
			firstColumnHasNames = GUI.Toggle(new Rect((Screen.width*0.5f)+170, 38, 200, 30), firstColumnHasNames, "Titles on First Column");
			
			// Scroll view
			scrollVect = GUI.BeginScrollView
				(new Rect(20, 75, (Screen.width-40), (Screen.height-100)), scrollVect, 
				new Rect(0, 0, (cellWidth*maxColumns)+30, cellHeight*(maxRows+1)));
			
  	 		// Row 0 and column 0 are headers; grid cells use i-1 as their zero-based column. The
  	 		// letter here is 64+i because i starts at 1, so i=3 gives 'C'.
  	 		for(i = 0; i<=maxColumns; ++i)
  	 		{
  	 		
				for(j = 0; j<=maxRows; ++j)
				{
					if(j == 0)
					{ 
						if(i == 0) 
							GUI.Label(new Rect(0, 0, 25, cellHeight), String.Empty);
						else
						{	
							tempChar = Convert.ToChar(64+i);
							// Clicking a column header selects the whole column and drops focus
							// and editing.
							if(GUI.Button(new Rect((cellWidth*(i-1))+30, 0, cellWidth, cellHeight), tempChar.ToString(), headColumnStyle))
						  	{
						  		ClearSelected();
						  		
						  		focusedCell = String.Empty;
						  		editCell = String.Empty;
						  		
						  		for(m=1; m<=maxRows; ++m)
									cellsSelected[(maxRows*(i-1)) + (m-1)] = true;
						  	}
						  }
					}
					else
					{
						if(i == 0)
						{
							// Clicking a row header selects that row in every column.
							if(GUI.Button(new Rect(0, (cellHeight*j)+10, 25, cellHeight), j.ToString(), headRowStyle))
						  	{
						  		ClearSelected();
						  		
						  		focusedCell = String.Empty;
						  		editCell = String.Empty;
						  		
						  		for(m=1; m<=maxColumns; ++m)
									cellsSelected[(maxRows*(m-1)) + (j-1)] = true;
						  	}
						}
						else
						{
							// Picks a style from 0 to 3: left-aligned adds 0 and right-aligned
							// adds 1, and selected adds 2. cellStyles therefore needs at least
							// four entries; for example, a selected right-aligned cell uses style
							// 3.
							cellType = (cellsAlignLeft[(maxRows*(i-1)) + (j-1)] ? 0 : 1) + ((!cellsSelected[(maxRows*(i-1)) + (j-1)]) ? 0 : 2);
							
							cellName = Convert.ToChar(64+i).ToString() + j.ToString();
							
							// In edit mode the cell is a named text field, and focus is forced
							// onto it every call.
							if(editCell == cellName && focusedCell == cellName)
							{
								GUI.SetNextControlName(cellName);
							
								cellData[(maxRows*(i-1)) + (j-1)] = GUI.TextField(new Rect((cellWidth*(i-1))+30, (cellHeight*j), cellWidth, cellHeight),
									cellData[(maxRows*(i-1)) + (j-1)], cellStyles[cellType]);
								
								GUI.FocusControl(cellName);
							}
							else if(isShiftPressed)
							{
								GUI.SetNextControlName(cellName);
							
								if(GUI.Button(new Rect((cellWidth*(i-1))+30, (cellHeight*j), cellWidth, cellHeight),
									cellData[(maxRows*(i-1)) + (j-1)], cellStyles[cellType]))
								{
									isCustomSelection = false;
									ClearSelected();
									
									focusedCell = String.Empty;
									editCell = String.Empty;
							
									// Here the column is 1-based (subtract 64), unlike the 0-based
									// values in Update. The anchor and the clicked cell are put in
									// order so the rectangle loops always run low to high. With no
									// anchor yet, the clicked cell is the anchor.
									if(firstCell == String.Empty)
										firstCell = cellName;
									if(firstCell[0] - 64 <= i)
									{
										firstCol =  firstCell[0] - 64;
										lastCol = i;
									}
									else
									{
										lastCol = firstCell[0] - 64;
										firstCol = i;
									}
									
									if(int.Parse(firstCell.Substring(1)) <= j)
									{
										firstRow =  int.Parse(firstCell.Substring(1));
										lastRow = j;
									}
									else
									{
										lastRow = int.Parse(firstCell.Substring(1));
										firstRow = j;
									}
							
									// Fills the rectangle between the anchor and the clicked cell.
									// For example, anchor B2 and a click on D4 give columns 2 to 4
									// and rows 2 to 4, which is nine cells.
									for(m = firstCol; m <= lastCol; ++m)
										for(n = firstRow; n <= lastRow; ++n)
											cellsSelected[(maxRows*(m-1)) + (n-1)] = true;
								}
							}
							else if(isControlPressed)
							{
								// Ctrl-click only adds the cell to the current selection: nothing
								// is cleared, and clicking again does not deselect it.
								GUI.SetNextControlName(cellName);
							
								if(GUI.Button(new Rect((cellWidth*(i-1))+30, (cellHeight*j), cellWidth, cellHeight), cellData[(maxRows*(i-1)) + (j-1)], cellStyles[cellType]))
								{
									isCustomSelection = true;
									
									cellsSelected[(maxRows*(i-1)) + (j-1)] = true;
								}
							}
							else
							{
								GUI.SetNextControlName(cellName);
							
								// The first click on a cell focuses and selects it and makes it
								// the Shift anchor. A second click on the focused cell starts
								// editing it.
								if(GUI.Button(new Rect((cellWidth*(i-1))+30, (cellHeight*j), cellWidth, cellHeight),
									cellData[(maxRows*(i-1)) + (j-1)], cellStyles[cellType]))
								{
									isCustomSelection = true;
									
									if(focusedCell != cellName)
									{
										ClearSelected();
										
										focusedCell = cellName;					
										firstCell = cellName;
										
										editCell = String.Empty;

										cellsSelected[(maxRows*(i-1)) + (j-1)] = true;
									}
									else
										editCell = cellName;
								}
							}
						}
					}
				}
			}
  	 		
  	 		GUI.EndScrollView();
  	 		
  	 		// Any change restarts the wait. Once a call sees no change and more than one second
  	 		// has passed since the last one (for example 1.02 s), alignment is recomputed and the
  	 		// table is marked unsaved.
  	 		if(GUI.changed)
  	 		{
  	 			hasChanged = true;
  	 			offsetTime = Time.time;
  	 		}
  	 		else
  	 		{
  	 			if(hasChanged)
  	 			{
  	 				timer = Time.time - offsetTime;
  	 				
  	 				if(timer%60 > 1)
  	 				{
  	 					CheckTableData();
  	 					hasChanged = false;
  	 					isSaved = false;
  	 				}
  	 			}
  	 		}
  	 	}
  	 	else if(selectedOption == 1)
  	 	{
  	 		if(isRecording) return;
  	 		
  	 		// graphChart draws its own GUI only in this view; the other views turn it off.
  	 		graphChart.doGUI = !isRecording;
  	 		
			if(!viewCharts)
				return;
			
			// The same chart panel, measured from the bottom of the screen. Its y is Screen.height
			// minus the panel's bottom edge, 15 + 8*30 + 40 = 295.
			CameraControl.CompareRect(new Rect(15, ((Screen.height-55)- (graphs.Length *30)), 110, ((graphs.Length *30) + 40)));
			
			GUI.BeginGroup(new Rect(15, 15, 120, (graphs.Length *30) + 40));
	        // Create a box to show where to block view access
	        GUI.Box(new Rect(0, 0, 120, (graphs.Length *30) + 40), String.Empty);
	        
	        GUI.Label(new Rect(10, 5, 100, 30), "Charts");
	        
	        // These buttons apply the same type and style mapping that CheckMenu uses for the menu
	        // items.
	        if(GUI.Button(new Rect(10, 30, 100, 30), graphs[0], verticalStyles[0]))
	        {
	        	graphType = 0; graphStyle = 0;
	        	graphStyles = this.barStyles;
	        }
	        
	        if(GUI.Button(new Rect(10, 60, 100, 30), graphs[1], verticalStyles[1]))
	        {
	        	graphType = 0;
	        	graphStyles = this.barStyles;
	        	graphStyle = 1;
	        }
	        
	        if(GUI.Button(new Rect(10, 90, 100, 30), graphs[2], verticalStyles[1]))
	        {
	        	graphType = 0;
	        	graphStyles = this.barStyles;
	        	graphStyle = 2;
	        }
	        
	        if(GUI.Button(new Rect(10, 120, 100, 30), graphs[3], verticalStyles[1]))
	        {
	        	graphType = 1; graphStyles = new String[0];
	        	graphStyle = 0;
	        }
	        
	        if(GUI.Button(new Rect(10, 150, 100, 30), graphs[4], verticalStyles[1]))
	        {
	        	graphType = 2; graphStyle = 0;
	        	graphStyles = new String[0];
	        }
	        
	        if(GUI.Button(new Rect(10, 180, 100, 30), graphs[5], verticalStyles[1]))
	        {
	        	graphType = 3; graphStyle = 0;
	        	graphStyles = this.lineStyles;
	        }
	        
	        if(GUI.Button(new Rect(10, 210, 100, 30), graphs[6], verticalStyles[1]))
	        {
	        	graphType = 3; graphStyle = 1;
	        	graphStyles = this.lineStyles;
	        }
	        
	        if(GUI.Button(new Rect(10, 240, 100, 30), graphs[7], verticalStyles[2]))
	        {
	        	graphType = 3; graphStyle = 2;
	        	graphStyles = this.lineStyles;
	        }
	      
	        GUI.EndGroup();
	        
	        if(isGraphSelected)
	        {
	        	// Again the panel measured from the bottom: its bottom edge is 80 + graphType*30 +
	        	// the style count*30, which matches the group drawn below.
	        	CameraControl.CompareRect(new Rect(140, ((Screen.height-80)-(graphType * 30)) - (graphStyles.Length * 30),
	        		110, (graphStyles.Length *30) + 50));
	        	
	        	// The style panel moves down 30 pixels for each step of graphType, next to the
	        	// button group it belongs to.
	        	GUI.BeginGroup(new Rect(140, (30) + (graphType * 30), 120, (graphStyles.Length *30) + 50));
		        // Create a box to show where to block view access
		        GUI.Box(new Rect(0, 0, 120, (graphStyles.Length *30) + 50), String.Empty);
		        
		        // An empty style list (pie or line) shows only the "Pie Chart" label.
		        GUI.Label(new Rect(10, 5, 100, 30), (graphStyles.Length > 0) ? "Style" : "Pie Chart");
		        for(i = 0; i<(graphStyles.Length); ++i)
		        {
		        	// The first and last buttons use the end styles, and the buttons between them
		        	// use the middle style.
		        	if(i == 0)
		        		tempStyle = verticalStyles[0];
		        	else if(i == (graphStyles.Length - 1))
		        		tempStyle = verticalStyles[2];
		        	else tempStyle = verticalStyles[1];
		        
		       		if(GUI.Button(new Rect(10, ((35) + (i * 30)), 100, 30), graphStyles[i], tempStyle))
	    	   		{
	    	   			isGraphSelected = false;
	        			graphStyle = i;
		    		}
	    	   	}
	        	GUI.EndGroup();
	        }
  	 	}
  	 	else if(selectedOption == 2)
  	 	{
  	 		// Instructions
  	 		graphChart.doGUI = false;
  	 	}
  	 	else
  	 	{
  	 		// About
  	 		graphChart.doGUI = false;
  	 	}
  	 	
  	 	if(isCustomResolution)
  	 	{
			resolutionRect = new Rect((Screen.width*0.5f) - 100, (Screen.height*0.5f) - 75, 200, 150);

			// Window id 10, drawn by SetCustomResolution.
			resolutionRect = GUI.Window(10, resolutionRect, SetCustomResolution, "Custom Resolution");
  	 		
  	 	}
	}

	Rect resolutionRect;
  	 
  	/// <summary>
  	/// The window function for the custom-resolution dialog: two four-character fields, OK and
  	/// Cancel.
  	/// </summary>
  	public void SetCustomResolution(int windowId)
  	{
  	 		strWidth = GUI.TextField(new Rect(20, 40, 70, 30), strWidth, 4);
  	 		GUI.Label(new Rect(90, 40, 20, 30), "X  ");
  	 		strHeight = GUI.TextField(new Rect(110, 40, 70, 30), strHeight, 4);
  	 		
  	 		// Delete not a number chars
  	 		if(strWidth.IndexOfAny(nonNumericChars) >= 0)
  	 			strWidth = strWidth.Replace(""+strWidth[strWidth.IndexOfAny(nonNumericChars)], String.Empty);
  	 		
  	 		if(strHeight.IndexOfAny(nonNumericChars) >= 0)
  	 			strHeight = strHeight.Replace(""+strHeight[strHeight.IndexOfAny(nonNumericChars)], String.Empty);
  	 		
  	 		// OK takes effect only when both fields hold a whole number (not empty, no other characters).
  	 		int resWidth, resHeight;
  	 		if(GUI.Button(new Rect(30, 90, 70, 30), "OK", leftMenuStyle) && int.TryParse(strWidth, out resWidth) && int.TryParse(strHeight, out resHeight))
  	 		{
  	 			Screen.SetResolution(resWidth, resHeight, false);
  	 			
  	 			graphChart.StartCoroutine(graphChart.AdjustToResolution());
  	 			
  	 			isCustomResolution = false;
  	 			
  	 			// These become the values that Cancel restores next time.
  	 			prevStrHeight = strHeight;
  	 			prevStrWidth = strWidth;
  	 		}
  	 		
  	 		if(GUI.Button(new Rect(100, 90, 70, 30), "Cancel", rightMenuStyle))
  	 		{
  	 			isCustomResolution = false;
  	 			strWidth = prevStrWidth;
  	 			strHeight = prevStrHeight;
  	 		}
  	}
  	 	

	
	/// <summary>
	/// Resets every selection flag without touching the cell text or the focus.
	/// </summary>
	public void ClearSelected()
	{
		// Clear all selections
		for(var m=1; m<=maxColumns; ++m)
			for(var n=1; n<=maxRows; ++n)
				cellsSelected[(maxRows*(m-1)) + (n-1)] = false;
	}
	
	/// <summary>
	/// Waits for the dialog to finish; "NO FILE" means nothing was chosen. Opening a 3dc file
	/// restores the cells, the selection bounds, the flags, the chart and the camera. Importing
	/// fills cells from ExcelReader and leaves savedFile null, so the next save asks for a name.
	/// </summary>
	public IEnumerator LoadFile(bool isImport)
	{
		// Get the name of the file
		if(isImport)
			fullFilePath = dialogs.CreateOpenFileDialog();
		else
			fullFilePath = dialogs.CreateOpenFileDialog("3dc");
			
		while(!dialogs.isFinished)
			yield return null;
		
		if(!fullFilePath.Equals("NO FILE"))
		{
			// Get the name of the file
			fileName = string.Copy(fullFilePath);
			// "C:\data\sales.csv" becomes "C:/data/sales.csv" and then "sales.csv".
			fileName = fileName.Replace("\\", "/");
			fileName = fileName.Substring(fileName.LastIndexOf("/")+1);
  	 
  	 		// Runs before the new data is written, so cells beyond the loaded ones end up empty
  	 		// and left-aligned.
  	 		ClearTable();
			
			if(!isImport)
			{
				// Load saved file
				savedFile = new GraphFile(fullFilePath);
				savedFile.LoadFile();
				
				if(savedFile.loadSuccessful)
				{
					isSaved = true;
					
					// Set cell data
					for(i = 0; i<savedFile.tableData.Length; ++i)
					{
						// Saved values are trimmed and copied in stored order, starting at index
						// 0.
						cellData[i] = String.Empty + savedFile.tableData[i].Trim();
						cellsAlignLeft[i] = ExcelReader.IsAlignedLeft(cellData[i]);
					}

					graphType = savedFile.graphType;
					graphStyle = savedFile.graphStyle;
					firstCol = savedFile.firstColumn;
					lastCol = savedFile.lastColumn;
					firstRow = savedFile.firstRow;
					lastRow = savedFile.lastRow;
					isCustomSelection = savedFile.isCustomSelection;
					isVertical = savedFile.isVertical;
					firstRowHasNames = savedFile.firstRowHasNames;
					firstColumnHasNames = savedFile.firstColumnHasNames;
					
					// Chart and camera data are loaded only after the table fields above are set.
					graphChart.StartCoroutine(graphChart.LoadFromFile());
					camControl.StartCoroutine(camControl.LoadCameraData());
				}
			}
			else
			{
				// Import data from file to graph
				reader = new ExcelReader(fullFilePath, GUITable.dialogs.fileType);
				
				Debug.Log(!(reader == null));
  	 			for(i = 0; i<reader.RowCount; ++i)
					for(j = 0; j<reader.ColumnCount; ++j)
					{
						// Imported rows and columns are written with the column-major formula;
						// ExcelReader keeps at most maxRows by maxColumns cells.
						cellData[(maxRows*j) + i] = reader.GetDataAt(i, j);
						
						Debug.Log(reader.GetDataAt(i, j));
						
						cellsAlignLeft[(maxRows*j) + i] = ExcelReader.IsAlignedLeft(cellData[(maxRows*j) + i]);
					}
				
				// A freshly imported table counts as saved until it is edited.
				isSaved = true;
			}
  	 	}
	}
	
	/// <summary>
	/// Sets isSaving and yields one frame before doing any work. A dialog is shown when a new name
	/// is asked for, when the name is still "Untitled", or when there is no savedFile. An empty
	/// path cancels the save and clears isSaving.
	/// </summary>
	public IEnumerator SaveFile(bool newFileName)
	{
		isSaving = true;
		yield return 5;
		// Get the name of the file
		if(newFileName || fileName.Equals("Untitled") || savedFile == null)
		{
			var tempFileName = String.Empty;
			// "data.csv" becomes the suggested name "data.3dc".
			if(!fileName.Equals("Untitled"))
				tempFileName = fileName.Substring(0, fileName.LastIndexOf(".")) + ".3dc";
			else
				tempFileName = "Untitled.3dc";
			
			fullFilePath = dialogs.CreateSaveFileDialog("3dc", tempFileName);
	
			if(fullFilePath == String.Empty)
			{
				isSaving = false;
				yield break;
			}
				
			// Remove extre chars in path
			fullFilePath = fullFilePath.Trim();
			
			while(!dialogs.isFinished)
				yield return null;
			
			// Get the name of the file
			fileName = string.Copy(fullFilePath);
			fileName = fileName.Replace("\\", "/");
			fileName = fileName.Substring(fileName.LastIndexOf("/")+1);
  	 
			// Create new table
			savedFile = new GraphFile(fullFilePath);
		}
		
		// Save to file
		savedFile.SetData(cellData, maxRows, maxColumns);
		savedFile.graphType = graphType;
		savedFile.graphStyle = graphStyle;
		savedFile.firstColumn = firstCol;
		savedFile.lastColumn = lastCol;
		savedFile.firstRow = firstRow;
		savedFile.lastRow = lastRow;
		savedFile.isCustomSelection = isCustomSelection;
		savedFile.isVertical = isVertical;
		savedFile.firstRowHasNames = firstRowHasNames;
		savedFile.firstColumnHasNames = firstColumnHasNames;
		
		graphChart.SaveGraphData();
		camControl.SaveCameraData();
		
		savedFile.Save();
		isSaved = true;
		isSaving = false;
	}
	
	/// <summary>
	/// Empty cells count as left-aligned. Clearing savedFile makes the next save ask for a path,
	/// and the custom-resolution fields go back to 800 by 600.
	/// </summary>
	public void ClearTable()
	{
		// Clear table
		for(i = 0; (i<maxRows*maxColumns); ++i)
		{
			cellData[i] = String.Empty;
			cellsAlignLeft[i] = true;
		}
		
		savedFile = null;
		
		firstRowHasNames = false;
		firstColumnHasNames = false;
					
		graphChart.ResetGraph(true);
		Camera.main.backgroundColor = startColor;
	
		strWidth = "800";
		strHeight = "600";
	}
	
	/// <summary>
	/// Recomputes the alignment of every cell from its current text; OnGUI calls this once edits
	/// settle.
	/// </summary>
	public void CheckTableData()
	{
		for(i = 0; i<(maxRows*maxColumns); ++i)
			cellsAlignLeft[i] = ExcelReader.IsAlignedLeft(cellData[i]);
	}
}

/*
 * Drives the chart scene's editing interface: an IMGUI panel for scene settings, a light editor, a
 * material list and per-series material windows, plus the matching menu entries and saving and
 * loading of the scene. Each data series is a GraphsBulletRelation in the static relations list,
 * holding two material instances (for a renderer's first and second slots), the renderers built
 * for it, an optional legend sphere and a palette swatch. AddGUIField creates or renames series in
 * order, AddObject attaches pieces to the newest one, and ResetGraph empties the renderer lists or
 * everything before a rebuild. Material edits start in EditMaterial, which snapshots the series
 * for Cancel, then go through ChangeMaterial or StandarizeMaterials, which put fresh copies of the
 * templates on every renderer. Colour dialogs run as coroutines guarded by canChange, and a colour
 * request made while one is busy is queued and resumed from Update.
 */
using UnityEngine;
using System;
using System.Collections;
 
[Serializable]
public class GUIGraph : MonoBehaviour
{
	/// <summary>
	/// Series list shared by every instance and kept across scene loads because it is static; Start
	/// only recreates it when GUINavegation.hasMoved is false. Elements are read through
	/// GetRelation.
	/// </summary>
	public static UnityScript.Lang.Array relations;
	/// <summary>
	/// Scene settings kept static so Start can reapply them on returning to this scene: light
	/// colour and intensity, background colour, and the floor shown (planeIndex 0 means none, n
	/// means basePlanes[n-1]).
	/// </summary>
	public static Color mainLightColor;
	public static Color bgColor;
	public static float lightIntensity;
	public static int planeIndex;
	public static bool hasPlane;
	public int graphType;
	/// <summary>
	/// OnGUI draws nothing while this is false, though the mouse and Return key bookkeeping before
	/// the check still runs.
	/// </summary>
	public bool doGUI;
	public GUIStyle bulletStyle;
	/// <summary>
	/// Template materials: materialList[i] supplies a renderer's first slot and materialList2[i]
	/// its second, and the same i selects materialInfoList[i] and materialNames[i]. Index 0 is
	/// treated as the plain material (no reflection, metallic or opacity value) and index 1 is the
	/// template of the first new series.
	/// </summary>
	public Material[] materialList;
	public Material[] materialList2;
	/// <summary>
	/// Per-template options: which sliders and colour buttons appear, whether reflection goes to
	/// _FrezPow rather than _Reflection, whether reflection maps apply, and the colour palette,
	/// which Start doubles in place.
	/// </summary>
	public MaterialInfo[] materialInfoList;
	public Cubemap[] cubemapList;
	public FontDepo fontDepo;
	public GameObject textPlane;
	public GameObject matSphere;
	/// <summary>
	/// Floor prefabs chosen by planeIndex-1; ChangePlane steps through them and then back to no
	/// floor.
	/// </summary>
	public GameObject[] basePlanes;
	public Light sceneLight;
	public GUISkin defaultSkin;
	public GUIStyle[] verticalStyles;
	public GUIStyle[] verticalStyles2;
	public GUIStyle[] horizontalStyles;
	private GameObject textObj;
	/// <summary>
	/// The floor instance in the scene while hasPlane is true.
	/// </summary>
	private GameObject intPlane;
	/// <summary>
	/// Empty object parented to the main camera that holds legend labels, spheres and free texts;
	/// ResetGraph scales it to zero to hide them.
	/// </summary>
	private Transform camChildTransform;
	private GUIStyle tempStyle;
	/// <summary>
	/// Slice of the edited series used by the Scale slider; EditMaterial sets it when graphType is
	/// 1.
	/// </summary>
	private PiePiece piePiece;
	/// <summary>
	/// Pixel buffers sized to the textures they fill: colorArr has 400 entries for the 20x20 legend
	/// swatch, colorArr2 2000 for the 100x20 colour swatches, lightColor 2500 for the 100x25 light
	/// swatch.
	/// </summary>
	private Color[] colorArr;
	private Color[] colorArr2;
	private Color[] lightColor;
	/// <summary>
	/// Scratch array for tag searches, reused by several methods.
	/// </summary>
	private GameObject[] textToDelete;
	private Transform camTransform;
	private Vector3 basePoint;
	private Vector3 cubePos;
	private Vector2 offset2;
	private Rect editOneMatWindowRect;
	private Rect editOneColorWindowRect;
	private Rect editAllMatWindowRect;
	private Color newCol;
	private Color newSCol;
	private Color prevLightColor;
	/// <summary>
	/// Snapshot of the edited series taken by EditMaterial, which Cancel restores through
	/// ResetMaterial; currentMaterialData mirrors it and ChangeMaterial updates it.
	/// </summary>
	private DefaultMaterialData defaultMaterialData;
	private DefaultMaterialData currentMaterialData;
	/// <summary>
	/// One snapshot per series, taken by StandarizeMaterials before it overwrites every series, so
	/// ResetMaterials can undo the all-series change.
	/// </summary>
	private DefaultMaterialData[] MaterialDataArr;
	/// <summary>
	/// Scratch reference: the source series in StandarizeMaterials, the new series in AddGUIField
	/// and the series CreateNewField labels.
	/// </summary>
	private GraphsBulletRelation relation;
	private string[] fontStyles;
	/// <summary>
	/// Names of materialList, used as panel labels, menu entries and to tell which template a
	/// series' material came from by its name.
	/// </summary>
	private string[] materialNames;
	private string strSize;
	/// <summary>
	/// Menu entries currently ticked in each group, so the old entry can be unticked before a new
	/// one is ticked.
	/// </summary>
	private string selectedMaterial;
	private string selectedFloorStr;
	private string selectedCubemapStr;
	private char[] invalidChars;
	private Material[] objMaterials;
	/// <summary>
	/// Template being edited; -1 means no material window is open. Setting it to -1 closes the
	/// shown window, and EditMaterial does nothing unless it is -1.
	/// </summary>
	private int materialIndex;
	private int prevMaterialIndex;
	private Texture2D textureLight;
	private Texture2D textureColor;
	private Texture2D textureSpecColor;
	private Event myEvent;
	/// <summary>
	/// Slider values. matShininess is stored inverted: the shader's _Shininess is 3 minus the
	/// slider, so the slider range 0 to 2.9 maps to 3 down to 0.1.
	/// </summary>
	private float matAlpha;
	private float matShininess;
	private float matReflection;
	private float matMetallics;
	private float matTiling;
	private float prevIntensity;
	private float floatFontSize;
	private float sliceHeight;
	private float xOffset;
	private float yOffset;
	/// <summary>
	/// Loop counters kept as fields and shared by all methods; a method looping on one must not
	/// call another that resets the same counter inside that loop.
	/// </summary>
	private int i;
	private int j;
	private int k;
	/// <summary>
	/// Count of fields added since the last reset; AddGUIField renames existing series below it and
	/// AddObject attaches pieces to series index-1.
	/// </summary>
	private int index;
	/// <summary>
	/// Series that the per-series windows and colour dialogs act on.
	/// </summary>
	private int currIndex;
	private int editFieldID;
	private int fieldID;
	private int startY;
	/// <summary>
	/// Zero-based reflection map index; the menu shows it as Map index+1.
	/// </summary>
	private int cubemapIndex;
	private int fontIndex;
	private int colIndex;
	private int fontSize;
	private int fontStyle;
	/// <summary>
	/// hasResumed false together with prevAlphaParam records a queued ChangeColor request that
	/// Update starts once showMessage clears.
	/// </summary>
	private bool hasResumed;
	private bool prevAlphaParam;
	private bool isMouseDown;
	/// <summary>
	/// False while a colour dialog coroutine runs or cools down; colour buttons are disabled and
	/// further requests are queued or dropped.
	/// </summary>
	private bool canChange;
	/// <summary>
	/// Set when ChangeColor is asked for while busy: the windows show Please Wait and the running
	/// coroutine waits a little longer.
	/// </summary>
	private bool showMessage;
	private bool isWindows;
	/// <summary>
	/// True when one template is applied to every series from the Materials panel and per-series
	/// edits only offer colours; false when each series can get its own template. The panel labels
	/// this mode Multiple when true, while the Multiple menu entry sets it to false.
	/// </summary>
	private bool editAllMaterials;
	private bool showAllMaterialWindow;
	private bool editLight;
	
	/// <summary>
	/// Defaults needed before Start: the reset and menu code compare against the Map 1 label, and
	/// hasResumed starts true so Update has nothing queued.
	/// </summary>
	public GUIGraph () {
		fontStyles = new string[] {"Normal", "Bold", "Italic"};
		selectedCubemapStr = "Map 1";
		floatFontSize = 0.2f;
		hasResumed = true;
	}
	
	/// <summary>
	/// Casts an element of the untyped relations array; the index must be below relations.length.
	/// </summary>
	private static GraphsBulletRelation GetRelation (int relIndex) {
		return relations[relIndex] as GraphsBulletRelation;
	}
	
	/// <summary>
	/// Prepares buffers, palettes, the camera holder and the light swatch, then reapplies the
	/// static scene settings. Static state is only reinitialised when GUINavegation.hasMoved is
	/// false, so returning to the scene keeps the earlier series, light, background and floor.
	/// </summary>
	public virtual void Start () {
		if (!GUINavegation.hasMoved) {
			relations = new UnityScript.Lang.Array();
			mainLightColor = Color.white;
			lightIntensity = sceneLight.intensity;
			bgColor = Camera.main.backgroundColor;
			hasPlane = false;
			planeIndex = 0;
		}
		// No material window is open at start, and editing begins in all-series mode.
		materialIndex = -1;
		editAllMaterials = true;
		colorArr = new Color[400];
		i = 0;
		for (; i < colorArr.Length; i++)
			colorArr[i] = Color.white;
		
		colorArr2 = new Color[2000];
		i = 0;
		for (; i < colorArr2.Length; i++)
			colorArr2[i] = Color.white;

		// At least two templates are expected, since materialNames[1] becomes the default
		// selection below.
		materialNames = new string[materialList.Length];
		i = 0;
		for (; i < materialList.Length; i++)
			materialNames[i] = materialList[i].name;
		
		Color[] tempColArr = null;
		i = 0;
		// Doubles each palette by inserting the midpoint of each pair of neighbours, wrapping the
		// last back to the first; each midpoint takes the alpha of its left neighbour. For [A, B,
		// C] the result is [A, (A+B)/2, B, (B+C)/2, C, (C+A)/2]. Series colours are later taken
		// from entries 0 to 9 (series number mod 10), so each doubled palette needs at least ten
		// entries.
		while (i < materialInfoList.Length) {
			tempColArr = new Color[materialInfoList[i].availableColors.Length*2];
			j = 0;
			for (; j < tempColArr.Length; j++)
				if (j % 2 == 0) // For an even point, create a copy of the original.
					tempColArr[j] = materialInfoList[i].availableColors[j / 2];
				else if (j == tempColArr.Length - 1) {
					tempColArr[j] = (materialInfoList[i].availableColors[(j - 1) / 2] + materialInfoList[i].availableColors[0]) / 2.0f;
					tempColArr[j].a = materialInfoList[i].availableColors[(j - 1) / 2].a;
				} else {
					// For an odd point, add mid colors between two originals.
					tempColArr[j] = (materialInfoList[i].availableColors[(j - 1) / 2] + materialInfoList[i].availableColors[(j + 1) / 2]) / 2.0f;
					tempColArr[j].a = materialInfoList[i].availableColors[(j - 1) / 2].a;
				}
			materialInfoList[i].availableColors = tempColArr;
			++i;
		}
		
		selectedFloorStr = "None";
		selectedMaterial = materialNames[1];
		defaultMaterialData = new DefaultMaterialData();
		currentMaterialData = new DefaultMaterialData();
		camTransform = Camera.main.transform;
		// Holder for texts and legend spheres, parented to the main camera at its origin with unit
		// scale.
		camChildTransform = new GameObject("Collection").transform;
		camChildTransform.parent = camTransform;
		camChildTransform.localPosition = Vector3.zero;
		camChildTransform.localScale = Vector3.one;
		// The per-series windows start centred: 220x300 for the material window and 220x150 for
		// the colour window; AdjustToResolution recomputes them.
		editOneMatWindowRect = new Rect(Screen.width*0.5f-110, Screen.height*0.5f-150, 220, 300);
		editOneColorWindowRect = new Rect(Screen.width*0.5f-110, Screen.height*0.5f-75, 220, 150);
		editAllMatWindowRect = new Rect(140, 0, 220, 190);
		basePoint = Camera.main.WorldToScreenPoint(Vector3.zero);
		isWindows = Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
		index = 0;
		editFieldID = -1;
		canChange = true;
		// 100x25 swatch on the light button, filled from the 2500-entry lightColor buffer.
		textureLight = new Texture2D(100, 25, TextureFormat.ARGB32, false);
		lightColor = new Color[2500];
		i = 0;
		for (; i < lightColor.Length; i++)
			lightColor[i] = mainLightColor;
		
		sceneLight.color = mainLightColor;
		sceneLight.intensity = lightIntensity;
		Camera.main.backgroundColor = bgColor;
		textureLight.SetPixels(lightColor);
		textureLight.Apply();
		// The light, its swatch and Cancel's colour all take the stored colour.
		sceneLight.color = mainLightColor;
		prevIntensity = sceneLight.intensity;
		prevLightColor = mainLightColor;
		i = 0;
		// Recreates the floor shown before leaving the scene. planeIndex is lowered by one because
		// ChangePlane increments it first, so a stored 2 becomes 1 and ChangePlane instantiates
		// basePlanes[1] again.
		if (hasPlane && planeIndex > 0) {
			planeIndex = planeIndex > 0 ? planeIndex - 1 : 2;
			ChangePlane();
		}
	}
	
	/// <summary>
	/// Draws the panels on each GUI event, and nothing while a recording runs. Rects passed to
	/// CameraControl.CompareRect measure y from the bottom of the screen (Screen.height minus top
	/// minus height), unlike the top-based rects used for drawing.
	/// </summary>
	public virtual void OnGUI () {
		if (GUITable.isRecording) return;
		myEvent = Event.current;
		// Runs on every event, even with doGUI off, so a recorded press is always cleared on
		// release.
		if (myEvent.type == EventType.MouseUp && isMouseDown) {
			isMouseDown = false;
			fieldID = -1;
		}
		// Return ends editing of the field chosen through SetEditGUIField.
		if (myEvent.keyCode.ToString().Equals("Return")) editFieldID = -1;
		if (doGUI) {
			GUI.skin = defaultSkin;
			if (GUITable.viewScene) {
				// Scene panel: a 120x280 column near the top right.
				CameraControl.CompareRect(new Rect(Screen.width-130, Screen.height-300, 120, 280));
				GUI.BeginGroup(new Rect(Screen.width-135, 15, 120, 280));
				GUI.Box(new Rect(0, 0, 120, 280), string.Empty);
				GUI.Label(new Rect(10, 5, 100, 30), "Scene");
				if (GUI.Button(new Rect(10, 30, 100, 30), "Swap Axis", verticalStyles[0]))
					GUITable.isVertical = !GUITable.isVertical;
				// Colour buttons are disabled while a colour dialog coroutine holds canChange.
				GUI.enabled = canChange;
				if (GUI.Button(new Rect(10, 60, 100, 30), "Bkg. Color", verticalStyles[1])) 
					StartCoroutine(ChangeBackgroundColor());
				GUI.enabled = true;
				// The Light button uses the highlighted style while the light panel is open.
				if (GUI.Button(new Rect(10, 90, 100, 30), "Light", !editLight ? verticalStyles[1] : verticalStyles2[1])) 
					editLight = true;
				if (GUI.Button(new Rect(10, 120, 100, 30), "Floor", verticalStyles[1])) 
					ChangePlane();
				if (GUI.Button(new Rect(10, 150, 100, 30), "Reflect. Map", verticalStyles[1])) 
					ChangeCubemaps();
				if (GUI.Button(new Rect(10, 180, 100, 30), "New Text", verticalStyles[1]))
					CreateNewText("Text");
				if (GUI.Button(new Rect(10, 210, 100, 30), "Titles", verticalStyles[1]))
					ManageTitles();
				if (GUI.Button(new Rect(10, 240, 100, 30), "Exp. Image", verticalStyles[2]))
					Camera.main.gameObject.SendMessage("CaptureScreen");
				GUI.EndGroup();
			}
			// Light panel: colour and intensity change the scene light at once; OK copies them
			// into the prev values and the static settings, Cancel puts the prev values back on
			// the light.
			if (editLight) {
				CameraControl.CompareRect(new Rect(Screen.width-340, Screen.height-270, 210, 130));
				GUI.BeginGroup(new Rect(Screen.width-340, 140, 210, 130));
				GUI.Box(new Rect(0, 0, 210, 130), string.Empty);
				GUI.Label(new Rect(5, 5, 205, 30), "Light");
				GUI.Label(new Rect(5, 30, 100, 25), "Color:");
				GUI.enabled = canChange;
				if (GUI.Button(new Rect(100, 30, 100, 25), textureLight)) 
					StartCoroutine(ChangeLightColor());
				GUI.enabled = true;
				GUI.Label(new Rect(5, 60, 100, 25), "Intensity:");
				// Intensity slider from 0 to 1.75.
				sceneLight.intensity = GUI.HorizontalSlider(new Rect(100, 65, 100, 25), sceneLight.intensity, 0, 1.75f);
				if (GUI.Button(new Rect(25, 90, 80, 30), "OK",horizontalStyles[0])) {
					editLight = false;
					prevIntensity = sceneLight.intensity;
					lightIntensity = sceneLight.intensity;
					prevLightColor = sceneLight.color;
					mainLightColor = sceneLight.color;
				}
				if (GUI.Button(new Rect(105, 90, 80, 30), "Cancel",horizontalStyles[1])) {
					editLight = false;
					sceneLight.intensity = prevIntensity;
					sceneLight.color = prevLightColor;
				}
				GUI.EndGroup();
			}
			if (GUITable.viewMaterials) {
				// The panel grows 30 pixels per template: 80 plus 30 per entry, so four templates
				// give 200.
				CameraControl.CompareRect(new Rect(15, Screen.height-385-materialList.Length*30, 120, 80+materialList.Length*30));
				GUI.BeginGroup(new Rect(15, 305, 120, 80+materialList.Length*30));
				GUI.Box(new Rect(0, 0, 120, 80+materialList.Length*30), string.Empty);
				GUI.Label(new Rect(10, 5, 100, 30), "Materials");
				// The mode toggle is locked while the all-series window is open, and the template
				// list is only usable in all-series mode.
				GUI.enabled = !showAllMaterialWindow;
				// Switching to Multiple ticks "Multiple" in the menu in place of the chosen material,
				// so both menus stay in step.
				if (GUI.Button(new Rect(10, 30, 100, 30), !editAllMaterials ? "Single" : "Multiple", verticalStyles[3])) {
					editAllMaterials = !editAllMaterials;
					if (!editAllMaterials) {
						Dialogs.CheckMenu(selectedMaterial);
						Dialogs.CheckMenu("Multiple");
						selectedMaterial = "Multiple";
					}
				}
				GUI.enabled = editAllMaterials && !showAllMaterialWindow;
				i = 0;
				while (i < materialList.Length) {
					// First, middle and last buttons use different styles so the list reads as one
					// column; the template whose window is open uses the highlighted set.
					if (i == 0) tempStyle = !(showAllMaterialWindow && materialIndex == i) ? verticalStyles[0] : verticalStyles2[0];
					else if (i == materialList.Length-1) tempStyle = !(showAllMaterialWindow && materialIndex == i) ? verticalStyles[2] : verticalStyles2[2];
					else tempStyle = !(showAllMaterialWindow && materialIndex == i) ? verticalStyles[1] : verticalStyles2[1];
					if (GUI.Button(new Rect(10, 70+30*i, 100, 30), materialNames[i], tempStyle)) {
						// materialIndex is cleared so EditMaterial(0) runs and snapshots series 0
						// before ChangeMaterial replaces its material; the choice is then applied
						// to series 0, copied to every series and the all-series window opened.
						// The window moves down 30 pixels per row, from 225.
						materialIndex = -1;
						EditMaterial(0);
						materialIndex = i;
						editAllMatWindowRect.y = 225+30*i;
						ChangeMaterial();
						StandarizeMaterials(true);
						showAllMaterialWindow = true;
						if (!selectedMaterial.Equals(materialNames[i])) {
						    Dialogs.CheckMenu(selectedMaterial);
						    Dialogs.CheckMenu(materialNames[i]);
						    selectedMaterial = materialNames[i];
						}
					}
					++i;
				}
				GUI.EndGroup();
			}
			GUI.enabled = true;
			// Per-series window, shown once materialIndex is set and the all-series window is
			// closed: the full material window in single mode, the colour-only window in
			// all-series mode. Window ids 0 and 1 keep their states apart.
			if (!showAllMaterialWindow && materialIndex >= 0)
				if (!editAllMaterials) {
					CameraControl.CompareRect(new Rect(editOneMatWindowRect.x, Screen.height-editOneMatWindowRect.y-editOneMatWindowRect.height, editOneMatWindowRect.width, editOneMatWindowRect.height));
					editOneMatWindowRect = GUI.Window(0, editOneMatWindowRect, MaterialWindowFunction, "Properties");
				} else {
					CameraControl.CompareRect(new Rect(editOneColorWindowRect.x, Screen.height-editOneColorWindowRect.y-editOneColorWindowRect.height, editOneColorWindowRect.width, editOneColorWindowRect.height));
					editOneColorWindowRect = GUI.Window(1, editOneColorWindowRect, ColorWindowFunction, "Properties");
				}
			// The all-series editor is drawn as a group, not a GUI.Window, so it cannot be
			// dragged.
			if (showAllMaterialWindow) AllMaterialWindowFunction();
		}
	}
	
	/// <summary>
	/// Draws the all-series editor after first pushing the current slider values into both
	/// materials of every series. Because the push comes before the sliders are drawn, a slider
	/// change reaches the materials on the next GUI event. The starting slider values come from
	/// EditMaterial and ChangeMaterial.
	/// </summary>
	public virtual void AllMaterialWindowFunction () {
		j = 0;
		while (j < relations.length) {
			// Shininess is written inverted: a slider at 0.5 gives _Shininess 2.5.
			GetRelation(j).groupMaterial.SetFloat("_Shininess", 3.0f - matShininess);
			GetRelation(j).groupMaterial.SetFloat("_Metalics", matMetallics);
			GetRelation(j).groupMaterial2.SetFloat("_Shininess", 3.0f - matShininess);
			GetRelation(j).groupMaterial2.SetFloat("_Metalics", matMetallics);
			// Only templates allowing opacity get alpha; groupMaterial's colour with the new alpha
			// goes to both materials, so groupMaterial2 takes groupMaterial's RGB.
			if (materialInfoList[materialIndex].changeColorAlpha) {
				Color tempColor = GetRelation(j).groupMaterial.color;
				tempColor.a = matAlpha;
				GetRelation(j).groupMaterial.color = tempColor;
				GetRelation(j).groupMaterial2.color = tempColor;
			}
			// Templates flagged changeReflection2 take the reflection slider in _FrezPow, the rest
			// in _Reflection.
			if (materialInfoList[materialIndex].changeReflection2) {
				GetRelation(j).groupMaterial2.SetFloat("_FrezPow", matReflection);
				GetRelation(j).groupMaterial.SetFloat("_FrezPow", matReflection);
			} else {
				GetRelation(j).groupMaterial2.SetFloat("_Reflection", matReflection);
				GetRelation(j).groupMaterial.SetFloat("_Reflection", matReflection);
			}
			if (materialInfoList[materialIndex].changeTiling) {
				// Tiling is only written for textures the first material has; groupMaterial2
				// follows the same check.
				if (GetRelation(j).groupMaterial.HasProperty("_MainTex")) {
					GetRelation(j).groupMaterial2.mainTextureScale = Vector2.one * matTiling;
					GetRelation(j).groupMaterial.mainTextureScale = Vector2.one * matTiling;
				}
				if (GetRelation(j).groupMaterial.HasProperty("_BumpMap")) {
					GetRelation(j).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * matTiling);
					GetRelation(j).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * matTiling);
				}
			}
			++j;
		}
		CameraControl.CompareRect(new Rect(editAllMatWindowRect.x, Screen.height-editAllMatWindowRect.y-editAllMatWindowRect.height, editAllMatWindowRect.width, editAllMatWindowRect.height));
		GUI.BeginGroup(editAllMatWindowRect);
		GUI.Box(new Rect(0, 0, editAllMatWindowRect.width, editAllMatWindowRect.height), string.Empty);
		// Rows stack 30 pixels apart and only the options the template allows appear, while OK and
		// Cancel stay at a fixed height of 150.
		startY = 0;
		GUI.Label(new Rect(10, startY, 205, 30),  materialNames[materialIndex] + " Material Options");
		startY += 30;
		if (materialInfoList[materialIndex].changeColorAlpha) {
			GUI.Label(new Rect(10, startY, 80, 30), "Opacity");
			matAlpha =  GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), matAlpha, 0.1f, 1);
			startY += 30;
		}
		if (materialInfoList[materialIndex].changeShininess) {
			GUI.Label(new Rect(10, startY, 80, 30), "Shininess");
			matShininess =  GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), matShininess, 0, 2.9f);
			startY += 30;
		}
		if (materialInfoList[materialIndex].changeReflection) {
			GUI.Label(new Rect(10, startY, 80, 30), "Reflection");
			matReflection =  GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), matReflection, 0, 0.5f);
			startY += 30;
		}
		if (materialInfoList[materialIndex].changemetalics) {
			GUI.Label(new Rect(10, startY, 80, 30), "Conductive");
			matMetallics =  GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), matMetallics, 0, 1);
			startY += 30;
		}
		if (materialInfoList[materialIndex].changeTiling) {
			GUI.Label(new Rect(10, startY, 80, 30), "Tex. Scale");
			matTiling = GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), matTiling, 1, 4);
			startY += 30;
		}
		// OK keeps the live changes; Cancel rebuilds every series from the MaterialDataArr
		// snapshot.
		if (GUI.Button(new Rect(10, 150, 100, 30), "OK",horizontalStyles[0])) {
			materialIndex = -1;
			showAllMaterialWindow = false;
		}
		if (GUI.Button(new Rect(110, 150, 100, 30), "Cancel",horizontalStyles[1])) {
			ResetMaterials();
			materialIndex = -1;
			showAllMaterialWindow = false;
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Colour-only window (id 1) used in all-series mode. Colour buttons start ChangeColor on
	/// series currIndex, and pie charts (graphType 1) get a Scale slider from 1 to 2 for the slice
	/// height. OK keeps the changes and closes the window by clearing materialIndex; Cancel
	/// restores the snapshot through ResetMaterial and the slice height from origScale.
	/// </summary>
	public virtual void ColorWindowFunction (int windowID) {
		startY = 30;
		if (materialInfoList[materialIndex].changeColor) {
			GUI.Label(new Rect(10, startY, 80, 30), "Main Color");
			if (GUI.Button(new Rect(100, startY, 100, 20), textureColor)) 
				StartCoroutine(ChangeColor(true));
			startY += 30;
		}
		if (materialInfoList[materialIndex].changeSpecColor) {
			GUI.Label(new Rect(10, startY, 80, 30), "Spec. Color");
			if (GUI.Button(new Rect(100, startY, 100, 20), textureSpecColor)) 
				StartCoroutine(ChangeColor(false));
			startY += 30;
		}
		if (GUITable.graphType == 1) {
			GUI.Label(new Rect(10, startY, 80, 30), "Scale");
			sliceHeight = GUI.HorizontalSlider(new Rect(100, 5+startY, 100, 20), sliceHeight, 1, 2);
			// The height change only starts when the slider differs from the slice's scaleY, and
			// pieceHeight records it so AddObject reapplies it after a rebuild.
			if (piePiece != null && piePiece.scaleY != sliceHeight) {
				piePiece.StartCoroutine(piePiece.ChangeHeight(sliceHeight));
				GetRelation(currIndex).pieceHeight = sliceHeight;
			}
			startY += 30;
		}
		// Shown when a colour request was queued while another dialog was busy.
		if (showMessage)
			GUI.Label(new Rect(50, 120, 120, 60), "Please Wait");
		if (GUI.Button(new Rect(10, 100, 100, 30), "OK",horizontalStyles[0])) {
			materialIndex = -1;
			if (GUITable.graphType == 1) {
				// origScale is what Cancel returns to, so OK moves it to the accepted height.
				piePiece.origScale = sliceHeight;
			}
		}
		if (GUI.Button(new Rect(110, 100, 100, 30), "Cancel",horizontalStyles[1])) {
			ResetMaterial();
			materialIndex = -1;
			if (GUITable.graphType == 1) {
				piePiece.StartCoroutine(piePiece.ChangeHeight(piePiece.origScale));
				GetRelation(currIndex).pieceHeight = piePiece.origScale;
			}
		}
		// Called after the controls, so they keep their clicks and the rest of the window serves
		// as the drag area.
		GUI.DragWindow();
	}

	/// <summary>
	/// Full per-series window (id 0) used in single mode. Like the all-series editor it first
	/// writes the slider values into the edited series' two materials and then draws the controls,
	/// so changes show on the next event. The &lt; and &gt; buttons step through templates with
	/// wraparound in ChangeMaterial; on that event the rest of the window, drag handle included, is
	/// not drawn.
	/// </summary>
	public virtual void MaterialWindowFunction (int windowID) {
		GetRelation(currIndex).groupMaterial.SetFloat("_Shininess", 3.0f - matShininess);
		GetRelation(currIndex).groupMaterial.SetFloat("_Metalics", matMetallics);
		GetRelation(currIndex).groupMaterial2.SetFloat("_Shininess", 3.0f - matShininess);
		GetRelation(currIndex).groupMaterial2.SetFloat("_Metalics", matMetallics);
		if (materialInfoList[materialIndex].changeReflection2) {
			GetRelation(currIndex).groupMaterial2.SetFloat("_FrezPow", matReflection);
			GetRelation(currIndex).groupMaterial.SetFloat("_FrezPow", matReflection);
		} else {
			GetRelation(currIndex).groupMaterial2.SetFloat("_Reflection", matReflection);
			GetRelation(currIndex).groupMaterial.SetFloat("_Reflection", matReflection);
		}
		if (materialInfoList[materialIndex].changeTiling) {
			if (GetRelation(currIndex).groupMaterial.HasProperty("_MainTex")) {
				GetRelation(currIndex).groupMaterial2.mainTextureScale = Vector2.one * matTiling;
				GetRelation(currIndex).groupMaterial.mainTextureScale = Vector2.one * matTiling;
			}
			if (GetRelation(currIndex).groupMaterial.HasProperty("_BumpMap")) {
				GetRelation(currIndex).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * matTiling);
				GetRelation(currIndex).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * matTiling);
			}
		}
		startY = 0;
		GUI.Label(new Rect(10, 30+startY, 80, 30), "Material");
		GUI.Label(new Rect(120, 30+startY, 60, 30), materialNames[materialIndex]);
		if (GUI.Button(new Rect(100, 30+startY, 20, 20), "<")) {
			materialIndex--;
			ChangeMaterial();
		} else if (GUI.Button(new Rect(180, 30+startY, 20, 20), ">")) {
			materialIndex++;
			ChangeMaterial();
		}
		else {
			startY += 30;
			if (materialInfoList[materialIndex].changeColor) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Main Color");
				if (GUI.Button(new Rect(100, 30+startY, 100, 20), textureColor)) 
					StartCoroutine(ChangeColor(true));
				startY += 30;
			}
			if (materialInfoList[materialIndex].changeColorAlpha) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Opacity");
				// Opacity here reads and writes groupMaterial's colour alpha directly instead of
				// going through matAlpha.
				float opacity =  GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), GetRelation(currIndex).groupMaterial.color.a, 0.1f, 1);
				Color tempColor = GetRelation(currIndex).groupMaterial.color;
				tempColor.a = opacity;
				GetRelation(currIndex).groupMaterial.color = tempColor;
				startY += 30;
			}
			if (materialInfoList[materialIndex].changeSpecColor) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Spec. Color");
				if (GUI.Button(new Rect(100, 30+startY, 100, 20), textureSpecColor)) 
					StartCoroutine(ChangeColor(false));
				startY += 30;
			}
			if (materialInfoList[materialIndex].changeShininess) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Shininess");
				matShininess =  GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), matShininess, 0, 2.9f);
				startY += 30;
			}
			if (materialInfoList[materialIndex].changeReflection) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Reflection");
				matReflection =  GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), matReflection, 0, 0.5f);
				startY += 30;
			}
			if (materialInfoList[materialIndex].changemetalics) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Conductive");
				matMetallics =  GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), matMetallics, 0, 1);
				startY += 30;
			}
			if (materialInfoList[materialIndex].changeTiling) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Tex. Scale");
				matTiling = GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), matTiling, 1, 4);
				startY += 30;
			}
			if (GUITable.graphType == 1) {
				GUI.Label(new Rect(10, 30+startY, 80, 30), "Scale");
				sliceHeight = GUI.HorizontalSlider(new Rect(100, 35+startY, 100, 20), sliceHeight, 1, 2);
				if (piePiece != null && piePiece.scaleY != sliceHeight) {
					piePiece.StartCoroutine(piePiece.ChangeHeight(sliceHeight));
					GetRelation(currIndex).pieceHeight = sliceHeight;
				}
				startY += 30;
			}
			if (showMessage)
				GUI.Label(new Rect(50, 120, 120, 60), "Please Wait");
			// OK and Cancel sit at a fixed height of 250 whatever rows are shown, and act as in
			// the colour window.
			if (GUI.Button(new Rect(10, 250, 100, 30), "OK",horizontalStyles[0])) {
				materialIndex = -1;
				if (GUITable.graphType == 1) {
					piePiece.origScale = sliceHeight;
				}
			}
			if (GUI.Button(new Rect(110, 250, 100, 30), "Cancel",horizontalStyles[1])) {
				ResetMaterial();
				materialIndex = -1;
				if (GUITable.graphType == 1) {
					piePiece.StartCoroutine(piePiece.ChangeHeight(piePiece.origScale));
					GetRelation(currIndex).pieceHeight = piePiece.origScale;
				}
			}
			GUI.DragWindow();
		}
	}

	/// <summary>
	/// Copies the template just put on series 0 to every series, after snapshotting each series'
	/// previous state into MaterialDataArr for ResetMaterials. Series 0's previous state comes from
	/// defaultMaterialData, because ChangeMaterial has already replaced its material; the others
	/// are read from their current material. Each series gets fresh copies of series 0's two
	/// materials, recoloured from the palette by its position, on all its renderers and its sphere.
	/// Callers set currIndex to 0 through EditMaterial(0) and materialIndex to the chosen template
	/// first.
	/// </summary>
	public virtual void StandarizeMaterials (bool forAll) {
		// Series 0 already holds the new template, so it is the source of every copy.
		relation = relations[0] as GraphsBulletRelation;
		MaterialDataArr = new DefaultMaterialData[relations.length];
		MaterialDataArr[0] = new DefaultMaterialData();
		MaterialDataArr[0].matIndex = defaultMaterialData.matIndex;
		// When the old material was the plain one (slot 0), its alpha is stored as 1 and its
		// reflection and metallic as 0.
		if (defaultMaterialData.matIndex > 0) {
			MaterialDataArr[0].mainColor = defaultMaterialData.mainColor;
			MaterialDataArr[0].colorAlpha = defaultMaterialData.colorAlpha;
			MaterialDataArr[0].specColor = defaultMaterialData.specColor;
			MaterialDataArr[0].shininess = defaultMaterialData.shininess;
			MaterialDataArr[0].reflection = defaultMaterialData.reflection;
			MaterialDataArr[0].metalics = defaultMaterialData.metalics;
			MaterialDataArr[0].tiling = defaultMaterialData.tiling;
		} else {
			MaterialDataArr[0].mainColor = defaultMaterialData.mainColor;
			MaterialDataArr[0].colorAlpha = 1;
			MaterialDataArr[0].specColor = defaultMaterialData.specColor;
			MaterialDataArr[0].shininess = defaultMaterialData.shininess;
			MaterialDataArr[0].reflection = 0;
			MaterialDataArr[0].metalics = 0;
			MaterialDataArr[0].tiling = defaultMaterialData.tiling;
		}
		
		colIndex = 0;
		if (materialInfoList[materialIndex].changeColor) {
			newCol = materialInfoList[materialIndex].availableColors[colIndex];
			// How the specular colour follows the palette colour depends on the material slot:
			// index 0 copies it, 2 and 3 copy it with full alpha, and the others keep the
			// template's specular colour. For series 1 and up, index 3 copies alpha as well (see
			// below).
			if (materialIndex == 0) newSCol = newCol;
			else if (materialIndex == 2 || materialIndex == 3) {
				newSCol = newCol;
				newSCol.a = 1;
			} else newSCol = relation.groupMaterial.GetColor("_SpecColor");
		} else {
			newCol = relation.groupMaterial.color;
			newSCol = materialInfoList[materialIndex].availableColors[colIndex];
		}
		// Series 0 is rebuilt from copies of its own materials too, taking palette entry 0.
		GetRelation(0).matIndex = materialIndex;
		GetRelation(0).groupMaterial = new Material(relation.groupMaterial);
		GetRelation(0).groupMaterial.color = newCol;
		GetRelation(0).groupMaterial.SetColor("_SpecColor", newSCol);
		GetRelation(0).groupMaterial2 = new Material(relation.groupMaterial2);
		GetRelation(0).groupMaterial2.color = newCol;
		GetRelation(0).groupMaterial2.SetColor("_SpecColor", newSCol);
		// The bump scale is the series' previous tiling, so its texture scale carries over the
		// template change.
		GetRelation(0).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[0].tiling);
		GetRelation(0).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[0].tiling);
		k = 0;
		// Each renderer gets a new array as long as its current one: slot 0 takes groupMaterial
		// and, when there is a second slot, slot 1 takes groupMaterial2. A whole array is assigned
		// because renderer.materials returns a copy, so changing its elements would not reach the
		// renderer.
		while (k < GetRelation(0).myObjects.length) {
			objMaterials = new Material[(GetRelation(0).myObjects[k] as Component).renderer.materials.Length];
			objMaterials[0] = GetRelation(0).groupMaterial;
			if (objMaterials.Length > 1)
				objMaterials[1] = GetRelation(0).groupMaterial2;
			(GetRelation(0).myObjects[k] as Component).renderer.materials = objMaterials;
			++k;
		}
		if (GetRelation(0).sphere != null)
			GetRelation(0).sphere.renderer.material = GetRelation(0).groupMaterial;
		
		j = 1;
		while (j < relations.length) {
			MaterialDataArr[j] = new DefaultMaterialData();
			MaterialDataArr[j].matIndex = GetRelation(j).matIndex;
			// A material whose name contains the first template's name counts as plain: opacity 1,
			// no reflection or metallic value.
			if (!GetRelation(j).groupMaterial.name.Contains(materialNames[0])) {
				MaterialDataArr[j].mainColor =GetRelation(j).groupMaterial.color;
				MaterialDataArr[j].colorAlpha =GetRelation(j).groupMaterial.color.a;
				MaterialDataArr[j].specColor = GetRelation(j).groupMaterial.GetColor("_SpecColor");
				MaterialDataArr[j].shininess = GetRelation(j).groupMaterial.GetFloat("_Shininess");
				if (materialInfoList[GetRelation(j).matIndex].changeReflection2)
					MaterialDataArr[j].reflection = GetRelation(j).groupMaterial.GetFloat("_FrezPow");
				else MaterialDataArr[j].reflection = GetRelation(j).groupMaterial.GetFloat("_Reflection");
				MaterialDataArr[j].metalics = GetRelation(j).groupMaterial.GetFloat("_Metalics");
				if (GetRelation(j).groupMaterial.HasProperty("_MainTex"))
					MaterialDataArr[j].tiling = GetRelation(j).groupMaterial.mainTextureScale.x;
				else MaterialDataArr[j].tiling = 1;
			} else {
				MaterialDataArr[j].mainColor =GetRelation(j).groupMaterial.color;
				MaterialDataArr[j].colorAlpha = 1;
				MaterialDataArr[j].specColor = GetRelation(j).groupMaterial.GetColor("_SpecColor");
				MaterialDataArr[j].shininess = GetRelation(j).groupMaterial.GetFloat("_Shininess");
				MaterialDataArr[j].reflection = 0;
				MaterialDataArr[j].metalics = 0;
				if (GetRelation(j).groupMaterial.HasProperty("_MainTex"))
					MaterialDataArr[j].tiling = GetRelation(j).groupMaterial.mainTextureScale.x;
				else MaterialDataArr[j].tiling = 1;
			}
			
			// Palette position is the series number mod 10, so series 13 takes entry 3.
			colIndex = j;
			while (colIndex >= 10) colIndex -= 10;
			if (materialInfoList[materialIndex].changeColor) {
				newCol = materialInfoList[materialIndex].availableColors[colIndex];
				if (materialIndex == 0 || materialIndex == 3) newSCol = newCol;
				else if (materialIndex == 2) {
					newSCol = newCol;
					newSCol.a = 1;
				} else newSCol = relation.groupMaterial.GetColor("_SpecColor");
			} else {
				newCol = relation.groupMaterial.color;
				newSCol = materialInfoList[materialIndex].availableColors[colIndex];
			}
			GetRelation(j).matIndex = materialIndex;
			GetRelation(j).groupMaterial = new Material(relation.groupMaterial);
			GetRelation(j).groupMaterial.color = newCol;
			GetRelation(j).groupMaterial.SetColor("_SpecColor", newSCol);
			GetRelation(j).groupMaterial2 = new Material(relation.groupMaterial2);
			GetRelation(j).groupMaterial2.color = newCol;
			GetRelation(j).groupMaterial2.SetColor("_SpecColor", newSCol);
			GetRelation(j).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);
			GetRelation(j).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);

			k = 0;
			while (k < GetRelation(j).myObjects.length) {
				objMaterials = new Material[(GetRelation(j).myObjects[k] as Component).renderer.materials.Length];
				objMaterials[0] = GetRelation(j).groupMaterial;
				if (objMaterials.Length > 1)
					objMaterials[1] = GetRelation(j).groupMaterial2;
				(GetRelation(j).myObjects[k] as Component).renderer.materials = objMaterials;
				++k;
			}
			if (GetRelation(j).sphere != null)
				GetRelation(j).sphere.renderer.material = GetRelation(j).groupMaterial;
			++j;
		}
		
		EditMaterial(0, true);
	}

	/// <summary>
	/// Undoes StandarizeMaterials: rebuilds each series from fresh copies of the template recorded
	/// in MaterialDataArr, restores its colour, spec, shininess, reflection, metallic and tiling,
	/// and reassigns the materials to its renderers and sphere. Plain series (template 0) only get
	/// colour, spec, shininess and tiling back. It relies on the snapshot from the last
	/// StandarizeMaterials call.
	/// </summary>
	public virtual void ResetMaterials () {
		j = 0;
		while (j < relations.length) {
			GetRelation(j).groupMaterial = new Material(materialList[MaterialDataArr[j].matIndex]);
			GetRelation(j).groupMaterial.color = MaterialDataArr[j].mainColor;
			GetRelation(j).groupMaterial2 = new Material(materialList2[MaterialDataArr[j].matIndex]);
			GetRelation(j).groupMaterial2.color = MaterialDataArr[j].mainColor;
			GetRelation(j).matIndex = MaterialDataArr[j].matIndex;
			if (MaterialDataArr[j].matIndex > 0) {
				GetRelation(j).groupMaterial.SetColor("_SpecColor", MaterialDataArr[j].specColor);
				GetRelation(j).groupMaterial.SetFloat("_Shininess", MaterialDataArr[j].shininess);
				GetRelation(j).groupMaterial.SetFloat("_Metalics", MaterialDataArr[j].metalics);
				Color tempColor = GetRelation(j).groupMaterial2.color;
				tempColor.a = MaterialDataArr[j].colorAlpha;
				GetRelation(j).groupMaterial2.color = tempColor;
				GetRelation(j).groupMaterial2.SetColor("_SpecColor", MaterialDataArr[j].specColor);
				GetRelation(j).groupMaterial2.SetFloat("_Shininess", MaterialDataArr[j].shininess);
				GetRelation(j).groupMaterial2.SetFloat("_Metalics", MaterialDataArr[j].metalics);
				if (materialInfoList[MaterialDataArr[j].matIndex].changeReflection2) {
					GetRelation(j).groupMaterial.SetFloat("_FrezPow", MaterialDataArr[j].reflection);
					GetRelation(j).groupMaterial2.SetFloat("_FrezPow", MaterialDataArr[j].reflection);
				} else {
					GetRelation(j).groupMaterial.SetFloat("_Reflection", MaterialDataArr[j].reflection);
					GetRelation(j).groupMaterial2.SetFloat("_Reflection", MaterialDataArr[j].reflection);
				}   
				if (GetRelation(j).groupMaterial.HasProperty("_MainTex")) {
					GetRelation(j).groupMaterial.mainTextureScale = Vector2.one * MaterialDataArr[j].tiling;
					GetRelation(j).groupMaterial2.mainTextureScale = Vector2.one * MaterialDataArr[j].tiling;
				}  
				if (GetRelation(j).groupMaterial.HasProperty("_BumpMap")) {
					GetRelation(j).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);
					GetRelation(j).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);
				}
			} else {
				GetRelation(j).groupMaterial.SetFloat("_Shininess", MaterialDataArr[j].shininess);
				GetRelation(j).groupMaterial.SetColor("_SpecColor", MaterialDataArr[j].specColor);
				GetRelation(j).groupMaterial2.SetFloat("_Shininess", MaterialDataArr[j].shininess);
				GetRelation(j).groupMaterial2.SetColor("_SpecColor", MaterialDataArr[j].specColor);
				if (GetRelation(j).groupMaterial.HasProperty("_MainTex")) {
					GetRelation(j).groupMaterial.mainTextureScale = Vector2.one * MaterialDataArr[j].tiling;
					GetRelation(j).groupMaterial2.mainTextureScale = Vector2.one * MaterialDataArr[j].tiling;
				}  
				if (GetRelation(j).groupMaterial.HasProperty("_BumpMap")) {
					GetRelation(j).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);
					GetRelation(j).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * MaterialDataArr[j].tiling);
				}
			}
			
			k = 0;
			while (k < GetRelation(j).myObjects.length) {
				objMaterials = new Material[(GetRelation(j).myObjects[k] as Component).renderer.materials.Length];
				objMaterials[0] = GetRelation(j).groupMaterial;
				if (objMaterials.Length > 1)
					objMaterials[1] = GetRelation(j).groupMaterial2;
				(GetRelation(j).myObjects[k] as Component).renderer.materials = objMaterials;
				++k;
			}
			if (GetRelation(j).sphere != null)
				GetRelation(j).sphere.renderer.material = GetRelation(j).groupMaterial;
			++j;
		}
	}

	/// <summary>
	/// Cancel for the per-series windows: restores series currIndex and its template from
	/// defaultMaterialData, the snapshot EditMaterial took when the window opened. Fresh template
	/// copies go on the renderers first and their properties are set afterwards; for the plain
	/// template only colour, spec, shininess and tiling are restored.
	/// </summary>
	public virtual void ResetMaterial () {
		GetRelation(currIndex).groupMaterial = new Material(materialList[defaultMaterialData.matIndex]);
		GetRelation(currIndex).groupMaterial2 = new Material(materialList2[defaultMaterialData.matIndex]);
		GetRelation(currIndex).matIndex = defaultMaterialData.matIndex;
		j = 0;
		while (j < GetRelation(currIndex).myObjects.length) {
			objMaterials = new Material[(GetRelation(currIndex).myObjects[j] as Component).renderer.materials.Length];
			objMaterials[0] = GetRelation(currIndex).groupMaterial;
			if (objMaterials.Length > 1)
				objMaterials[1] = GetRelation(currIndex).groupMaterial2;
			(GetRelation(currIndex).myObjects[j] as Component).renderer.materials = objMaterials;
			++j;
		}
		if (GetRelation(currIndex).sphere != null)
			GetRelation(currIndex).sphere.renderer.material = GetRelation(currIndex).groupMaterial;
		
		GetRelation(currIndex).groupMaterial.color = defaultMaterialData.mainColor;
		GetRelation(currIndex).groupMaterial2.color = defaultMaterialData.mainColor;
		if (defaultMaterialData.matIndex > 0) {
			GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", defaultMaterialData.specColor);
			GetRelation(currIndex).groupMaterial.SetFloat("_Shininess", defaultMaterialData.shininess);
			GetRelation(currIndex).groupMaterial.SetFloat("_Metalics", defaultMaterialData.metalics);
			Color tempColor = GetRelation(currIndex).groupMaterial2.color;
			tempColor.a = defaultMaterialData.colorAlpha;
			GetRelation(currIndex).groupMaterial2.color = tempColor;
			GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", defaultMaterialData.specColor);
			GetRelation(currIndex).groupMaterial2.SetFloat("_Shininess", defaultMaterialData.shininess);
			GetRelation(currIndex).groupMaterial2.SetFloat("_Metalics", defaultMaterialData.metalics);
			if (materialInfoList[defaultMaterialData.matIndex].changeReflection2) {
				GetRelation(currIndex).groupMaterial.SetFloat("_FrezPow", defaultMaterialData.reflection);
				GetRelation(currIndex).groupMaterial2.SetFloat("_FrezPow", defaultMaterialData.reflection);
			} else {
				GetRelation(currIndex).groupMaterial.SetFloat("_Reflection", defaultMaterialData.reflection);
				GetRelation(currIndex).groupMaterial2.SetFloat("_Reflection", defaultMaterialData.reflection);
			}
			if (GetRelation(currIndex).groupMaterial.HasProperty("_MainTex")) {
				GetRelation(currIndex).groupMaterial.mainTextureScale = Vector2.one * defaultMaterialData.tiling;
				GetRelation(currIndex).groupMaterial2.mainTextureScale = Vector2.one * defaultMaterialData.tiling;
			}  
			if (GetRelation(currIndex).groupMaterial.HasProperty("_BumpMap")) {
				GetRelation(currIndex).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * defaultMaterialData.tiling);
				GetRelation(currIndex).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * defaultMaterialData.tiling);
			}
		} else {
			GetRelation(currIndex).groupMaterial.SetFloat("_Shininess", defaultMaterialData.shininess);
			GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", defaultMaterialData.specColor);
			GetRelation(currIndex).groupMaterial2.SetFloat("_Shininess", defaultMaterialData.shininess);
			GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", defaultMaterialData.specColor);
			if (GetRelation(currIndex).groupMaterial.HasProperty("_MainTex")) {
				GetRelation(currIndex).groupMaterial.mainTextureScale = Vector2.one * defaultMaterialData.tiling;
				GetRelation(currIndex).groupMaterial2.mainTextureScale = Vector2.one * defaultMaterialData.tiling;
			}  
			if (GetRelation(currIndex).groupMaterial.HasProperty("_BumpMap")) {
				GetRelation(currIndex).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * defaultMaterialData.tiling);
				GetRelation(currIndex).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * defaultMaterialData.tiling);
			}
		}
	}

	/// <summary>
	/// Puts fresh copies of template materialIndex on series currIndex, coloured from the palette
	/// by series position, then refreshes currentMaterialData, the sliders and the colour swatches
	/// from the result. materialIndex wraps, so -1 becomes the last template and the template count
	/// becomes 0. The series' matIndex only changes here in single mode; in all-series mode
	/// StandarizeMaterials sets it.
	/// </summary>
	public virtual void ChangeMaterial () {
		if (materialIndex < 0) materialIndex = materialNames.Length - 1;
		if (materialIndex >= materialNames.Length) materialIndex = 0;
		colIndex = currIndex;
		while (colIndex >= 10) colIndex -= 10;
		// Series 12 takes palette entry 2.
		newCol = materialInfoList[materialIndex].availableColors[colIndex];
		GetRelation(currIndex).groupMaterial = new Material(materialList[materialIndex]);
		// Templates without changeColor keep their own main colour and take the palette entry as
		// spec colour.
		if (materialInfoList[materialIndex].changeColor) {
			GetRelation(currIndex).groupMaterial.color = newCol;
		} else GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", newCol);
		GetRelation(currIndex).groupMaterial2 = new Material(materialList2[materialIndex]);
		if (materialInfoList[materialIndex].changeColor) {
			GetRelation(currIndex).groupMaterial2.color = newCol;
		} else GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", newCol);
		j = 0;
		while (j < GetRelation(currIndex).myObjects.length) {
			objMaterials = new Material[(GetRelation(currIndex).myObjects[j] as Component).renderer.materials.Length];
			objMaterials[0] = GetRelation(currIndex).groupMaterial;
			if (objMaterials.Length > 1)
				objMaterials[1] = GetRelation(currIndex).groupMaterial2;
			(GetRelation(currIndex).myObjects[j] as Component).renderer.materials = objMaterials;
			++j;
		}
		if (GetRelation(currIndex).sphere != null)
			GetRelation(currIndex).sphere.renderer.material = GetRelation(currIndex).groupMaterial;
		if (!editAllMaterials) GetRelation(currIndex).matIndex = materialIndex;
		currentMaterialData.matIndex = materialIndex;
		// Non-plain templates: 2 gets an opaque copy of the colour as spec, 3 the colour itself,
		// others keep the template spec. Sliders are loaded from the new material with shininess
		// inverted, and template 2 always starts at tiling 1.
		if (materialIndex > 0) {
			if (materialIndex == 2) {
				GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", new Color(newCol.r, newCol.g, newCol.b, 1));
				GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", new Color(newCol.r, newCol.g, newCol.b, 1));
			}
			else if (materialIndex == 3) {
				GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", newCol);
				GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", newCol);
			}
			currentMaterialData.mainColor = newCol;
			currentMaterialData.colorAlpha = newCol.a;
			currentMaterialData.specColor = GetRelation(currIndex).groupMaterial.GetColor("_SpecColor");
			currentMaterialData.shininess = GetRelation(currIndex).groupMaterial.GetFloat("_Shininess");
			currentMaterialData.reflection = GetRelation(currIndex).groupMaterial.GetFloat("_Reflection");
			currentMaterialData.metalics = GetRelation(currIndex).groupMaterial.GetFloat("_Metalics");
			matShininess = 3f - currentMaterialData.shininess;
			matReflection = currentMaterialData.reflection;
			matMetallics = currentMaterialData.metalics;
			if (materialIndex != 2 && GetRelation(currIndex).groupMaterial.HasProperty("_MainTex"))
				matTiling = GetRelation(currIndex).groupMaterial.mainTextureScale.x;
			else matTiling = 1;
		} else {
			// The plain template takes the colour as spec and has no opacity, reflection or
			// metallic value; its shininess, reflection and metallic sliders keep their earlier
			// values.
			GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", newCol);
			GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", newCol);
			currentMaterialData.mainColor = newCol;
			currentMaterialData.colorAlpha = 1;
			currentMaterialData.specColor = newCol;
			currentMaterialData.shininess = GetRelation(currIndex).groupMaterial.GetFloat("_Shininess");
			currentMaterialData.reflection = 0;
			currentMaterialData.metalics = 0;
			if (GetRelation(currIndex).groupMaterial.HasProperty("_MainTex"))
				matTiling = GetRelation(currIndex).groupMaterial.mainTextureScale.x;
			else matTiling = 1;
		}
		// Swatches show the colour opaque even when it is translucent; the 2000 entries of
		// colorArr2 fill the 100x20 texture.
		if (materialInfoList[materialIndex].changeColor) {
			// The swatch texture is made once and then repainted.
			if (textureColor == null) textureColor = new Texture2D(100, 20, TextureFormat.ARGB32, false);
			j = 0;
			for (; j < colorArr2.Length; j++) {
				colorArr2[j] = newCol;
				colorArr2[j].a = 1;
			}
			textureColor.SetPixels(colorArr2);
			textureColor.Apply();
		}
		if (materialInfoList[materialIndex].changeSpecColor) {
			if (textureSpecColor == null) textureSpecColor = new Texture2D(100, 20, TextureFormat.ARGB32, false);
			j = 0;
			for (; j < colorArr2.Length; j++)
				colorArr2[j] = currentMaterialData.specColor;
			textureSpecColor.SetPixels(colorArr2);
			textureSpecColor.Apply();
		}
		prevMaterialIndex = materialIndex;
	}

	public virtual void ResetGraph () {
		// Partial reset.
		ResetGraph(false);
	}
	
	/// <summary>
	/// Prepares for a rebuild. Both forms close material windows and restart AddGUIField numbering
	/// at 0. A total reset destroys texts and spheres, drops every series and resets the floor,
	/// material and map menus and the light; a partial one keeps the series and materials, empties
	/// their renderer lists so rebuilt pieces can attach again, and hides the text holder unless
	/// selectedOption is 1.
	/// </summary>
	public virtual void ResetGraph (bool isTotal) {
		index = 0;
		editFieldID = -1;
		showAllMaterialWindow = false;
		materialIndex = -1;
		if (isTotal) {
			camChildTransform.localScale = Vector3.one;
			i = 0;
			textToDelete = GameObject.FindGameObjectsWithTag("TextField");
			j = 0;
			for (; j < textToDelete.Length; j++)
				Destroy(textToDelete[j]);
			textToDelete = GameObject.FindGameObjectsWithTag("Spheres");
			j = 0;
			for (; j < textToDelete.Length; j++)
				Destroy(textToDelete[j]);
			if (relations != null) relations.Clear();
			// The floor is kept only when one exists and selectedOption is 1.
			if (!(hasPlane && GUITable.selectedOption == 1)) {
				planeIndex = 0;
				if (!selectedFloorStr.Equals("None")) {
					Dialogs.CheckMenu(selectedFloorStr);
					Dialogs.CheckMenu("None");
					selectedFloorStr = "None";
				}
				hasPlane = false;
				Destroy(intPlane);
			}
			if (!selectedMaterial.Equals(materialNames[1])) {
				Dialogs.CheckMenu(selectedMaterial);
				Dialogs.CheckMenu(materialNames[1]);
				selectedMaterial = materialNames[1];
			}
			if (!selectedCubemapStr.Equals("Map 1")) {
				Dialogs.CheckMenu(selectedCubemapStr);
				selectedCubemapStr = "Map 1";
				Dialogs.CheckMenu(selectedCubemapStr);
			}
			cubemapIndex = 0;
			editAllMaterials = true;
			showMessage = false;
			// Only the live light is reset; the static mainLightColor and lightIntensity keep
			// their values.
			sceneLight.color = Color.white;
			sceneLight.intensity = 0.5f;
		} else if (camChildTransform) {
			// Zero scale hides texts and spheres without destroying them.
			camChildTransform.localScale = GUITable.selectedOption != 1 ? Vector3.zero : Vector3.one;
			if (relations == null) return;
			j = 0;
			for (; j < relations.length; j++)
				GetRelation(j).myObjects.Clear();
			// The floor is moved 5000 units up until AddGUIField puts it back at the origin; with
			// selectedOption 1 it stays where it is.
			if (hasPlane) {
				if (GUITable.selectedOption == 1) return;
				intPlane.transform.position = Vector3.up * 5000;
			}
		}
	}
	
	/// <summary>
	/// Starts a ChangeColor request queued while another dialog was busy, once the running one has
	/// cleared showMessage; hasResumed makes it start only once.
	/// </summary>
	public virtual void Update () {
		if (!showMessage && !hasResumed) {
			StartCoroutine(ChangeColor(prevAlphaParam));
			hasResumed = true;
		}
	}

	/// <summary>
	/// Registers the next series name. After a partial reset index is below relations.length and
	/// the existing series is only renamed, so its materials, colours and legend carry over.
	/// Otherwise a new series gets a 20x20 legend swatch and template copies coloured from the
	/// palette.
	/// </summary>
	public virtual void AddGUIField (string fieldName) {
		if (index < relations.length) {
			GetRelation(index).fieldName = fieldName;
		} else {
			// Palette position is the series count mod 10.
			colIndex = relations.length;
			while (colIndex >= 10) colIndex -= 10;
			relation = new GraphsBulletRelation();
			relation.id = index;
			relation.fieldName = fieldName;
			// A new series takes the previous series' template; the first takes template 1.
			relation.matIndex = relations.length >= 1 ? GetRelation(index-1).matIndex : 1;
			// Rows are 65 pixels apart, starting 20 below mid-screen.
			relation.myRect = new Rect(Screen.width - 300, Screen.height*0.5f+20+(index*65), 230, 60);
			relation.instTextureCol = new Texture2D(20, 20, TextureFormat.ARGB32, false);
			i = 0;
			for (; i < colorArr.Length; i++)
				colorArr[i] = materialInfoList[relation.matIndex].availableColors[colIndex];
			prevMaterialIndex = 1;
			relation.pieceHeight = 1;
			relation.instTextureCol.SetPixels(colorArr);
			relation.instTextureCol.Apply();
			relation.groupMaterial = new Material(materialList[relation.matIndex]);
			relation.groupMaterial.color = materialInfoList[relation.matIndex].availableColors[colIndex];
			relation.groupMaterial2 = new Material(materialList2[relation.matIndex]);
			relation.groupMaterial2.color = materialInfoList[relation.matIndex].availableColors[colIndex];
			relations.Add(relation);
		}
		++index;
		// Brings back a floor moved away by a partial reset.
		if (hasPlane) intPlane.transform.position = Vector3.zero; 
	}

	/// <summary>
	/// Toggles the legend. When no object tagged TextField exists, a label and a material sphere
	/// are made for each series that has pieces, in columns of ten; otherwise every TextField
	/// object, free texts from New Text included, and every series sphere is destroyed.
	/// </summary>
	public virtual void ManageTitles () {
		textToDelete = GameObject.FindGameObjectsWithTag("TextField");
		if (textToDelete == null || textToDelete.Length == 0) {
			k = 0;
			xOffset = 0;
			yOffset = 0;
			for (; k < relations.length; k++) {
				if (GetRelation(k).myObjects.length > 0) {
					relation = relations[k] as GraphsBulletRelation;
					// Every tenth series starts a new column 4 units right, and yOffset adds 6 to
					// cancel ten 0.6 steps: series 10 sits at y 0.8 - 6 + 6 = 0.8, level with
					// series 0.
					if (k > 0 && k % 10 == 0) {
						xOffset += 4.0f;
						yOffset += 6.0f;
					}
					CreateNewField(k);
				} else
					Destroy(GetRelation(k).sphere);
			}
		} else {
			k = 0;
			for (; k < textToDelete.Length; k++)
				Destroy(textToDelete[k]);
			k = 0;
			while (k < relations.length) {
				Destroy(GetRelation(k).sphere);
				++k;
			}
		}
	}
	
	/// <summary>
	/// Adds a free text at x -1 and local z 2, on the row after the last legend row: with three
	/// series y is 0.8 - 1.8 = -1.0.
	/// </summary>
	public virtual void CreateNewText (string textToPut) {
		textObj = Instantiate(textPlane, Vector3.zero, Quaternion.identity) as GameObject;
		textObj.transform.parent = camChildTransform;
		textObj.transform.localRotation = Quaternion.identity;
		textObj.transform.localPosition = new Vector3(-1f, 0.8f-relations.length*0.6f, 2);
		(textObj.GetComponent(typeof(FieldController)) as FieldController).StartCoroutine((textObj.GetComponent(typeof(FieldController)) as FieldController).SetText(textToPut, 0 ));
	}

	/// <summary>
	/// Creates the legend entry for series atPos: a label with the series name and, 0.3 units left
	/// of it, a sphere with the series' main material. It reads the relation field, so the caller
	/// sets relation to that series first, as ManageTitles does.
	/// </summary>
	public virtual void CreateNewField (int atPos) {
		textObj = Instantiate(textPlane, Vector3.zero, Quaternion.identity) as GameObject;
		textObj.transform.parent = camChildTransform;
		textObj.transform.localRotation = Quaternion.identity;
		textObj.transform.localPosition = new Vector3(-3.0f+xOffset, 0.8f-atPos*0.6f+yOffset, 2);
		(textObj.GetComponent(typeof(FieldController)) as FieldController).StartCoroutine((textObj.GetComponent(typeof(FieldController)) as FieldController).SetText(relation.fieldName, 0 ));
		relation.sphere = Instantiate(matSphere, Vector3.zero, Quaternion.identity) as GameObject;
		relation.sphere.transform.parent = camChildTransform;
		relation.sphere.transform.localPosition = new Vector3(-3.3f+xOffset, 0.8f-atPos*0.6f+yOffset, 2);
		relation.sphere.renderer.material = relation.groupMaterial;
	}

	/// <summary>
	/// Attaches a new piece to the latest series (index-1), so pieces must follow their series'
	/// AddGUIField call; with no series yet it does nothing. The piece's first child Renderer joins
	/// the series' list, the piece learns its series id and its own renderer takes the series
	/// materials. Pie slices are also animated to the series' stored height.
	/// </summary>
	public virtual void AddObject (GameObject go) {
		if (index < 1) return;
		(relations[index-1] as GraphsBulletRelation).myObjects.Add(go.GetComponentInChildren(typeof(Renderer)) as Renderer);
		(go.GetComponent(typeof(GraphPiece)) as GraphPiece).SetRelationID(index-1);
		objMaterials = new Material[go.renderer.materials.Length];
		objMaterials[0] = GetRelation(index-1).groupMaterial;
		if (objMaterials.Length > 1)
			objMaterials[1] = GetRelation(index-1).groupMaterial2;
		go.renderer.materials = objMaterials;
		if (GUITable.graphType == 1) (go.GetComponent(typeof(PiePiece)) as PiePiece).StartCoroutine((go.GetComponent(typeof(PiePiece)) as PiePiece).ChangeHeight(GetRelation(index-1).pieceHeight));
	}
	
	/// <summary>
	/// As AddObject for a given series, ignored when atIndex is past the end; no pie height is
	/// applied.
	/// </summary>
	public virtual void AddObjectAtIndex (GameObject go, int atIndex) {
		if (relations.length <= atIndex) return;
		(relations[atIndex] as GraphsBulletRelation).myObjects.Add(go.GetComponentInChildren(typeof(Renderer)) as Renderer);
		(go.GetComponent(typeof(GraphPiece)) as GraphPiece).SetRelationID(atIndex);
		objMaterials = new Material[go.renderer.materials.Length];
		objMaterials[0] = GetRelation(atIndex).groupMaterial;
		if (objMaterials.Length > 1)
			objMaterials[1] = GetRelation(atIndex).groupMaterial2;
		go.renderer.materials = objMaterials;
	}

	public virtual void SetEditGUIField (int fieldID) {
		// Returned to -1 by Return or a reset.
		editFieldID = fieldID;
	}

	public virtual void EditMaterial (int relIndex) {
		EditMaterial(relIndex, false);
	}
	
	/// <summary>
	/// Starts editing series relIndex: finds its template by name, loads the sliders from its
	/// material and, unless isForAll, snapshots it into defaultMaterialData for Cancel and
	/// currentMaterialData, fills the swatches and, for pie charts outside all-series mode, reads
	/// the slice height. It does nothing while materialIndex is 0 or more, so callers reset it to
	/// -1 first; setting it here makes OnGUI show the matching window.
	/// </summary>
	public virtual void EditMaterial (int relIndex, bool isForAll) {
		if (materialIndex >= 0) return;
		currIndex = relIndex;
		j = 0;
		// The template is the first name contained in the material's name, so when one template
		// name contains another the earlier one in the list wins.
		for (; j < materialNames.Length; j++)
			if (GetRelation(relIndex).groupMaterial.name.Contains(materialNames[j])) {
				materialIndex = j;
				break;
			}
		matShininess = 3f - GetRelation(relIndex).groupMaterial.GetFloat("_Shininess");
		matAlpha = GetRelation(relIndex).groupMaterial.color.a;
		if (materialInfoList[materialIndex].changeReflection2) matReflection = GetRelation(relIndex).groupMaterial.GetFloat("_FrezPow");
		else matReflection = GetRelation(relIndex).groupMaterial.GetFloat("_Reflection");
		matMetallics = GetRelation(relIndex).groupMaterial.GetFloat("_Metalics");
		if (isForAll) return;
		defaultMaterialData.matIndex = materialIndex;
		currentMaterialData.matIndex = materialIndex;
		// Plain materials are snapshotted with opacity 1 and zero reflection and metallic,
		// matching what StandarizeMaterials and ResetMaterial use.
		if (materialIndex > 0) {
			defaultMaterialData.mainColor = GetRelation(relIndex).groupMaterial.color;
			currentMaterialData.mainColor = GetRelation(relIndex).groupMaterial.color;
			defaultMaterialData.colorAlpha = GetRelation(relIndex).groupMaterial.color.a;
			currentMaterialData.colorAlpha = GetRelation(relIndex).groupMaterial.color.a;
			defaultMaterialData.specColor = GetRelation(relIndex).groupMaterial.GetColor("_SpecColor");
			currentMaterialData.specColor = GetRelation(relIndex).groupMaterial.GetColor("_SpecColor");
			defaultMaterialData.shininess = GetRelation(relIndex).groupMaterial.GetFloat("_Shininess");
			currentMaterialData.shininess = GetRelation(relIndex).groupMaterial.GetFloat("_Shininess");
			if (materialInfoList[materialIndex].changeReflection2) {
				defaultMaterialData.reflection = GetRelation(relIndex).groupMaterial.GetFloat("_FrezPow");
				currentMaterialData.reflection = GetRelation(relIndex).groupMaterial.GetFloat("_FrezPow");
			} else {
				defaultMaterialData.reflection = GetRelation(relIndex).groupMaterial.GetFloat("_Reflection");
				currentMaterialData.reflection = GetRelation(relIndex).groupMaterial.GetFloat("_Reflection");
			}
			defaultMaterialData.metalics = GetRelation(relIndex).groupMaterial.GetFloat("_Metalics");
			currentMaterialData.metalics = GetRelation(relIndex).groupMaterial.GetFloat("_Metalics");
			if (GetRelation(relIndex).groupMaterial.HasProperty("_MainTex")) {
				defaultMaterialData.tiling = GetRelation(relIndex).groupMaterial.mainTextureScale.x;
				currentMaterialData.tiling = GetRelation(relIndex).groupMaterial.mainTextureScale.x;
			}
			// Swatch textures are made on first use; here the main swatch keeps the material's
			// alpha.
			if (textureColor == null) textureColor = new Texture2D(100, 20, TextureFormat.ARGB32, false);
			j = 0;
			for (; j < colorArr2.Length; j++)
				colorArr2[j] = GetRelation(relIndex).groupMaterial.color;
			textureColor.SetPixels(colorArr2);
			textureColor.Apply();
			if (textureSpecColor == null) textureSpecColor = new Texture2D(100, 20, TextureFormat.ARGB32, false);
			j = 0;
			for (; j < colorArr2.Length; j++)
				colorArr2[j] =  defaultMaterialData.specColor;
			textureSpecColor.SetPixels(colorArr2);
			textureSpecColor.Apply();
		} else {
			defaultMaterialData.mainColor = GetRelation(relIndex).groupMaterial.color;
			currentMaterialData.mainColor = GetRelation(relIndex).groupMaterial.color;
			defaultMaterialData.colorAlpha = 1;
			currentMaterialData.colorAlpha = 1;
			defaultMaterialData.specColor = GetRelation(relIndex).groupMaterial.GetColor("_SpecColor");
			currentMaterialData.specColor = GetRelation(relIndex).groupMaterial.GetColor("_SpecColor");
			defaultMaterialData.shininess = GetRelation(relIndex).groupMaterial.GetFloat("_Shininess");
			currentMaterialData.shininess = GetRelation(relIndex).groupMaterial.GetFloat("_Shininess");
			defaultMaterialData.reflection = 0;
			currentMaterialData.reflection = 0;
			defaultMaterialData.metalics = 0;
			currentMaterialData.metalics = 0;
			defaultMaterialData.tiling = GetRelation(relIndex).groupMaterial.mainTextureScale.x;
			currentMaterialData.tiling = GetRelation(relIndex).groupMaterial.mainTextureScale.x;
		}
		// The Scale slider starts from the first piece's current height, so the series needs at
		// least one piece.
		if (!showAllMaterialWindow && GUITable.graphType == 1) {
			piePiece = (GetRelation(relIndex).myObjects[0] as Component).GetComponent(typeof(PiePiece)) as PiePiece;
			sliceHeight = piePiece.scaleY;
		}
	}

	/// <summary>
	/// Opens the colour dialog for series currIndex: withAlpha edits the main colour, otherwise the
	/// spec colour. The result goes to both materials, the swatches and the renderers, then
	/// canChange stays false for 1.25 s, plus 0.25 s if another request came meanwhile. A request
	/// made while busy does not run; it sets showMessage and is queued for Update with its
	/// withAlpha value.
	/// </summary>
	public virtual IEnumerator ChangeColor (bool withAlpha) {
		if (canChange) {
			canChange = false;
			newCol = !withAlpha ? GetRelation(currIndex).groupMaterial.GetColor("_SpecColor") : GetRelation(currIndex).groupMaterial.color;
			// The dialog returns the chosen colour from the same call, before the coroutine's
			// first yield.
			newCol = GUITable.dialogs.OpenColorDialog(newCol);
			if (withAlpha) {
				GetRelation(currIndex).groupMaterial.color = newCol;
				GetRelation(currIndex).groupMaterial2.color = newCol;
				// For templates 0, 2 and 3 the spec colour follows the main colour.
				if (materialIndex == 0 || materialIndex == 3 || materialIndex == 2) {
					GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", newCol);
					GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", newCol);
				}
			} else {
				// Spec colours are kept opaque.
				newCol.a = 1;
				GetRelation(currIndex).groupMaterial.SetColor("_SpecColor", newCol);
				GetRelation(currIndex).groupMaterial2.SetColor("_SpecColor", newCol);
			}
			// Swatches show the colour opaque; a main colour change also repaints the series'
			// 20x20 legend swatch.
			newCol.a = 1;
			i = 0;
			for (; i < colorArr2.Length; i++)
				colorArr2[i] = newCol;
			if (withAlpha) {
				textureColor.SetPixels(colorArr2);
				textureColor.Apply();
				j = 0;
				for (; j < colorArr.Length; j++)
					colorArr[j] = newCol;
				GetRelation(currIndex).instTextureCol.SetPixels(colorArr);
				GetRelation(currIndex).instTextureCol.Apply();
			} else {
				textureSpecColor.SetPixels(colorArr2);
				textureSpecColor.Apply();
			}
			j = 0;
			while (j < GetRelation(currIndex).myObjects.length) {
				objMaterials = new Material[(GetRelation(currIndex).myObjects[j] as Component).renderer.materials.Length];
				objMaterials[0] = GetRelation(currIndex).groupMaterial;
				if (objMaterials.Length > 1)
					objMaterials[1] = GetRelation(currIndex).groupMaterial2;
				(GetRelation(currIndex).myObjects[j] as Component).renderer.materials = objMaterials;
				++j;
			}
			if (GetRelation(currIndex).sphere != null)
				GetRelation(currIndex).sphere.renderer.material = GetRelation(currIndex).groupMaterial;
			yield return new WaitForSeconds(1.25f);
			if (showMessage)
				yield return new WaitForSeconds(0.25f);
			canChange = true;
			showMessage = false;
		} else {
			showMessage = true;
			hasResumed = false;
			prevAlphaParam = withAlpha;
		}
	}
	
	/// <summary>
	/// Picks the camera background, stores it in the static bgColor so Start restores it, and tints
	/// the floor to match; the shadows floor (planeIndex 1) is scaled to 60% in all four channels,
	/// so 0.5 grey gives 0.3. A request while busy is dropped, not queued.
	/// </summary>
	public virtual IEnumerator ChangeBackgroundColor () {
		if (canChange) {
			canChange = false;
			newCol = Camera.main.backgroundColor;
			newCol = GUITable.dialogs.OpenColorDialog(newCol);
			Camera.main.backgroundColor = newCol;
			bgColor = newCol;
			if (hasPlane)
				intPlane.renderer.material.color = newCol * (planeIndex != 1 ? 1 : 0.6f);
			yield return new WaitForSeconds(1.25f);
			if (showMessage)
				yield return new WaitForSeconds(0.75f);
			canChange = true;
			showMessage = false;
		}
	}

	/// <summary>
	/// Picks a new light colour and repaints the 100x25 swatch. mainLightColor is not changed here:
	/// the light panel's OK stores it and Cancel restores prevLightColor.
	/// </summary>
	public virtual IEnumerator ChangeLightColor () {
		if (canChange) {
			canChange = false;
			sceneLight.color = GUITable.dialogs.OpenColorDialog(sceneLight.color);
			j = 0;
			// The loop's update step makes each swatch pixel opaque after the light colour is
			// copied in.
			for (; j < lightColor.Length; lightColor[j].a = 1, j++)
				lightColor[j] = sceneLight.color;
			textureLight.SetPixels(lightColor);
			textureLight.Apply();
			yield return new WaitForSeconds(1.25f);
			if (showMessage)
				yield return new WaitForSeconds(0.75f);
			canChange = true;
			showMessage = false;
		}
	}

	/// <summary>
	/// Steps to the next floor: planeIndex n shows basePlanes[n-1], and stepping past the last
	/// plane removes the floor and returns to 0. With two planes the cycle is none, shadows,
	/// reflections, none. Callers wanting a given floor set planeIndex one below it first. The
	/// floor is tinted from the background and the floor menu ticks follow.
	/// </summary>
	public virtual void ChangePlane () {
		++planeIndex;
		if (planeIndex > basePlanes.Length) {
			planeIndex = 0;
			hasPlane = false;
			Destroy(intPlane);
			if (!selectedFloorStr.Equals("None")) {
				Dialogs.CheckMenu(selectedFloorStr);
				Dialogs.CheckMenu("None");
				selectedFloorStr = "None";
			}
		}
		if (planeIndex > 0) {
			// The previous floor is destroyed before its replacement is made, so one exists at a
			// time.
			if (hasPlane) Destroy(intPlane);
			intPlane = Instantiate(basePlanes[planeIndex-1], Vector3.zero, Quaternion.identity) as GameObject;
			intPlane.renderer.material.color = Camera.main.backgroundColor * (planeIndex != 1 ? 1 : 0.6f);
			hasPlane = true;
			if (planeIndex == 1 && !selectedFloorStr.Equals("Shadows")) {
				Dialogs.CheckMenu(selectedFloorStr);
				Dialogs.CheckMenu("Shadows");
				selectedFloorStr = "Shadows";
			} else if (planeIndex == 2 && !selectedFloorStr.Equals("Reflections")) {
				Dialogs.CheckMenu(selectedFloorStr);
				Dialogs.CheckMenu("Reflections");
				selectedFloorStr = "Reflections";
			}
		}
	}

	/// <summary>
	/// Moves to the next reflection map and applies it to every series whose material uses
	/// cubemaps.
	/// </summary>
	public virtual void ChangeCubemaps () {
		++cubemapIndex;
		if (cubemapIndex >= cubemapList.Length) cubemapIndex = 0;
		// Menu labels count from one: index 0 is Map 1. Callers wanting a given map set
		// cubemapIndex one below it.
		if (!selectedCubemapStr.Equals("Map " + (cubemapIndex + 1))) {
			Dialogs.CheckMenu(selectedCubemapStr);
			selectedCubemapStr = "Map " + (cubemapIndex + 1);
			Dialogs.CheckMenu(selectedCubemapStr);
		}
		j = 0;
		// Only templates flagged changeCubemap take the map; their materials are then reassigned
		// to renderers and sphere.
		for (; j < relations.length; j++)
			if (materialInfoList[GetRelation(j).matIndex].changeCubemap) {
				GetRelation(j).groupMaterial.SetTexture("_Cube", cubemapList[cubemapIndex]);
				GetRelation(j).groupMaterial2.SetTexture("_Cube", cubemapList[cubemapIndex]);
				k = 0;
				while (k < GetRelation(j).myObjects.length) {
					objMaterials = new Material[(GetRelation(j).myObjects[k] as Component).renderer.materials.Length];
					objMaterials[0] = GetRelation(j).groupMaterial;
					if (objMaterials.Length > 1)
						objMaterials[1] = GetRelation(j).groupMaterial2;
					(GetRelation(j).myObjects[k] as Component).renderer.materials = objMaterials;
					++k;
				}
				if (GetRelation(j).sphere != null)
					GetRelation(j).sphere.renderer.material = GetRelation(j).groupMaterial;
			}
	}
	
	/// <summary>
	/// Writes the scene into GUITable.savedFile: editing mode, background, light, map and floor
	/// indices, one material record per series in order, pie heights for pie charts, and each
	/// TextField object's text, font and position.
	/// </summary>
	public virtual void SaveGraphData () {
		GUITable.savedFile.isMultipleMaterial = editAllMaterials;
		GUITable.savedFile.backGroundColor = new float[]{Camera.main.backgroundColor.r, Camera.main.backgroundColor.g,
										   				 Camera.main.backgroundColor.b, Camera.main.backgroundColor.a};
		GUITable.savedFile.lightColor = new float[]{sceneLight.color.r, sceneLight.color.g,
										   			sceneLight.color.b, sceneLight.color.a};
		GUITable.savedFile.lightIntensity = sceneLight.intensity;
		GUITable.savedFile.cubemapIndex = cubemapIndex;
		GUITable.savedFile.planeIndex = planeIndex;
		if (GUITable.graphType == 1) GUITable.savedFile.heights = new float[relations.length];
		string tempStr = string.Empty;
		k = 0;
		while (k < relations.length) {
			// Plain series (template 0) save 1 for reflection and metallic, values LoadFromFile
			// does not apply to them; tiling is saved only for templates with changeTiling.
			tempStr = !materialInfoList[GetRelation(k).matIndex].changeReflection2 ? "_Reflection" : "_FrezPow";
			GUITable.savedFile.AddMaterialData(GetRelation(k).fieldName, GetRelation(k).matIndex,
											   GetRelation(k).groupMaterial.color,
											   GetRelation(k).groupMaterial.GetColor("_SpecColor"),
											   GetRelation(k).groupMaterial.GetFloat("_Shininess"),
											   GetRelation(k).matIndex > 0 ? GetRelation(k).groupMaterial.GetFloat(tempStr) : 1,
											   GetRelation(k).matIndex > 0 ? GetRelation(k).groupMaterial.GetFloat("_Metalics") : 1,
											   materialInfoList[GetRelation(k).matIndex].changeTiling ? GetRelation(k).groupMaterial.mainTextureScale.x : 1,
											   GetRelation(k).sphere);
			// A series left without pieces (a pie that was refused) keeps a height of 0.
			if (GUITable.graphType == 1 && GetRelation(k).myObjects.length > 0)
				GUITable.savedFile.heights[k] = ((GetRelation(k).myObjects[0] as Component).GetComponent(typeof(PiePiece)) as PiePiece).scaleY;
			++k;
		}
		textToDelete = GameObject.FindGameObjectsWithTag("TextField");
		FieldController tempField = null;
		k = 0;
		for (; k < textToDelete.Length; k++) {
			tempField = textToDelete[k].GetComponent(typeof(FieldController)) as FieldController;
			// Text positions are saved with x and y divided by 0.2 times the orthographic size: at
			// size 5 the divisor is 1 and positions stay as they are, at size 10 they are halved.
			GUITable.savedFile.AddTextData(Vector3.Scale(textToDelete[k].transform.localPosition, new Vector3(1/(Camera.main.orthographicSize*0.2f), 1/(Camera.main.orthographicSize*0.2f), 1)), tempField.myText,
										   tempField.fontColor, tempField.fontIndex, tempField.fontStyle, tempField.fontSize);
		}
	}

	/// <summary>
	/// Restores a saved scene. It sets selectedOption to 0 for a frame, so a chart already shown
	/// is torn down, then to 1 and waits 0.5 s, so the graph can be rebuilt with the saved series
	/// and the floor can survive ResetGraph. The materials are then applied only if the series
	/// count matches; otherwise selectedOption goes back to 0 and the materials and texts are not
	/// loaded.
	/// </summary>
	public virtual IEnumerator LoadFromFile () {
		editAllMaterials = GUITable.savedFile.isMultipleMaterial;
		if (!editAllMaterials && !selectedMaterial.Equals("Multiple")) {
			Dialogs.CheckMenu(selectedMaterial);
			Dialogs.CheckMenu("Multiple");
			selectedMaterial = "Multiple";
		}
		Camera.main.backgroundColor = new Color(GUITable.savedFile.backGroundColor[0], GUITable.savedFile.backGroundColor[1],
							  			   GUITable.savedFile.backGroundColor[2], GUITable.savedFile.backGroundColor[3]);
		sceneLight.color = new Color(GUITable.savedFile.lightColor[0], GUITable.savedFile.lightColor[1],
							  		 GUITable.savedFile.lightColor[2], GUITable.savedFile.lightColor[3]);
		sceneLight.intensity = GUITable.savedFile.lightIntensity;
		cubemapIndex = GUITable.savedFile.cubemapIndex;
		// hasPlane reflects the floor shown before loading, so ChangePlane removes it before
		// making the saved one. planeIndex is lowered by one because ChangePlane adds one; with
		// two planes a saved 0 becomes 2, steps to 3, past the end, and no floor is shown.
		hasPlane = planeIndex > 0;
		planeIndex = GUITable.savedFile.planeIndex;
		planeIndex = planeIndex > 0 ? planeIndex - 1 : 2;
		ChangePlane();
		ObjMaterial[] tempMatList = GUITable.savedFile.GetMaterialsArray();
		if (tempMatList.Length > 0) {
			GUITable.selectedOption = 0;
			yield return null;
			GUITable.selectedOption = 1;
			yield return new WaitForSeconds(0.5f);
			if (tempMatList.Length != relations.length) GUITable.selectedOption = 0;
			else {
				String[] posArr = null;
				String matMethod;
				int matPos = 0;
				int objPos;
				while (matPos < tempMatList.Length) {
					// Reflection goes to _FrezPow or _Reflection depending on the saved template.
					matMethod = !materialInfoList[tempMatList[matPos].materialIndex].changeReflection2 ? "_Reflection" : "_FrezPow";
					GetRelation(matPos).fieldName = tempMatList[matPos].name;
					GetRelation(matPos).matIndex = tempMatList[matPos].materialIndex;
					// In all-series mode the Materials menu ticks the first series' template.
					if (matPos == 0 && editAllMaterials && !selectedMaterial.Equals(materialNames[tempMatList[matPos].materialIndex])) {
						Dialogs.CheckMenu(selectedMaterial);
						Dialogs.CheckMenu(materialNames[tempMatList[matPos].materialIndex]);
						selectedMaterial = materialNames[tempMatList[matPos].materialIndex];
					}   
					GetRelation(matPos).groupMaterial = new Material(materialList[tempMatList[matPos].materialIndex]);
					GetRelation(matPos).groupMaterial.color = new Color(tempMatList[matPos].color[0], tempMatList[matPos].color[1], tempMatList[matPos].color[2], tempMatList[matPos].color[3]);
					GetRelation(matPos).groupMaterial.SetColor("_SpecColor", new Color(tempMatList[matPos].specColor[0], tempMatList[matPos].specColor[1], tempMatList[matPos].specColor[2], tempMatList[matPos].specColor[3]));
					GetRelation(matPos).groupMaterial.SetFloat("_Shininess", tempMatList[matPos].shininess);
					GetRelation(matPos).groupMaterial2 = new Material(materialList2[tempMatList[matPos].materialIndex]);
					GetRelation(matPos).groupMaterial2.color = new Color(tempMatList[matPos].color[0], tempMatList[matPos].color[1], tempMatList[matPos].color[2], tempMatList[matPos].color[3]);
					GetRelation(matPos).groupMaterial2.SetColor("_SpecColor", new Color(tempMatList[matPos].specColor[0], tempMatList[matPos].specColor[1], tempMatList[matPos].specColor[2], tempMatList[matPos].specColor[3]));
					GetRelation(matPos).groupMaterial2.SetFloat("_Shininess", tempMatList[matPos].shininess);
					if (materialInfoList[tempMatList[matPos].materialIndex].changeTiling) {
						if (GetRelation(matPos).groupMaterial.HasProperty("_MainTex")) {
							GetRelation(matPos).groupMaterial.mainTextureScale = Vector2.one * tempMatList[matPos].tiling;
							GetRelation(matPos).groupMaterial2.mainTextureScale = Vector2.one * tempMatList[matPos].tiling;
						}  
						if (GetRelation(matPos).groupMaterial.HasProperty("_BumpMap")) {
							GetRelation(matPos).groupMaterial.SetTextureScale("_BumpMap", Vector2.one * tempMatList[matPos].tiling);
							GetRelation(matPos).groupMaterial2.SetTextureScale("_BumpMap", Vector2.one * tempMatList[matPos].tiling);
						}
					}
					// Reflection and metallic are only applied to non-plain templates.
					if (tempMatList[matPos].materialIndex > 0) {
						GetRelation(matPos).groupMaterial.SetFloat(matMethod, tempMatList[matPos].reflection);
						GetRelation(matPos).groupMaterial.SetFloat("_Metalics", tempMatList[matPos].metallics);
						GetRelation(matPos).groupMaterial2.SetFloat(matMethod, tempMatList[matPos].reflection);
						GetRelation(matPos).groupMaterial2.SetFloat("_Metalics", tempMatList[matPos].metallics);
					}     
					// Sphere positions are saved as x+y+z; NONE means the series had no legend
					// sphere.
					if (!tempMatList[matPos].spherePos.Contains("NONE")) {
						posArr = tempMatList[matPos].spherePos.Split("+"[0]);
						GetRelation(matPos).sphere = Instantiate(matSphere, Vector3.zero, Quaternion.identity) as GameObject;
						GetRelation(matPos).sphere.transform.parent = camChildTransform;
						GetRelation(matPos).sphere.transform.localPosition = new Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(posArr[0]), UnityScript.Lang.UnityBuiltins.parseFloat(posArr[1]), UnityScript.Lang.UnityBuiltins.parseFloat(posArr[2]));
						GetRelation(matPos).sphere.transform.localRotation = Quaternion.identity;
						GetRelation(matPos).sphere.renderer.material = GetRelation(matPos).groupMaterial;
					}
					objPos = 0;
					while (objPos < GetRelation(matPos).myObjects.length) {
						objMaterials = new Material[(GetRelation(matPos).myObjects[objPos] as Component).renderer.materials.Length];
						objMaterials[0] = GetRelation(matPos).groupMaterial;
						if (objMaterials.Length > 1)
							objMaterials[1] = GetRelation(matPos).groupMaterial2;
						(GetRelation(matPos).myObjects[objPos] as Component).renderer.materials = objMaterials;
						// Pie charts get their saved slice heights, also stored in pieceHeight so
						// later rebuilds keep them.
						if (GUITable.graphType == 1) {
							((GetRelation(matPos).myObjects[0] as Component).GetComponent(typeof(PiePiece)) as PiePiece).StartCoroutine(((GetRelation(matPos).myObjects[0] as Component).GetComponent(typeof(PiePiece)) as PiePiece).ChangeHeight(GUITable.savedFile.heights[matPos]));
							GetRelation(matPos).pieceHeight = GUITable.savedFile.heights[matPos];
						}
						++objPos;
					}
					++matPos;
				}
				FieldController textField = null;
				TextData[] tempTextArr = GUITable.savedFile.GetTextArray();
				matPos = 0;
				for (; matPos < tempTextArr.Length; matPos++) {
					// Texts use the same x+y+z position format.
					posArr = tempTextArr[matPos].spherePos.Split("+"[0]);
					textObj = Instantiate(textPlane, Vector3.zero, Quaternion.identity) as GameObject;
					textObj.transform.parent = camChildTransform;
					textObj.transform.localPosition = new Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(posArr[0]), UnityScript.Lang.UnityBuiltins.parseFloat(posArr[1]), UnityScript.Lang.UnityBuiltins.parseFloat(posArr[2]));
					textObj.transform.localRotation = Quaternion.identity;
					textField = textObj.GetComponent(typeof(FieldController)) as FieldController;
					// One frame lets the field's Start put its defaults before the saved ones.
					yield return null;
					textField.StartCoroutine(textField.SetText(tempTextArr[matPos].text, 0));
					textField.fontColor = new Color(tempTextArr[matPos].color[0], tempTextArr[matPos].color[1], tempTextArr[matPos].color[2], tempTextArr[matPos].color[3]);
					textField.fontIndex = tempTextArr[matPos].fontIndex;
					textField.fontStyle = tempTextArr[matPos].fontStyle;
					textField.fontSize = tempTextArr[matPos].fontSize;
					textField.StartCoroutine(textField.UpdateAll());
				}
				// Steps one back so ChangeCubemaps lands on the saved map and applies it; 0 wraps
				// to the last index first.
				cubemapIndex = cubemapIndex > 0 ? cubemapIndex - 1 : cubemapList.Length - 1;
				ChangeCubemaps();
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then recentres the two per-series windows for the current screen size; the
	/// all-series window keeps its fixed place.
	/// </summary>
	public virtual IEnumerator AdjustToResolution () {
		yield return null;
		editOneMatWindowRect = new Rect(Screen.width*0.5f-110, Screen.height*0.5f-150, 220, 300);
		editOneColorWindowRect = new Rect(Screen.width*0.5f-110, Screen.height*0.5f-75, 220, 150);
	}

	//MENUS------------------------------//
	public virtual void AddMenuItems () {
		// Registers the Scene and Materials menus, each under the next GUITable.menuIndex, and
		// ticks the defaults: floor None, Map 1 and the second template, as Start and the total
		// ResetGraph expect. Maps are listed as Map 1 to Map n for n cubemaps, and each template
		// name becomes an entry under Single.
		GUITable.dialogs.AddMenu("Scene", string.Empty, string.Empty, 0, GUITable.menuIndex);
		GUITable.dialogs.AddMenu("Scene", "Swap Axis", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Scene", "Background Color", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Scene", "Light", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Scene", "Floor", string.Empty, 0, true);
		GUITable.dialogs.AddSubmenu("Scene", "Floor", "None", string.Empty, 0);
		Dialogs.CheckMenu("None");
		GUITable.dialogs.AddSubmenu("Scene", "Floor", "Shadows", string.Empty, 0);
		GUITable.dialogs.AddSubmenu("Scene", "Floor", "Reflections", string.Empty, 0);
		GUITable.dialogs.AddMenu("Scene", "Reflection Map", string.Empty, 0, true);
		k = 1;
		for (; k <= cubemapList.Length; k++)
			GUITable.dialogs.AddSubmenu("Scene", "Reflection Map", "Map "+k, string.Empty, 0);
		Dialogs.CheckMenu("Map 1");
		GUITable.dialogs.AddMenu("Scene", "New Text", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Scene", "Titles", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Scene", "Export Image", string.Empty, 0, false);
		
		++GUITable.menuIndex;
		GUITable.dialogs.AddMenu("Materials", string.Empty, string.Empty, 0, GUITable.menuIndex);
		GUITable.dialogs.AddMenu("Materials", "Multiple", string.Empty, 0, false);
		GUITable.dialogs.AddMenu("Materials", "Single", string.Empty, 0, true);
		k = 0;
		for (; k < materialList.Length; k++)
			GUITable.dialogs.AddSubmenu("Materials", "Single", materialList[k].name, string.Empty, 0);
		Dialogs.CheckMenu(materialList[1].name);
	}

	/// <summary>
	/// Runs the action for a menu entry and returns true when the value is recognised, false
	/// otherwise. Fixed names are tested first, then template names, then Map labels, so a value
	/// matching a fixed name is handled by that case.
	/// </summary>
	public virtual bool CheckMenu (string menuValue) {
		if (menuValue.Equals("Swap Axis")) {
			GUITable.isVertical = !GUITable.isVertical;
			return true;
		}
		if (menuValue.Equals("Background Color")) {
			StartCoroutine(ChangeBackgroundColor());
			return true;
		}
		if (menuValue.Equals("Light")) {
			editLight = true;
			return true;
		}
		// Floor entries set planeIndex one below the target before ChangePlane adds one: Shadows 0
		// to 1, Reflections 1 to 2, None 2 to 3, which with two planes returns to no floor.
		// Choosing the floor already shown does nothing.
		if (menuValue.Equals("None")) {
			if (!selectedFloorStr.Equals(menuValue)) {
				planeIndex = 2;
				ChangePlane();
			}
			return true;
		}
		if (menuValue.Equals("Shadows")) {
			if (!selectedFloorStr.Equals(menuValue)) {
				planeIndex = 0;
				ChangePlane();
			}
			return true;
		}
		if (menuValue.Equals("Reflections")) {
			if (!selectedFloorStr.Equals(menuValue)) {
				planeIndex = 1;
				ChangePlane();
			}
			return true;
		}
		if (menuValue.Equals("New Text")) {
			CreateNewText("Text");
			return true;
		}
		if (menuValue.Equals("Titles")) {
			ManageTitles();
			// The Titles tick is toggled on each use, following the legend's on and off state.
			Dialogs.CheckMenu(menuValue);
			return true;
		}
		if (menuValue.Equals("Export Image")) {
			Camera.main.gameObject.SendMessage("CaptureScreen");
			return true;
		}
		// The Multiple entry switches to single mode, where each series can take its own template.
		if (menuValue.Equals("Multiple")) {
			editAllMaterials = false;
			if (!selectedMaterial.Equals(menuValue)) {
				Dialogs.CheckMenu(selectedMaterial);
				Dialogs.CheckMenu(menuValue);
				selectedMaterial = menuValue;
			}
			return true;
		}
		k = 0;
		while (k < materialNames.Length) {
			// Same steps as a template button in the Materials panel.
			if (menuValue.Equals(materialNames[k])) {
				editAllMaterials = true;
				materialIndex = -1;
				EditMaterial(0);
				materialIndex = k;
				editAllMatWindowRect.y = 225+30*k;
				ChangeMaterial();
				StandarizeMaterials(true);
				showAllMaterialWindow = true;
				if (!selectedMaterial.Equals(menuValue)) {
				    Dialogs.CheckMenu(selectedMaterial);
				    Dialogs.CheckMenu(menuValue);
				    selectedMaterial = menuValue;
				}
				return true;
			}
			++k;
		}
		k = 1;
		while (k <= cubemapList.Length) {
			if (menuValue.Equals("Map " + k)) {
				// Map k sets index k-2 so ChangeCubemaps advances it to k-1; Map 1 goes through -1
				// to 0.
				cubemapIndex = k - 2;
				ChangeCubemaps();
				return true;
			}
			++k;
		}
		return false;
	}
}

/*
 * Shows a fixed block of help text inside a scrollable box centred on the screen. Start builds the
 * text once and measures how tall it renders in the custom style at a width of 550 pixels. OnGUI
 * uses that height for both the scroll content and the text area, so Start must run before the
 * first OnGUI call that depends on textheight.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUIInstructions : MonoBehaviour
{
	/// <summary>
	/// Scroll offset that BeginScrollView returns each frame and that is passed back in on the next
	/// frame, which keeps the scroll position between repaints.
	/// </summary>
	private Vector2 scrollViewVector = Vector2.zero;
	public GUIStyle CustomTextBox;
	private string instructions;
	public GUISkin skinrest;
	/// <summary>
	/// Pixel height of the rendered instructions; it stays zero until Start has measured it.
	/// </summary>
	private int textheight;

	public virtual void Start()
	{
		instructions = "Charts is the ultimate 3D charting tool for your projects. Just import or type your data and create eye catching animated charts that you can export as images or movies." + "\n\n" + "Exported images or movies can be used into documents such as Keynote or PowerPoint presentations and websites. Movies are exported as \"seamlessly loopable\", which means that you can play them indefinitely with no visible jumps." + "\n\n" + "Data\n" +
		"The first step to create a chart is to enter your data, either manually typing or automatically importing. Charts imports data from different popular table formats such as CSV, XLS or XLSX." + "\n\n" + "You can even use the first column or row as titles for each chart element. Charts has a table limit of 100 rows and 13 columns." + "\n\n" + "When you are ready with the data, select the table area you wish to chart by clicking the extreme corner cells and pressing the Shift key at the same time. Then you can go to the Chart tab and select from the available options described below." + "\n\n" + "Camera\n" + "You can control the camera around the chart with your mouse or directional keys. And you can zoom in or out with the scrollwheel or the letters \"A\" and \"Z\" on your keyboard." + "\n\n" + "Charts\n" +
		"Select the chart style from diffetrent options such as Bars, Pie, Line or Area. Chart selection is pretty straight forward, just click and see the new chart. If the chart is not displayed as expected, try pressing the Swap Axis button on the Scene panel." + "\n\n" + "Materials\n" + 
		"By default, Chart objects share the same material (this is called \"Single\"), but you can press the first button called \"Multiple\" to be able to assign different materials. When Single is selected, you can change all objects' material just by pressing any of the seven materials available. When Multiple is selected, you can change an object's material by double-clicking the object and modifying the values." + "\n\n" + "Scene\n" +
		"This panel has many options related to the look of the 3D scene. You can change the background color, the light color and intensity, add shadows or reflections, change the reflection map, add single text fields and titles, and finally export the current scene as an image." + "\n\n" + "Animations\n" +
		"To generate a seamlessly loopable video, the camera must pan, orbit or zoom around the chart in periodic fashion. Charts offers four indepentednt camera animations that you can combine for a total of fourteen different animations. You can modify the speed and direction, test the final animation within the scene, and export the video when ready.";
		GUIContent content = new GUIContent(instructions);
		// The 550 width matches the content and text area width used in OnGUI, so the measured
		// height fits the text exactly; the cast drops any fractional pixel.
		textheight = (int) CustomTextBox.CalcHeight(content, 550);
	}

	public virtual void OnGUI()
	{
		GUI.skin = skinrest;
		// The 600 by 400 viewport is centred by subtracting half its size from the screen centre;
		// on a 1024 by 768 screen it starts at 212, 184. The content is 550 wide, narrower than
		// the view, so the box only scrolls vertically, and only once textheight exceeds 400.
		scrollViewVector = GUI.BeginScrollView(new Rect((Screen.width / 2) - 300, (Screen.height / 2) - 200, 600, 400), scrollViewVector, new Rect(0, 0, 550, textheight));
		GUI.TextArea(new Rect(0, 0, 550, textheight), instructions, CustomTextBox);
		GUI.EndScrollView();
	}
}

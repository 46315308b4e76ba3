/*
 * Draws a four-tab menu bar along the top centre of the screen and loads a scene when a tab is
 * clicked. Each click stores the chosen tab in GUITable.selectedOption, and the active tab is then
 * redrawn in its selected state over its button. On quit, it asks for confirmation when GUITable
 * reports unsaved changes.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUINavegation : MonoBehaviour
{
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;
	private string[] options = new string[] {"Data", "Chart", "Instructions", "About"};
	private string loadedLevelStr;
	[NonSerialized]
	public static float timer;
	[NonSerialized]
	public static bool hasMoved;

	public virtual void OnGUI()
	{
		// The whole menu is skipped while GUITable reports that recording is in progress.
		if (GUITable.isRecording)
			return;
		loadedLevelStr = Application.loadedLevelName;
		//Menú
		GUI.skin = skinleft;
		// Each button is 80 wide, placed at offsets -160, -80, 0 and +80 from the screen centre,
		// so the bar spans 320 pixels centred horizontally.
		if (GUI.Button(new Rect((Screen.width / 2) - 160, 0, 80, 30), options[0]))
		{
			GUITable.selectedOption = 0;
			// Data and Chart share the Editor scene, so switching between them only changes
			// selectedOption and does not reload the scene.
			if (loadedLevelStr != "Editor")
				Application.LoadLevel("Editor");
		}
		GUI.skin = skincenter;
		if (GUI.Button(new Rect((Screen.width / 2) - 80, 0, 80, 30), options[1]))
		{
			GUITable.selectedOption = 1;
			if (loadedLevelStr != "Editor")
				Application.LoadLevel("Editor");
		}
		if (GUI.Button(new Rect(Screen.width / 2, 0, 80, 30), options[2]))
		{
			GUITable.selectedOption = 2;
			hasMoved = true;
			Application.LoadLevel("Instructions");
		}
		GUI.skin = skinright;
		if (GUI.Button(new Rect((Screen.width / 2) + 80, 0, 80, 30), options[3]))
		{
			GUITable.selectedOption = 3;
			hasMoved = true;
			Application.LoadLevel("About");
		}
		//Pintar cuadros e indicacion
		GUI.skin = skinleft;
		// A one-item SelectionGrid with index 0 draws the tab in its selected state on top of the
		// button, which marks it as active.
		if (loadedLevelStr == "Editor" && GUITable.selectedOption == 0)
			GUI.SelectionGrid(new Rect((Screen.width / 2) - 160, 0, 80, 30), 0, new string[] {options[0]}, 1);
		GUI.skin = skincenter;
		if (loadedLevelStr == "Editor" && GUITable.selectedOption == 1)
			GUI.SelectionGrid(new Rect((Screen.width / 2) - 80, 0, 80, 30), 0, new string[] {options[1]}, 1);
		if (loadedLevelStr == "Instructions")
			GUI.SelectionGrid(new Rect(Screen.width / 2, 0, 80, 30), 0, new string[] {options[2]}, 1);
		GUI.skin = skinright;
		if (loadedLevelStr == "About")
			GUI.SelectionGrid(new Rect((Screen.width / 2) + 80, 0, 80, 30), 0, new string[] {options[3]}, 1);
		GUI.skin = skinalone;
		if (loadedLevelStr == options[2] && Screen.fullScreen)
			if (GUI.Button(new Rect(Camera.main.pixelRect.width / 2 - 60, Camera.main.pixelRect.height - 30, 120, 30), "Windowed Mode"))
				Screen.SetResolution(800, 600, false);
	}

	public virtual void OnApplicationQuit()
	{
		// isSaved is read through the UnityScript runtime, not as a typed member.
		if (!RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(typeof(GUITable), "isSaved")))
		{
			int value = GUITable.dialogs.SetWarnMessage("You are exiting the application without saving changes", Dialogs.MessageButtons.YesNo);
			// Only a result of 2 cancels the quit and returns early; any other result falls
			// through and clears the dialogs before exit.
			if (value == 2)
			{
				Application.CancelQuit();
				return;
			}
		}
		GUITable.dialogs.ClearAll();
	}
}

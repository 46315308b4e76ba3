/*
 * Shows an editable text label in the world that the user can drag, double-click to edit and
 * delete, keeping its size and position in proportion to the main camera's orthographic size. Each
 * frame LateUpdate rescales the label and, unless the static CameraControl.isDragInProgress is
 * set, places it from origPos, which the mouse handlers store in zoom-independent units. A
 * mouse-up starts a short wait for a second click, which opens an edit window drawn in OnGUI.
 * Edits go straight to the CCText component; OK copies them into the stored fields and Cancel
 * copies the stored fields back. Font changes look up font and texture in FontDepo by index and
 * style, then add a MeshCollider if none exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class FieldController : MonoBehaviour
{
	public int fontIndex;
	public string myText;
	public Color fontColor;
	public int fontSize;
	/// <summary>
	/// Style code used as the offset within a FontDepo font group: 0 normal, 1 bold, 2 italic, 3
	/// bold and italic.
	/// </summary>
	public int fontStyle;

	public GUISkin defaultSkin;
	public GUIStyle[] horizontalStyles;
	public GUIStyle[] horizontalStyles2;

	private CCText myTextControl;
	private Camera sceneCamera;
	private Transform myTransform;
	private MeshFilter myFilter;
	private Renderer myRenderer;
	private Camera myCamera;
	private FontDepo fontDepo;
	private Quaternion origRotation;
	private Vector3 screenSpace;
	/// <summary>
	/// World-space gap between the object and the point under the cursor at mouse-down, kept so the
	/// field does not jump to the cursor while dragged.
	/// </summary>
	private Vector3 offsetVect;
	private Vector3 tempPos;
	/// <summary>
	/// Local position divided by orthographicSize*0.2 (z left as is); LateUpdate multiplies it
	/// back, so the field keeps its place in the view when the camera zooms.
	/// </summary>
	private Vector3 origPos;
	private Rect editFieldRect;
	private Rect fullEditFieldRect;
	private Texture2D colorImage;
	private Color[] colArr;
	private Color prevFontColor;
	private string[] fontStyles = {"Normal","Bold","Italic"};
	/// <summary>
	/// Text form of fontSize; the size buttons parse it and the Size label shows it.
	/// </summary>
	private string strSize;
	private char[] invalidChars;
	private float offsetTime;
	/// <summary>
	/// Scale factor equal to fontSize/20; the starting 0.6 matches the default size 12.
	/// </summary>
	private float floatFontSize = 0.6f;
	/// <summary>
	/// The prev and was fields hold the values saved at the last OK in the full edit window, for
	/// Cancel to restore.
	/// </summary>
	private int prevFontIndex;
	private int prevFontSize;
	private int prevFontStyle;
	private int i;

	private bool isToDrag;
	private bool isToEdit;
	/// <summary>
	/// Cleared for two seconds after each color dialog, so further clicks on the swatch do nothing
	/// in that time.
	/// </summary>
	private bool canChange;
	private bool isBold;
	private bool wasBold;
	private bool isItalic;
	private bool wasItalic;


	public virtual void  Start ()
	{
		myTransform = transform;
		myRenderer = renderer;
		myCamera = Camera.main;
		myTextControl = GetComponent(typeof(CCText)) as CCText;
		myFilter = GetComponent(typeof(MeshFilter)) as MeshFilter;
		fontDepo = GameObject.Find("FontDepo").GetComponent(typeof(FontDepo)) as FontDepo;
		editFieldRect = new Rect(Screen.width*0.5f-160, Screen.height*0.5f-60, 320, 165);
		fullEditFieldRect = new Rect(Screen.width*0.5f-160, Screen.height*0.5f-120, 320, 255);

		Color cameraBgCol = Camera.main.backgroundColor;
		// A light background (each channel above 0.6, e.g. grey 0.7) gets black text; anything
		// else, e.g. grey 0.5, gets white.
		if (cameraBgCol.r>0.6f && cameraBgCol.g>0.6f && cameraBgCol.b>0.6f) fontColor = Color.black;
		else fontColor = Color.white;

		fontIndex = 0;
		prevFontIndex = 0;
		fontStyle = 0;
		prevFontStyle = 0;
		fontSize = 12;
		prevFontSize = 12;
		strSize = fontSize.ToString();
		string keyString = "qwertyuiopasdfghjkl±zxcvbnmQWERTYUIOPASDFGHJKLØZXCVBNM;,:.-_+-*/{}[]\\!\"@£#$%&/()=?¿'";
		invalidChars = keyString.ToCharArray();

		// Pixel buffer for a 205x25 swatch, the same size as the Color button, filled with the
		// current text color.
		colArr = new Color[205*25];
		colorImage = new Texture2D(205,25, TextureFormat.ARGB32, false);
		for (i=0; i<colArr.Length; i++) colArr[i] = fontColor;
		colorImage.SetPixels(colArr);
		colorImage.Apply();
		canChange = true;

		sceneCamera = Camera.main;
		// Taken before any scaling; the first LateUpdate multiplies it by orthographicSize*0.2.
		origPos = myTransform.localPosition;
		myTextControl.Color = fontColor;
	}

	public virtual void LateUpdate() {
		// Size tracks zoom: with floatFontSize 0.6 and orthographicSize 10, the scale is
		// 0.6*10*0.2 = 1.2 on every axis.
		myTransform.localScale = Vector3.one*floatFontSize*sceneCamera.orthographicSize*0.2f;
		// Skipped during a drag so the mouse handlers, not this method, place the field.
		if (!CameraControl.isDragInProgress) {
			myTransform.localPosition = origPos*myCamera.orthographicSize*0.2f;
			Vector3 pos = myTransform.localPosition;
			// Z is not scaled, so depth stays at the stored value.
			pos.z = origPos.z;
			myTransform.localPosition = pos;
		}
	}

	public virtual void OnGUI() {
		if (isToEdit) {
			GUI.skin = defaultSkin;
			// The full window, with font, size and style controls, is used only when
			// GUITable.changeAllFonts is set. Each rect is passed to CameraControl.CompareRect
			// with y flipped to bottom-left screen coordinates (Screen.height - y - height).
			if (!GUITable.changeAllFonts) {
				//if edit window w/o size restriction
				CameraControl.CompareRect(new Rect(editFieldRect.x, Screen.height-editFieldRect.y-editFieldRect.height, editFieldRect.width, editFieldRect.height));
				// GUI.Window returns the moved rect, which is stored back so a dragged window
				// stays where it was dropped.
				editFieldRect = GUI.Window (2, editFieldRect, EditFieldFunction, "Edit Field");
			} else {
				//if edit window w/ size restriction
				CameraControl.CompareRect(new Rect(fullEditFieldRect.x, Screen.height-fullEditFieldRect.y-fullEditFieldRect.height, fullEditFieldRect.width, fullEditFieldRect.height));
				fullEditFieldRect = GUI.Window (2, fullEditFieldRect, FullEditFieldFunction, "Edit Field");
			}
		}
	}

	//edit window function w/o size restriction
	public virtual void EditFieldFunction(int windowID) {
		// Edits go straight into CCText, capped at 100 characters; myText keeps the committed text
		// until OK.
		myTextControl.Text = GUI.TextArea(new Rect(5, 30,305,40), myTextControl.Text, 100);
		
		GUI.Label(new Rect(5, 75, 80, 25), "Color:");
		// The button face is the solid swatch, so it shows the current text color.
		if (GUI.Button(new Rect(100, 75, 205, 25), colorImage)) StartCoroutine(ChangeFontColor());

		// apply changes
		if (GUI.Button(new Rect(30, 125, 80, 30), "OK", horizontalStyles[0])) {
			// OK makes the live text and color the values Cancel will restore next time.
			myText = myTextControl.Text;
			fontColor = myTextControl.Color;
			isToEdit = false;
		}

		// cancel changes
		if (GUI.Button(new Rect(120, 125, 80, 30), "Cancel", horizontalStyles[1])) {
			myTextControl.Text = myText;
			myTextControl.Color = fontColor;
			isToEdit = false;
		}

		// delete this field
		if (GUI.Button(new Rect(210, 125, 80, 30), "Delete", horizontalStyles[2])) {
			Destroy(gameObject);
		}
		// Called last so the buttons above take their clicks before a press is treated as a window
		// drag.
		GUI.DragWindow();
	}

	//edit window function w/ size restriction
	public virtual void FullEditFieldFunction(int windowID) {
		myTextControl.Text = GUI.TextArea(new Rect(10, 30, 300, 40), myTextControl.Text, 100);

		// select font: previous
		GUI.Label(new Rect(5, 75,80,20), "Font:");
		if (GUI.Button(new Rect(100,75,20,20), "<")) {
			fontIndex--;
			// Font selection wraps: before the first name it goes to the last, and past the last
			// it returns to 0.
			if (fontIndex<0) fontIndex = fontDepo.mFontNames.Length-1;
			StartCoroutine(UpdateFont());
		}

		GUI.Label(new Rect(130, 75, 145, 20), fontDepo.mFontNames[fontIndex]);

		// next font
		if (GUI.Button(new Rect(280, 75, 20, 20), ">")) {
			fontIndex++;
			if (fontIndex>=fontDepo.mFontNames.Length) fontIndex = 0;
			StartCoroutine(UpdateFont());
		}

		// select font size
		GUI.Label(new Rect(5, 105, 80, 20), "Size:");

		// previous size
		if (GUI.Button(new Rect(100,105,20,20), "<")) {
			// Size steps by one within 10 to 30; e.g. at 10 the < button leaves it at 10.
			fontSize = int.Parse(strSize);
			fontSize--;
			if (fontSize<10) fontSize = 10;
			strSize = fontSize.ToString();
		}
		
		GUI.Label(new Rect(130, 105, 145, 25), strSize);

		// next size
		if (GUI.Button(new Rect(280, 105, 20, 20), ">")) {
			fontSize = int.Parse(strSize);
			fontSize++;
			if (fontSize>30) fontSize = 30;
			strSize = fontSize.ToString();
		}

		// Recomputed on every GUI pass, so a size change rescales at once; e.g. size 15 gives
		// 0.75. Size changes only the scale, not the font.
		floatFontSize = float.Parse(strSize)/20f;
		myTransform.localScale = Vector3.one*floatFontSize*sceneCamera.orthographicSize*0.2f; 

		// select style
		GUI.Label(new Rect(5, 135, 80, 25), "Style:");
		// While bold is on, the button takes its look from horizontalStyles2.
		if (GUI.Button(new Rect(100, 135, 65, 25), fontStyles[1], isBold ? horizontalStyles2[0] : horizontalStyles[0])) {
			isBold = !isBold;
			// Bold adds 1 and italic adds 2, so both on gives style 3, the last entry of the
			// font's group in FontDepo.
			fontStyle = (isItalic ? 2 : 0)+(isBold ? 1 : 0);
			StartCoroutine(UpdateFont());
		}

		if (GUI.Button(new Rect(165, 135, 65, 25), fontStyles[2], isItalic ? horizontalStyles2[2] : horizontalStyles[2])) {
			isItalic = !isItalic;
			fontStyle = (isItalic ? 2 : 0)+(isBold ? 1 : 0);
			StartCoroutine(UpdateFont());
		}

		// select font color
		GUI.Label(new Rect(5, 165, 80, 25), "Color:");
		if (GUI.Button(new Rect(100, 165, 205, 25), colorImage)) StartCoroutine(ChangeFontColor());

		// apply changes
		if (GUI.Button(new Rect(40, 205, 80, 30), "OK", horizontalStyles[0])) {
			myText = myTextControl.Text;
			fontColor = myTextControl.Color;
			// Snapshot for Cancel; the simple window's OK does not set these.
			prevFontIndex = fontIndex;
			prevFontSize = fontSize;
			prevFontStyle = fontStyle;
			wasBold = isBold;
			wasItalic = isItalic;
			isToEdit = false;
		}

		// cancel changes
		if (GUI.Button(new Rect(120, 205, 80, 30), "Cancel", horizontalStyles[1])) {
			myTextControl.Text = myText;
			myTextControl.Color = fontColor;
			// Cancel restores the font, size and style (with the Bold and Italic buttons) saved at
			// the last OK, then rebuilds the mesh with them.
			fontIndex = prevFontIndex;
			fontSize = prevFontSize;
			strSize = fontSize.ToString();
			floatFontSize = float.Parse(strSize)/20f;
			myTransform.localScale = Vector3.one*floatFontSize*sceneCamera.orthographicSize*0.2f; 
			fontStyle = prevFontStyle;
			isBold = wasBold;
			isItalic = wasItalic;
			isToEdit = false;
			StartCoroutine(UpdateFont());
		}

		// delete this field
		if (GUI.Button(new Rect(200, 205, 80, 30), "Delete", horizontalStyles[2])) {
			Destroy(gameObject);
		}
		GUI.DragWindow();
	}

	public virtual void OnMouseDown() {
		isToDrag = true;
		CameraControl.isDragInProgress = true;
		origRotation = myTransform.localRotation;
		// Keeps the field's screen depth so the cursor can be turned back into a world point in
		// the field's plane.
		screenSpace = myCamera.WorldToScreenPoint(myTransform.position);
		offsetVect = myTransform.position-myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
	}

	public virtual void OnMouseDrag() {
        if (isToDrag) {
			screenSpace = myCamera.WorldToScreenPoint(myTransform.position);
			myTransform.position = offsetVect + myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
			// During the drag origPos holds the raw local position; OnMouseUp converts it back to
			// unscaled units.
			origPos = myTransform.localPosition;
		}
	}

	public virtual void OnMouseUp() {
		isToDrag = false;
		// After a plain click, localPosition already equals origPos times the zoom factor, the
		// distance is 0 and origPos is kept. Above 0.1 it is divided back: with orthographicSize
		// 10 (factor 2), a drop at local x 4 stores x 2, which LateUpdate turns back into 4.
		if (Vector3.Distance(myTransform.localPosition, origPos*myCamera.orthographicSize*0.2f)>0.1f) {
			origPos = myTransform.localPosition / (myCamera.orthographicSize*0.2f);
			origPos.z = myTransform.localPosition.z;
		}
		CameraControl.isDragInProgress = false;
		// Each release starts a check for a second click.
		StartCoroutine(CheckDoubleClick());
	}

	// check for doubleclick to open edit function
	public virtual IEnumerator CheckDoubleClick() {
		// Waits 0.3 s, checking once per frame for a left-button press; a press opens the edit
		// window, otherwise the coroutine just ends.
		offsetTime = Time.time+0.3f;
		while (Time.time<offsetTime) {
			if (Input.GetMouseButtonDown(0)) {
				isToEdit = true;
				break;
			}
			yield return null;
		}
	}

	// set text and setup new font
	public virtual IEnumerator SetText(string newText, int newFontIndex) {
		fontIndex = newFontIndex;
		myText = newText;
		// Text and font index are stored now and applied 0.25 s later through UpdateField.
		yield return new WaitForSeconds(0.25f);
		StartCoroutine(UpdateField());
	}

	// change font by index
	public virtual void ChangeFont(int newFontIndex) {
		fontIndex = newFontIndex;
		StartCoroutine(UpdateField());
	}

	// update field with a new font
	public virtual IEnumerator UpdateFont() {
		// Unlike UpdateField, this leaves the CCText text alone, so uncommitted edits survive a
		// font or style change.
		myTextControl.Font = fontDepo.GetFont(fontIndex, fontStyle);
		myRenderer.material.mainTexture = fontDepo.GetFontTexture(fontIndex, fontStyle);
		yield return new WaitForSeconds(0.1f);
		// After 0.1 s a MeshCollider is added only if the object has none, so repeated updates do
		// not stack colliders.
		if (gameObject.GetComponent(typeof(MeshCollider))==null) gameObject.AddComponent(typeof(MeshCollider));
	}

	// update field with a new font and a new text
	public virtual IEnumerator UpdateField() {
		myTextControl.Font = fontDepo.GetFont(fontIndex, fontStyle);
		myTextControl.Text = myText;
		myRenderer.material.mainTexture = fontDepo.GetFontTexture(fontIndex, fontStyle);
		yield return new WaitForSeconds(0.1f);
		if (gameObject.GetComponent(typeof(MeshCollider))==null) gameObject.AddComponent(typeof(MeshCollider));
	}

	
	// update field from its stored color, font and size
	public virtual IEnumerator UpdateAll() {
		// After a 0.28 s wait, pushes the stored color, text, font, style and size onto the
		// display and repaints the swatch.
		yield return new WaitForSeconds(0.28f);
		myTextControl.Color = fontColor;
		for (i=0; i<colArr.Length; i++) colArr[i] = myTextControl.Color;
		
		colorImage.SetPixels(colArr);
		colorImage.Apply();
		StartCoroutine(UpdateField());
		
		strSize = fontSize.ToString();
		// Same size rule as the edit window: fontSize/20, so size 20 gives a factor of 1 before
		// the zoom term.
		floatFontSize = float.Parse(strSize)/20f;
		myTransform.localScale = Vector3.one*floatFontSize*sceneCamera.orthographicSize*0.2f; 
	}

	// color changer function
	public virtual IEnumerator ChangeFontColor() {
		if (canChange) {
			canChange = false;
			// The dialog gets the current color, and its return value becomes the text color; the
			// swatch is repainted to match.
			myTextControl.Color = GUITable.dialogs.OpenColorDialog(myTextControl.Color);
			for (i=0; i<colArr.Length; i++) colArr[i] = myTextControl.Color;
			
			colorImage.SetPixels(colArr);
			colorImage.Apply();
			yield return new WaitForSeconds(2);
			canChange = true;
		}
	}
}

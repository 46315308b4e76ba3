/*
 * Forwards capture commands and per-frame ticks from this component to the CaptureConnection
 * singleton, and reports screen size changes to the native library through Update.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class UnityCapture : MonoBehaviour
{
	public KeyCode OpenUnityCaptureCtrlPlusKey = KeyCode.C;
	public KeyCode StartStopCaptureCtrlPlusKey = KeyCode.S;

	int lastScreenWidth;
	int lastScreenHeight;

	public void Awake()
	{
		StartCoroutine(ResetCoroutine());
	}

	public IEnumerator ResetCoroutine()
	{
		// Waits one frame before resetting the connection.
		yield return null;
		CaptureConnection.Instance.ResetAfterLevelLoad();
	}

	public void Update()
	{
		// Fields start at 0, so the first Update sees a mismatch and sets -1, and the second
		// Update reports the size; any later size change is likewise reported one frame after it
		// is seen.
		if (lastScreenWidth == -1) {
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
			CaptureConnection.ResolutionDidChange(Screen.width, Screen.height);
		} else if (lastScreenWidth != Screen.width || lastScreenHeight != Screen.height) {
			lastScreenWidth = -1;
			lastScreenHeight = -1;
		}
	}

	public void StartStopVideo()
	{
		CaptureConnection.Instance.ToggleCapture();
	}

	public void CaptureFrame()
	{
		CaptureConnection.Instance.FrameTick();
	}

	public void OnDestroy()
	{
		// Frees the callbacks and clears the singleton, so a later Instance access builds a new
		// connection.
		CaptureConnection.Instance.OnApplicationQuit();
	}

	public void UpdateFileNameFromUnity(string newFileName)
	{
		CaptureConnection.Instance.UpdateFileName(newFileName);
	}
}

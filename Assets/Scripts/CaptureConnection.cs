using System;
using System.Runtime.InteropServices;
using UnityEngine;

// CaptureConnection is class containing all the direct linking to UnityCapture
[Serializable]
public partial class CaptureConnection
{
	[NonSerialized]
	protected static CaptureConnection _self;

	// Exposed to Unity
	public bool isCapturing;

	// Frame rate reported by UnityCapture when capture starts
	public int frameRate;

	// Application.targetFrameRate at the time capture started
	public int oldTargetFrameRate;

	int oldScreenWidth;
	int oldScreenHeight;

	GCHandle startCallbackHandle;
	GCHandle endCallbackHandle;
	GCHandle resolutionCallbackHandle;

	[DllImport("UnityCapture")]
	static extern void RegisterCaptureStartCallback(IntPtr callback);

	[DllImport("UnityCapture")]
	static extern void RegisterCaptureEndCallback(IntPtr callback);

	[DllImport("UnityCapture")]
	static extern void RegisterChangeResolutionCallback(IntPtr callback);

	// UnityCapture exposed procedures
	[DllImport("UnityCapture")]
	static extern void StartUnityCapture(bool openWindow);

	[DllImport("UnityCapture")]
	public static extern void ResolutionDidChange(int width, int height);

	[DllImport("UnityCapture")]
	static extern void CaptureFrame(float time);


	[DllImport("UnityCapture")]
	static extern void StartStopCapture();

	[DllImport("UnityCapture")]
	static extern void UpdateFileNameFromUnity(string newFileName);

	[DllImport("UnityCapture")]
	public static extern void CleanUp();


	// Constructor for class, needs to find parameters and setup callbacks
	public CaptureConnection()
	{
		// Only one instance may register callbacks with the plugin; a second construction throws.
		if (_self != null) throw new Exception("Duplicate instances of CaptureConnection.");
		// Set up callbacks
		{
			CaptureHasStartedCallback callback = CaptureHasStarted;
			// The handle keeps the delegate alive so the native side never calls a collected
			// function pointer; freed in OnApplicationQuit.
			startCallbackHandle = GCHandle.Alloc(callback);
			IntPtr intptrCallback = Marshal.GetFunctionPointerForDelegate(callback);
			RegisterCaptureStartCallback(intptrCallback);
		}
		{
			CaptureHasEndedCallback callback = CaptureHasEnded;
			endCallbackHandle = GCHandle.Alloc(callback);
			IntPtr intptrCallback = Marshal.GetFunctionPointerForDelegate(callback);
			RegisterCaptureEndCallback(intptrCallback);
		}
		{
			ChangeResolutionCallback callback = ChangeResolution;
			resolutionCallbackHandle = GCHandle.Alloc(callback);
			IntPtr intptrCallback = Marshal.GetFunctionPointerForDelegate(callback);
			RegisterChangeResolutionCallback(intptrCallback);
		}
	}


	// Accessor to the single instance, created on first use
	public static CaptureConnection Instance
	{
		get {
			// Created on first access; not guarded against concurrent first calls.
			if (null == _self) _self = new CaptureConnection();
			return _self;
		}
	}


	// OpenCaptureWindow tells UnityCapture procedure to open window
	public void OpenCaptureWindow()
	{
		StartUnityCapture(true);
	}

	public void UpdateFileName(string newFileName)
	{
		// Starts the plugin without opening its window, since the file name and toggle calls need
		// it running.
		StartUnityCapture(false);
		UpdateFileNameFromUnity(newFileName);
	}

	// ToggleCapture starts or stops capture.
	// StartUnityCapture starts library if not started.
	public void ToggleCapture()
	{
		StartUnityCapture(false);
		StartStopCapture();
	}

	// CaptureHasStarted is hooked up as callback from UnityCapture when capture has been started.
	public void CaptureHasStarted(int fps)
	{
		frameRate = fps;
		isCapturing = true;
		oldTargetFrameRate = Application.targetFrameRate;
	}

	public void ResetAfterLevelLoad()
	{
		if (isCapturing) Debug.Log("");
	}

	// CaptureHasEnded is hooked up as callback from UnityCapture when capture has been ended.
	public void CaptureHasEnded()
	{
		isCapturing = false;
		// Zero means no resolution switch is pending, so the screen is left alone and the stored
		// size is cleared after restoring.
		if (oldScreenWidth != 0 && oldScreenHeight != 0) {
			// Switch back resolution
			Screen.SetResolution(oldScreenWidth, oldScreenHeight, Screen.fullScreen);
			oldScreenWidth = oldScreenHeight = 0;
		}
	}


	// ChangeResolution is hooked up as callback from UnityCapture when the capture requires a custom resolution.
	public void ChangeResolution(int width, int height)
	{
		// Saves the current size so CaptureHasEnded can restore it; a second call before the end
		// keeps the size saved by the first.
		if (oldScreenWidth == 0) {
			oldScreenWidth = Screen.width;
			oldScreenHeight = Screen.height;
		}
		Screen.SetResolution(width, height, Screen.fullScreen);
	}


	// FrameTick sends one frame to UnityCapture while capturing
	public void FrameTick()
	{
		// Time.time is passed so the plugin receives each frame's game time.
		if (isCapturing) CaptureFrame(Time.time);
	}


	public void OnApplicationQuit()
	{
		// Free up callbacks
		startCallbackHandle.Free();
		endCallbackHandle.Free();
		resolutionCallbackHandle.Free();
		CleanUp();
		_self = null;
	}

}

// The callback types half of CaptureConnection.
using System.Runtime.InteropServices;

public partial class CaptureConnection
{
	/// <summary>
	/// Marked cdecl so native code can call these delegates through marshalled function pointers;
	/// the frame rate arrives as a plain int.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	delegate void CaptureHasStartedCallback(int fps);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	delegate void CaptureHasEndedCallback();

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	delegate void ChangeResolutionCallback(int width, int height);
}

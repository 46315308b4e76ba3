// Stand-in for the Windows video recording plug-in: writes a plain record (frame rate, then one line per frame) instead of a video.
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Capturer
{
	static StreamWriter writer;
	static int frames;

	public static void PrepareCapturer(string path, ulong n)
	{
		StopCapturer();
		writer = new StreamWriter(path);
		frames = 0;
		writer.WriteLine("fps " + Time.captureFramerate);
	}

	public static void AddFrame()
	{
		if (writer != null)
			writer.WriteLine("frame " + ++frames + " time " + Time.time.ToString(CultureInfo.InvariantCulture));
	}

	public static void StopCapturer()
	{
		if (writer != null)
			writer.Close();
		writer = null;
	}

	public static void OptmizeVideo(string oldPath, string newPath)
	{
		// The record is already at newPath (the path PrepareCapturer was given): nothing to re-encode.
	}
}

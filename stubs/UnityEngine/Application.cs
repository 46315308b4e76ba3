// Stand-in for Unity's Application, Screen, Time, SystemInfo (the OPERATING_SYSTEM setting, else the real OS), PlayerPrefs and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		LinuxPlayer = 13
	}

	public sealed class Application
	{
		internal static string pendingLevel;
		internal static bool quitRequested, quitCancelled;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');
		public static bool isEditor => false;
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name)
		{
			if (EngineHost.levels.ContainsKey(name))
			{
				pendingLevel = name;
			}
			else
			{
				Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		/// <summary>
		/// Unity closes the player here; this stub only sets a flag, which RunFrame acts on at
		/// frame end by sending OnApplicationQuit and setting EngineHost.HasQuit unless the quit is
		/// cancelled.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
		}

		public static void CancelQuit()
		{
			quitCancelled = true;
		}

		/// <summary>
		/// Unity opens the URL in a browser; this stub only writes it to EngineHost.Out.
		/// </summary>
		public static void OpenURL(string url)
		{
			EngineHost.Out.WriteLine("OpenURL: " + url);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			EngineHost.Out.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }

		public static Resolution[] resolutions
		{
			get
			{
				int[] s = { 640, 480, 800, 600, 1024, 768, 1280, 800, 1280, 1024, 1440, 900, 1680, 1050, 1920, 1080 };
				Resolution[] r = new Resolution[s.Length / 2];
				for (int i = 0; i < r.Length; i++)
				{
					r[i] = new Resolution { width = s[2 * i], height = s[2 * i + 1] };
				}
				return r;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static int captureFramerate { get; set; }
	}

	public sealed class SystemInfo
	{
		public static string operatingSystem => Environment.GetEnvironmentVariable("OPERATING_SYSTEM") is string s && s != ""
			? s : Environment.OSVersion.VersionString;
	}

	/// <summary>
	/// Unlike Unity, which keeps prefs in the registry or a platform file, this stub rereads a text
	/// file of URI-escaped key=value lines on every call, and SetString rewrites it at once.
	/// </summary>
	public sealed class PlayerPrefs
	{
		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p != ""
			? p : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-player", "prefs.txt");

		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (File.Exists(FilePath))
			{
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int i = line.IndexOf('=');
					if (i > 0)
					{
						d[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				}
			}
			return d;
		}

		public static string GetString(string key, string defaultValue) => Load().TryGetValue(key, out string v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> d = Load();
			d[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in d)
			{
				lines.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? ""));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public sealed class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Out.WriteLine(message ?? "Null");
		}
	}
}

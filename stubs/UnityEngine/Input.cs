// Stand-in for Unity's Input and KeyCode: the state of keys, buttons and mouse for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand
	}

	public sealed class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		internal static Vector2 delta;
		internal static float scroll;
		public static Vector2 HostGuiMouse { get; internal set; }
		public static Vector3 mousePosition => new Vector3(HostGuiMouse.x, Screen.height - HostGuiMouse.y, 0);

		static readonly Dictionary<KeyCode, string> names = new Dictionary<KeyCode, string>
		{
			{ KeyCode.UpArrow, "up" }, { KeyCode.DownArrow, "down" }, { KeyCode.LeftArrow, "left" }, { KeyCode.RightArrow, "right" },
			{ KeyCode.Return, "return" }, { KeyCode.Backspace, "backspace" }, { KeyCode.Delete, "delete" }, { KeyCode.Escape, "escape" },
			{ KeyCode.Space, "space" }, { KeyCode.Tab, "tab" }, { KeyCode.Insert, "insert" }, { KeyCode.Home, "home" }, { KeyCode.End, "end" },
			{ KeyCode.PageUp, "page up" }, { KeyCode.PageDown, "page down" },
			{ KeyCode.LeftShift, "left shift" }, { KeyCode.RightShift, "right shift" }, { KeyCode.LeftControl, "left ctrl" },
			{ KeyCode.RightControl, "right ctrl" }, { KeyCode.LeftAlt, "left alt" }, { KeyCode.RightAlt, "right alt" },
			{ KeyCode.LeftCommand, "left cmd" }, { KeyCode.RightCommand, "right cmd" }
		};

		internal static string KeyName(KeyCode k)
		{
			if (names.TryGetValue(k, out string n))
			{
				return n;
			}
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k >= KeyCode.A && k <= KeyCode.Z)
			{
				return ((char)k).ToString();
			}
			return k >= KeyCode.F1 && k <= KeyCode.F12 ? "f" + (k - KeyCode.F1 + 1) : k.ToString().ToLowerInvariant();
		}

		static bool Match(HashSet<KeyCode> set, string name)
		{
			foreach (KeyCode k in set)
			{
				if (KeyName(k) == name)
				{
					return true;
				}
			}
			return false;
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// <summary>
		/// An unknown key name gives false here; Unity throws an ArgumentException instead.
		/// </summary>
		public static bool GetKey(string name) => Match(held, name);
		public static bool GetKeyDown(string name) => Match(down, name);
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttonsDown[button];
		public static bool GetMouseButtonUp(int button) => buttonsUp[button];

		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X":
					return delta.x * 0.1f;
				case "Mouse Y":
					return -delta.y * 0.1f;
				case "Mouse ScrollWheel":
					return scroll;
			}
			// An axis name with no axis set up gives 0 here; Unity throws an ArgumentException
			// instead.
			return 0;
		}

		internal static void Clear()
		{
			held.Clear();
			down.Clear();
			buttons = new bool[3];
			buttonsDown = new bool[3];
			buttonsUp = new bool[3];
			delta = Vector2.zero;
			scroll = 0;
			HostGuiMouse = Vector2.zero;
		}
	}
}

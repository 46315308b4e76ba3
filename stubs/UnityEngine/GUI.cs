// Stand-in for UnityEngine.GUI: immediate-mode controls that react to the pass's Event and record what the repaint shows.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class GUIRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Value;
		public bool Enabled;
		public string Style;
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool changed;
		public static bool enabled = true;
		public static GUISkin skin;
		public static List<GUIRecord> Screen { get; private set; } = new List<GUIRecord>();

		static List<GUIRecord> rec = new List<GUIRecord>();
		static Dictionary<int, Rect> wins = new Dictionary<int, Rect>(), passWins = new Dictionary<int, Rect>();
		static Stack<(float, float, Rect)> stack = new Stack<(float, float, Rect)>();
		static float ox, oy;
		static Rect clip, winRect;
		static int win = -1, count;
		static EventType passType;
		static string next, cur, focus, hot;
		static bool claimed, selectAll;

		public static void HostBeginPass(Event e)
		{
			Event.current = e;
			passType = e.type;
			count = 0;
			claimed = false;
			rec = new List<GUIRecord>();
			passWins = new Dictionary<int, Rect>();
			HostBeginScript();
		}

		// as Unity does before each script's OnGUI: enabled, changed, skin and groups start afresh
		public static void HostBeginScript()
		{
			enabled = true;
			changed = false;
			// After this, reading skin gives null, unlike Unity, which returns the built-in skin.
			skin = null;
			stack.Clear();
			ox = oy = 0;
			clip = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
			win = -1;
			next = null;
		}

		public static void HostEndPass()
		{
			if (passType == EventType.Repaint)
			{
				Screen = rec;
				wins = passWins;
			}
			if (passType == EventType.MouseDown && !claimed)
				focus = null;
			if (passType == EventType.MouseUp)
				hot = null;
		}

		public static void HostReset()
		{
			Screen = new List<GUIRecord>();
			wins = new Dictionary<int, Rect>();
			focus = hot = null;
			selectAll = false;
			Event.current = null;
			Event.last = Vector2.zero;
		}

		static Rect Cut(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0, Math.Min(a.x + a.width, b.x + b.width) - x), Math.Max(0, Math.Min(a.y + a.height, b.y + b.height) - y));
		}

		static bool In(Rect r, Vector2 p)
		{
			return p.x >= r.x && p.y >= r.y && p.x < r.x + r.width && p.y < r.y + r.height;
		}

		static void Push(float x, float y, Rect c)
		{
			stack.Push((ox, oy, clip));
			ox = x;
			oy = y;
			clip = Cut(clip, c);
		}

		static void Pop()
		{
			if (stack.Count > 0)
				(ox, oy, clip) = stack.Pop();
		}

		static Rect Abs(Rect r)
		{
			return new Rect(r.x + ox, r.y + oy, r.width, r.height);
		}

		// a control: takes the name from SetNextControlName (or an id by call order) and returns its rect on screen
		static Rect Ctl(Rect r)
		{
			count++;
			cur = next ?? "#" + count;
			next = null;
			return Abs(r);
		}

		static string Key(string kind, Rect a)
		{
			return win + kind + a.x + "," + a.y + "," + a.width + "," + a.height;
		}

		// the mouse is on this control: inside it and the clip, enabled, event unused, and no other window is on top
		static bool Hit(Rect a)
		{
			Event e = Event.current;
			Vector2 m = e.mousePosition;
			if (!enabled || e.type == EventType.Used || !In(a, m) || !In(clip, m))
				return false;
			foreach (KeyValuePair<int, Rect> w in wins)
				if (w.Key != win && In(w.Value, m))
					return false;
			return true;
		}

		static void Record(string kind, Rect a, string text, string value, GUIStyle style = null)
		{
			Rect c = Cut(a, clip);
			if (passType == EventType.Repaint && c.width > 0 && c.height > 0)
				rec.Add(new GUIRecord { Kind = kind, Rect = c, Text = text, Value = value, Enabled = enabled, Style = style?.name });
		}

		// As in Unity, a click counts on MouseUp inside the control that took the MouseDown (same kind and screen rect).
		static bool Click(Rect a, string kind)
		{
			Event e = Event.current;
			string k = Key(kind, a);
			if (e.type == EventType.MouseDown && Hit(a))
			{
				hot = k;
				e.Use();
			}
			else if (e.type == EventType.MouseUp && hot == k)
			{
				hot = null;
				bool hit = Hit(a);
				e.Use();
				if (hit)
					return changed = true;
			}
			return false;
		}

		public static void BeginGroup(Rect position)
		{
			Rect a = Abs(position);
			Push(a.x, a.y, a);
		}

		public static void EndGroup()
		{
			Pop();
		}

		static float Clamp(float v, float max)
		{
			return Math.Max(0, Math.Min(v, max));
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Rect a = Ctl(position);
			Event e = Event.current;
			float x = scrollPosition.x, y = scrollPosition.y;
			if (e.type == EventType.ScrollWheel && Hit(a))
			{
				x += e.delta.x * 20;
				y += e.delta.y * 20;
				e.Use();
			}
			x = Clamp(x, viewRect.width - position.width);
			y = Clamp(y, viewRect.height - position.height);
			Record("ScrollView", a, null, x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture));
			Push(a.x - x + viewRect.x, a.y - y + viewRect.y, a);
			return new Vector2(x, y);
		}

		public static void EndScrollView()
		{
			Pop();
		}

		public static void Box(Rect position, string text)
		{
			Record("Box", Ctl(position), text, null);
		}

		public static void Box(Rect position, Texture image)
		{
			Record("Box", Ctl(position), image == null ? null : image.name, null);
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", Ctl(position), text, null);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", Ctl(position), text, null, style);
		}

		public static void Label(Rect position, Texture image)
		{
			Record("Label", Ctl(position), image == null ? null : image.name, null);
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, text, null);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect a = Ctl(position);
			Record("Button", a, text, null, style);
			return Click(a, "B");
		}

		public static bool Button(Rect position, Texture image)
		{
			return Button(position, image == null ? null : image.name);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			Rect a = Ctl(position);
			if (Click(a, "T"))
				value = !value;
			Record("Toggle", a, text, value ? "on" : "off");
			return value;
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			Rect a = Ctl(position);
			int n = texts.Length, cols = Math.Max(1, xCount), rows = Math.Max(1, (n + cols - 1) / cols);
			float w = a.width / cols, h = a.height / rows;
			for (int i = 0; i < n; i++)
			{
				Rect c = new Rect(a.x + (i % cols) * w, a.y + (i / cols) * h, w, h);
				if (Click(c, "G"))
					selected = i;
			}
			for (int i = 0; i < n; i++)
				Record("SelectionGrid", new Rect(a.x + (i % cols) * w, a.y + (i / cols) * h, w, h), texts[i], i == selected ? "selected" : null);
			return selected;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect a = Ctl(position);
			Event e = Event.current;
			string k = Key("S", a);
			if ((e.type == EventType.MouseDown && Hit(a)) || (e.type == EventType.MouseDrag && hot == k))
			{
				hot = k;
				float t = Math.Max(0, Math.Min(1, (e.mousePosition.x - a.x) / a.width));
				float v = leftValue + (rightValue - leftValue) * t;
				if (v != value)
				{
					value = v;
					changed = true;
				}
				e.Use();
			}
			Record("Slider", a, null, value.ToString(CultureInfo.InvariantCulture));
			return value;
		}

		static string Text(Rect position, string text, int maxLength, bool multi, GUIStyle style = null)
		{
			Rect a = Ctl(position);
			string id = cur, s = text ?? "";
			Event e = Event.current;
			if (e.type == EventType.MouseDown && Hit(a))
			{
				focus = id;
				claimed = true;
				selectAll = false;
				e.Use();
			}
			else if (e.type == EventType.KeyDown && focus == id)
			{
				char c = e.character;
				// focus given by FocusControl selects the whole text, so the first key replaces it
				if (selectAll && (c >= ' ' || e.keyCode == KeyCode.Backspace))
				{
					s = "";
					selectAll = false;
				}
				string t = null;
				if (e.keyCode == KeyCode.Backspace)
					t = s.Length > 0 ? s.Substring(0, s.Length - 1) : s;
				else if (multi && (c == '\n' || c == '\r' || e.keyCode == KeyCode.Return))
					t = s + "\n";
				else if (c >= ' ' && c != '\x7f')
					t = s + c;
				if (t != null)
				{
					if (maxLength < 0 || t.Length <= maxLength || t.Length < s.Length)
					{
						changed |= t != s;
						s = t;
					}
					e.Use();
				}
			}
			Record(multi ? "TextArea" : "TextField", a, s, s, style);
			return s;
		}

		public static string TextField(Rect position, string text)
		{
			return Text(position, text, -1, false);
		}

		public static string TextField(Rect position, string text, GUIStyle style)
		{
			return Text(position, text, -1, false, style);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return Text(position, text, maxLength, false);
		}

		public static string TextArea(Rect position, string text, int maxLength)
		{
			return Text(position, text, maxLength, true);
		}

		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			return Text(position, text, -1, true, style);
		}

		public static void SetNextControlName(string name)
		{
			next = name;
		}

		public static void FocusControl(string name)
		{
			selectAll |= !string.IsNullOrEmpty(name) && name != focus;
			focus = string.IsNullOrEmpty(name) ? null : name;
			claimed = true;
		}

		// runs func at once, as a group at the window's screen rect; DragWindow may move the rect returned
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Ctl(clientRect);
			Rect pr = winRect;
			int pw = win;
			win = id;
			winRect = clientRect;
			if (passType == EventType.Repaint)
			{
				passWins[id] = clientRect;
				rec.Add(new GUIRecord { Kind = "Window", Rect = clientRect, Text = text, Enabled = enabled });
			}
			stack.Push((ox, oy, clip));
			ox = clientRect.x;
			oy = clientRect.y;
			clip = Cut(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), clientRect);
			func(id);
			Pop();
			Rect r = winRect;
			win = pw;
			winRect = pr;
			return r;
		}

		// drags by the title area (top 20 px)
		public static void DragWindow()
		{
			Event e = Event.current;
			string k = "W" + win;
			// Unity's DragWindow with no arguments drags by the whole window, not by a top strip.
			if (e.type == EventType.MouseDown && Hit(new Rect(winRect.x, winRect.y, winRect.width, 20)))
			{
				hot = k;
				e.Use();
			}
			else if (e.type == EventType.MouseDrag && hot == k)
			{
				winRect = new Rect(winRect.x + e.delta.x, winRect.y + e.delta.y, winRect.width, winRect.height);
				e.Use();
			}
		}
	}
}

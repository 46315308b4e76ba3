// Stand-in for UnityEngine.Event, EventType and EventModifiers: the GUI input event of the current pass.
using System;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Used = 12 }

	[Flags]
	public enum EventModifiers { None = 0, Shift = 1, Control = 2, Alt = 4, Command = 8 }

	public sealed class Event
	{
		public static Event current;
		internal static Vector2 last;

		public EventType type;
		public Vector2 mousePosition;
		// MouseDrag: movement since the last mouse event; ScrollWheel: (0, scrollDelta), positive scrolls the view down
		public Vector2 delta;
		public KeyCode keyCode;
		public char character;
		public EventModifiers modifiers;

		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		public void Use()
		{
			type = EventType.Used;
		}

		public override bool Equals(object obj)
		{
			Event e = obj as Event;
			return e != null && e.type == type && e.keyCode == keyCode && e.modifiers == modifiers;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(type, keyCode, modifiers);
		}

		public static Event KeyboardEvent(string key)
		{
			Event e = new Event();
			e.type = EventType.KeyDown;
			// Unity reads the modifier prefixes &, ^, % and # in the key string; this stub ignores
			// them.
			string k = key;
			if (k.Length == 1 && char.IsDigit(k[0]))
				k = "Alpha" + k;
			else if (k == "up" || k == "down" || k == "left" || k == "right")
				k += "Arrow";
			Enum.TryParse(k, true, out e.keyCode);
			return e;
		}

		static Event Make(EventType type, Vector2 pos)
		{
			Event e = new Event();
			e.type = type;
			e.mousePosition = pos;
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				e.modifiers |= EventModifiers.Shift;
			if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
				e.modifiers |= EventModifiers.Control;
			// Alt is never set here, though Unity sets Alt while an Alt key is held.
			if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
				e.modifiers |= EventModifiers.Command;
			return e;
		}

		public static Event HostMouse(EventType type, Vector2 guiPos, int button, float scrollDelta)
		{
			Event e = Make(type, guiPos);
			e.delta = type == EventType.ScrollWheel ? new Vector2(0, scrollDelta) : new Vector2(guiPos.x - last.x, guiPos.y - last.y);
			last = guiPos;
			return e;
		}

		public static Event HostKey(KeyCode key, char character)
		{
			Event e = Make(EventType.KeyDown, Input.HostGuiMouse);
			e.keyCode = key;
			e.character = character;
			return e;
		}

		public static Event HostRepaint()
		{
			return Make(EventType.Repaint, Input.HostGuiMouse);
		}
	}
}

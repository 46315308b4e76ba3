// The player's commands, one a line; each runs the frames it needs. Positions are GUI coordinates (top-left origin).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Commands
{
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;
	readonly TextReader input;
	readonly TextWriter output;

	// Print the answers that dialogs read (useful when the input is a file, not a console).
	public bool EchoAnswers;

	public Commands(TextReader input, TextWriter output)
	{
		this.input = input;
		this.output = output;
		EngineHost.In = new Answers(this);
		EngineHost.Out = output;
	}

	// What dialogs read: the next line of the same input that is not a comment.
	class Answers : TextReader
	{
		readonly Commands c;

		public Answers(Commands c)
		{
			this.c = c;
		}

		public override string ReadLine()
		{
			string line = c.input.ReadLine();
			while (line != null && line.TrimStart().StartsWith("#"))
				line = c.input.ReadLine();
			if (line != null && c.EchoAnswers)
				c.output.WriteLine(line);
			return line;
		}
	}

	// Runs commands until quit (or the program quits by itself); the end of input quits.
	public void RunAll()
	{
		while (!EngineHost.HasQuit)
		{
			string line = input.ReadLine();
			if (line == null)
			{
				Quit();
				return;
			}
			Run(line);
		}
	}

	// Runs one command line; false once the program has quit.
	public bool Run(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#"))
			return !EngineHost.HasQuit;
		output.WriteLine("> " + line);
		List<string> a = Split(line);
		string name = a[0].ToLowerInvariant();
		string rest = line.Substring(a[0].Length).Trim();
		if (rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\""))
			rest = rest.Substring(1, rest.Length - 2);
		try
		{
			switch (name.Substring(name.LastIndexOf('+') + 1))
			{
				case "screen":
					foreach (GUIRecord r in GUI.Screen)
						output.WriteLine((r.Kind + " " + Rect(r.Rect) + " \"" + r.Text + "\"" + (string.IsNullOrEmpty(r.Value) || r.Value == r.Text ? "" : " = " + r.Value) + (string.IsNullOrEmpty(r.Style) ? "" : " style " + r.Style) + (r.Enabled ? "" : " (disabled)")).Replace("\n", "\\n"));
					break;
				case "scene":
					Scene();
					break;
				case "menus":
					output.Write(GUITable.dialogs == null ? "no menus yet\n" : GUITable.dialogs.Describe());
					break;
				case "click":
				case "dblclick":
					Click(Where(a), name.EndsWith("dblclick") ? 2 : 1, Modifiers(name));
					break;
				case "drag":
					Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])));
					break;
				case "scroll":
					EngineHost.MouseMove(F(a[1]), F(a[2]));
					EngineHost.RunFrame();
					EngineHost.Scroll(F(a[3]));
					EngineHost.RunFrame();
					break;
				case "key":
					Key(a[1], 0);
					break;
				case "hold":
					Key(a[1], F(a[2]));
					break;
				case "type":
					Type(rest);
					break;
				case "menu":
					Menu(rest);
					break;
				case "wait":
					Wait(F(a[1]));
					break;
				case "quit":
					Quit();
					return !EngineHost.HasQuit;
				default:
					output.WriteLine("error: unknown command " + a[0]);
					return true;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException)
		{
			output.WriteLine("error: " + (e is ArgumentOutOfRangeException ? "missing arguments" : e.Message));
		}
		if (!EngineHost.HasQuit)
			EngineHost.RunFrame();
		return !EngineHost.HasQuit;
	}

	// Frames for that many seconds of game time, or until the program quit.
	static void Wait(float seconds)
	{
		float end = Time.time + seconds - 1e-4f;
		while (Time.time < end && !EngineHost.HasQuit)
			EngineHost.RunFrame();
	}

	// Application.Quit, then frames until it took effect; OnApplicationQuit may cancel it.
	public void Quit()
	{
		Application.Quit();
		for (int i = 0; i < 5 && !EngineHost.HasQuit; i++)
			EngineHost.RunFrame();
		if (!EngineHost.HasQuit)
			output.WriteLine("quit cancelled");
	}

	static List<string> Split(string line)
	{
		List<string> parts = new List<string>();
		StringBuilder part = new StringBuilder();
		bool quoted = false;
		foreach (char ch in line + " ")
		{
			if (ch == '"')
				quoted = !quoted;
			else if (ch == ' ' && !quoted)
			{
				if (part.Length > 0)
					parts.Add(part.ToString());
				part.Clear();
			}
			else
				part.Append(ch);
		}
		return parts;
	}

	static float F(string s)
	{
		return float.Parse(s, inv);
	}

	static string N(float f)
	{
		return f.ToString("0.##", inv);
	}

	static string Rect(Rect r)
	{
		return "(" + N(r.x) + ", " + N(r.y) + ", " + N(r.width) + ", " + N(r.height) + ")";
	}

	static string V(Vector3 v)
	{
		return "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";
	}

	static string C(Color c)
	{
		return "(" + N(c.r) + " " + N(c.g) + " " + N(c.b) + " " + N(c.a) + ")";
	}

	// click X Y, or click "text": the centre of the first visible control with that text (clickable kinds first).
	static Vector2 Where(List<string> a)
	{
		float x, y;
		if (a.Count == 3 && float.TryParse(a[1], NumberStyles.Float, inv, out x) && float.TryParse(a[2], NumberStyles.Float, inv, out y))
			return new Vector2(x, y);
		if (a.Count < 2)
			throw new ArgumentException("click X Y, or click \"text\"");
		string text = string.Join(" ", a.GetRange(1, a.Count - 1));
		for (int pass = 0; pass < 2; pass++)
			foreach (GUIRecord r in GUI.Screen)
				if (r.Text == text && (pass == 1 || r.Kind != "Label" && r.Kind != "Box"))
					return new Vector2(r.Rect.x + r.Rect.width / 2, r.Rect.y + r.Rect.height / 2);
		throw new ArgumentException("no control \"" + text + "\" on the screen");
	}

	// "shift+ctrl+click" → the modifier keys named before the command.
	static List<KeyCode> Modifiers(string spec)
	{
		List<KeyCode> keys = new List<KeyCode>();
		string[] parts = spec.Split('+');
		for (int i = 0; i < parts.Length - 1; i++)
			keys.Add(Code(parts[i]));
		return keys;
	}

	static KeyCode Code(string name)
	{
		switch (name.ToLowerInvariant())
		{
			case "ctrl": case "control": return KeyCode.LeftControl;
			case "shift": return KeyCode.LeftShift;
			case "cmd": case "command": return KeyCode.LeftCommand;
			case "alt": return KeyCode.LeftAlt;
			case "left": return KeyCode.LeftArrow;
			case "right": return KeyCode.RightArrow;
			case "up": return KeyCode.UpArrow;
			case "down": return KeyCode.DownArrow;
			case "enter": return KeyCode.Return;
			case "esc": return KeyCode.Escape;
		}
		KeyCode k;
		if (name.Length == 1 && char.IsDigit(name[0]))
			name = "Alpha" + name;
		if (!Enum.TryParse(name, true, out k))
			throw new ArgumentException("unknown key " + name);
		return k;
	}

	static void Press(List<KeyCode> keys, bool down)
	{
		foreach (KeyCode k in keys)
		{
			if (down)
				EngineHost.KeyDown(k);
			else
				EngineHost.KeyUp(k);
		}
		if (keys.Count > 0)
			EngineHost.RunFrame();
	}

	// Modifiers go down a frame before the key, and up a frame after it.
	void Key(string spec, float seconds)
	{
		List<KeyCode> mods = Modifiers(spec);
		string[] parts = spec.Split('+');
		KeyCode k = Code(parts[parts.Length - 1]);
		Press(mods, true);
		EngineHost.KeyDown(k);
		uint mask = (mods.Contains(KeyCode.LeftCommand) ? 1048576u : 0) | (mods.Contains(KeyCode.LeftControl) ? 262144u : 0) | (mods.Contains(KeyCode.LeftShift) ? 131072u : 0);
		if (mask != 0 && GUITable.dialogs != null)
			GUITable.dialogs.PickKey(parts[parts.Length - 1].ToLowerInvariant(), mask);
		if (seconds > 0)
			Wait(seconds);
		else
			EngineHost.RunFrame();
		EngineHost.KeyUp(k);
		EngineHost.RunFrame();
		Press(mods, false);
		if (GUITable.dialogs != null && GUITable.dialogs.PickPending)
			TakePick();
	}

	// Move, then each click: down, a frame, up, a frame (two clicks lie one frame apart: a double click).
	static void Click(Vector2 p, int times, List<KeyCode> mods)
	{
		Press(mods, true);
		EngineHost.MouseMove(p.x, p.y);
		EngineHost.RunFrame();
		for (int i = 0; i < times; i++)
		{
			EngineHost.MouseDown(0);
			EngineHost.RunFrame();
			EngineHost.MouseUp(0);
			EngineHost.RunFrame();
		}
		Press(mods, false);
	}

	static void Drag(Vector2 from, Vector2 to)
	{
		EngineHost.MouseMove(from.x, from.y);
		EngineHost.RunFrame();
		EngineHost.MouseDown(0);
		EngineHost.RunFrame();
		for (int i = 1; i <= 10; i++)
		{
			Vector2 p = from + (to - from) * (i / 10f);
			EngineHost.MouseMove(p.x, p.y);
			EngineHost.RunFrame();
		}
		EngineHost.MouseUp(0);
		EngineHost.RunFrame();
	}

	// Each character: its key goes down (as a key event), the character is typed, then the key goes up.
	static void Type(string text)
	{
		foreach (char ch in text)
		{
			KeyCode k = KeyCode.None;
			if (char.IsLetterOrDigit(ch) && ch < 128)
				k = Code(ch.ToString());
			else if (ch == ' ')
				k = KeyCode.Space;
			EngineHost.KeyDown(k);
			EngineHost.TypeChar(ch);
			EngineHost.RunFrame();
			EngineHost.KeyUp(k);
			EngineHost.RunFrame();
		}
	}

	// Picks a menu item, then runs frames until the program took it (at most 3 s) and a few more for what it starts.
	void Menu(string title)
	{
		if (GUITable.dialogs == null)
			throw new ArgumentException("no menus yet");
		GUITable.dialogs.Pick(title);
		TakePick();
	}

	// Frames until the program has taken the menu pick.
	void TakePick()
	{
		float end = Time.time + 3;
		while (GUITable.dialogs.PickPending && Time.time < end && !EngineHost.HasQuit)
			EngineHost.RunFrame();
		if (GUITable.dialogs.PickPending)
			output.WriteLine("error: the menu pick was not taken");
		EngineHost.RunFrames(2);
	}

	void Scene()
	{
		Camera cam = Camera.main;
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			StringBuilder s = new StringBuilder(go.name + " [" + go.tag + "] at " + V(go.transform.position));
			MeshFilter filter = go.GetComponent<MeshFilter>();
			Vector3 centre = go.transform.position;
			if (filter != null && filter.mesh != null)
			{
				centre = go.transform.TransformPoint(filter.mesh.bounds.center);
				s.Append(" size " + V(Vector3.Scale(filter.mesh.bounds.size, go.transform.lossyScale)));
			}
			if (cam != null)
			{
				Vector3 p = cam.WorldToScreenPoint(centre);
				s.Append(" screen (" + N(p.x) + ", " + N(UnityEngine.Screen.height - p.y) + ")");
			}
			CCText text = go.GetComponent<CCText>();
			if (text != null)
				s.Append(" text \"" + text.Text + "\"");
			Renderer r = go.GetComponent<Renderer>();
			if (r != null)
				foreach (Material m in r.sharedMaterials)
					if (m != null)
						s.Append(" " + m.name + C(m.color));
			output.WriteLine(s.ToString());
		}
		if (cam != null)
			output.WriteLine("camera at " + V(cam.transform.position) + " size " + N(cam.orthographicSize) + " background " + C(cam.backgroundColor));
		foreach (GameObject go in EngineHost.SceneObjects)
		{
			Light l = go.GetComponent<Light>();
			if (l != null)
				output.WriteLine("light " + C(l.color) + " intensity " + N(l.intensity));
		}
	}
}

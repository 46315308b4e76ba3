// Stand-in for the native menu-bar and dialog plug-in: a menu tree with check marks, dialogs answered from the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class Dialogs
{
	public enum MessageButtons { YesNo, Ok }

	class Item
	{
		public string Title;
		public bool Checked;
		public bool HasSubmenu;
		public string Key = "";
		public uint Modifiers;
		public List<Item> Items = new List<Item>();
	}

	static List<Item> menus = new List<Item>();
	static Queue<string> picks = new Queue<string>();
	List<string> loadExtensions = new List<string>();
	List<string> saveExtensions = new List<string>();

	public bool isWindows;
	public bool isFinished = true;
	public string fileType = "";

	public Dialogs()
	{
		menus.Clear();
		picks.Clear();
		isWindows = Application.platform == RuntimePlatform.WindowsPlayer;
	}

	static Item Find(List<Item> items, string title)
	{
		return items.Find(i => i.Title == title);
	}

	static IEnumerable<Item> All(List<Item> items)
	{
		foreach (Item item in items)
		{
			foreach (Item child in item.Items)
				yield return child;
			foreach (Item child in All(item.Items))
				yield return child;
		}
	}

	public void AddMenu(string menu, string item, string key, uint modifiers, int menuIndex)
	{
		if (Find(menus, menu) == null)
			menus.Insert(Math.Clamp(menuIndex, 0, menus.Count), new Item { Title = menu });
	}

	public void AddMenu(string menu, string item, string key, uint modifiers, bool hasSubmenu)
	{
		Item parent = Find(menus, menu);
		if (parent != null)
			parent.Items.Add(new Item { Title = item, HasSubmenu = hasSubmenu, Key = key, Modifiers = modifiers });
	}

	public void AddSubmenu(string menu, string parentItem, string item, string key, uint modifiers)
	{
		Item parent = Find(menus, menu);
		if (parent != null)
			parent = Find(parent.Items, parentItem);
		if (parent != null)
			parent.Items.Add(new Item { Title = item });
	}

	public static void CheckMenu(string title)
	{
		foreach (Item item in All(menus))
			if (item.Title == title)
				item.Checked = !item.Checked;
	}

	public string CheckAction()
	{
		return picks.Count > 0 ? picks.Dequeue() : "NULL";
	}

	public void Pick(string title)
	{
		foreach (Item item in All(menus))
		{
			if (!item.HasSubmenu && item.Title == title)
			{
				picks.Enqueue(title);
				return;
			}
		}
		EngineHost.Out.WriteLine("error: no menu item \"" + title + "\"");
	}

	// The Mac menu bar runs the item whose key equivalent is pressed; on Windows the program polls its keys itself.
	public void PickKey(string key, uint modifiers)
	{
		foreach (Item item in All(menus))
		{
			if (!isWindows && !item.HasSubmenu && item.Key == key && item.Modifiers == modifiers)
			{
				picks.Enqueue(item.Title);
				return;
			}
		}
	}

	public bool PickPending
	{
		get { return picks.Count > 0; }
	}

	public string Describe()
	{
		StringBuilder text = new StringBuilder();
		foreach (Item menu in menus)
			Describe(text, menu, 0);
		return text.ToString();
	}

	static void Describe(StringBuilder text, Item item, int depth)
	{
		text.Append(new string(' ', 2 * depth)).Append(item.Checked ? "[x] " : "").Append(item.Title).Append('\n');
		foreach (Item child in item.Items)
			Describe(text, child, depth + 1);
	}

	public void AddLoadExtension(string ext)
	{
		loadExtensions.Add(ext);
	}

	public void AddSaveExtension(string ext)
	{
		saveExtensions.Add(ext);
	}

	public void ClearAll()
	{
		menus.Clear();
		picks.Clear();
	}

	static string Ask(string question)
	{
		EngineHost.Out.WriteLine(question);
		string answer = EngineHost.In.ReadLine();
		return answer == null ? null : answer.Trim();
	}

	static bool Cancelled(string answer)
	{
		return string.IsNullOrEmpty(answer) || answer.Equals("cancel", StringComparison.OrdinalIgnoreCase);
	}

	public string CreateOpenFileDialog()
	{
		return OpenFile(string.Join(", ", loadExtensions));
	}

	public string CreateOpenFileDialog(string ext)
	{
		return OpenFile(ext);
	}

	string OpenFile(string extensions)
	{
		string path = Ask("Open file (" + extensions + "), path or cancel:");
		if (Cancelled(path))
			return "NO FILE";
		fileType = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
		return path;
	}

	public string CreateSaveFileDialog(string ext, string defaultName)
	{
		string path = Ask("Save file (" + ext + ", suggested " + defaultName + "), path or cancel:");
		if (Cancelled(path))
			return "";
		if (!path.EndsWith("." + ext, StringComparison.OrdinalIgnoreCase))
			path += "." + ext;
		return path;
	}

	public Color OpenColorDialog(Color color)
	{
		string answer = Ask(string.Format(CultureInfo.InvariantCulture, "Colour r g b a (0..1), empty keeps {0} {1} {2} {3}:", color.r, color.g, color.b, color.a));
		if (Cancelled(answer))
			return color;
		string[] parts = answer.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
		float[] values = { color.r, color.g, color.b, color.a };
		for (int i = 0; i < parts.Length && i < 4; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
				return color;
		return new Color(values[0], values[1], values[2], values[3]);
	}

	public int SetWarnMessage(string text, MessageButtons buttons)
	{
		if (buttons == MessageButtons.Ok)
		{
			EngineHost.Out.WriteLine(text + " [OK]");
			return 1;
		}
		string answer = Ask(text + " (yes/no):");
		return answer != null && (Cancelled(answer) || answer.Equals("no", StringComparison.OrdinalIgnoreCase) || answer.Equals("n", StringComparison.OrdinalIgnoreCase)) ? 2 : 1;
	}
}

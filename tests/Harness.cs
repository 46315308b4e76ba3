// Test harness: starts the program in-process as the player does and runs player commands over it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The command script: the player's commands and the dialogs' answers come from the same lines.
public class Script : TextReader
{
	public readonly Queue<string> Lines = new Queue<string>();

	public override string ReadLine() => Lines.Count > 0 ? Lines.Dequeue() : null;
}

public class Session : IDisposable
{
	public static readonly string Root = FindRoot(AppContext.BaseDirectory);
	static readonly string cwd = Environment.CurrentDirectory, dataPath = Application.dataPath;

	// Explicit, so the fields above are taken before any session moves the working directory.
	static Session()
	{
	}

	public readonly string Dir = Directory.CreateTempSubdirectory("charts-test").FullName;
	readonly Script script = new Script();
	readonly StringWriter output = new StringWriter();
	readonly Commands commands;

	public Session(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, bool appStore = false, string prefs = null)
	{
		string prefsFile = Path.Combine(Dir, "prefs.txt");
		if (prefs != null)
			File.WriteAllText(prefsFile, prefs);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		Environment.CurrentDirectory = Dir;
		Application.dataPath = Dir + "/Data";
		ResetStatics();
		EngineHost.Reset();
		Application.platform = platform;
		commands = new Commands(script, output);
		commands.EchoAnswers = true;
		Levels.Register(appStore);
		EngineHost.LoadLevelNow("Intro");
	}

	// The session started and waited until the Editor opened.
	public static Session Editor(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Session s = new Session(platform);
		s.Do("wait 4");
		Assert.Equal("Editor", Application.loadedLevelName);
		return s;
	}

	// Runs the commands (and answers) of the text; returns what they printed.
	public string Do(string text)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string line in text.Split('\n'))
			script.Lines.Enqueue(line);
		string command;
		while (!EngineHost.HasQuit && (command = script.ReadLine()) != null)
			commands.Run(command);
		script.Lines.Clear();
		return output.ToString().Substring(start);
	}

	// Repeats a command until the condition holds (for work that waits on real time, like HTTP).
	public void Until(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!done() && DateTime.Now < end)
		{
			Do("wait 0.1");
			Thread.Sleep(5);
		}
		Assert.True(done(), "timed out");
	}

	public string InDir(string name) => Path.Combine(Dir, name);

	// The centre of table cell "B3" in GUI coordinates.
	public static string Cell(string name) => (125 + 150 * (name[0] - 'A')) + " " + (90 + 30 * int.Parse(name.Substring(1)));

	public static string Csv(string name) => Path.Combine(Root, "tests", "data", name);

	public void Import(string csv) => Do("menu Import Data\n" + Csv(csv));

	// Cells written as the table holds them (column-major, 100 rows a column), and a block selection.
	public static void Table(params string[] rows)
	{
		for (int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(',');
			for (int c = 0; c < cells.Length; c++)
			{
				GUITable.cellData[100 * c + r] = cells[c];
				GUITable.cellsAlignLeft[100 * c + r] = !ValueHelper.IsDouble(cells[c]);
			}
		}
	}

	public static void Select(string from, string to, bool titleRow = false, bool titleCol = false)
	{
		GUITable.isCustomSelection = false;
		GUITable.firstCol = from[0] - 'A' + 1;
		GUITable.lastCol = to[0] - 'A' + 1;
		GUITable.firstRow = int.Parse(from.Substring(1));
		GUITable.lastRow = int.Parse(to.Substring(1));
		GUITable.firstRowHasNames = titleRow;
		GUITable.firstColumnHasNames = titleCol;
	}

	// The sales table, A1:C5 with both title toggles, on the Chart tab.
	public void SalesChart()
	{
		Import("sales.csv");
		Select("A1", "C5", true, true);
		Do("click \"Chart\"\nwait 1");
	}

	// Where an object shows on the screen, as "x y" in GUI coordinates.
	public static string At(GameObject go)
	{
		MeshFilter f = go.GetComponent<MeshFilter>();
		Vector3 c = f != null && f.mesh != null ? go.transform.TransformPoint(f.mesh.bounds.center) : go.transform.position;
		Vector3 p = Camera.main.WorldToScreenPoint(c);
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + (Screen.height - p.y).ToString(CultureInfo.InvariantCulture);
	}

	public static GameObject[] Tagged(string tag) => EngineHost.SceneObjects.Where(o => o.tag == tag).ToArray();

	public static bool Shows(string text) => GUI.Screen.Any(r => r.Text != null && r.Text.StartsWith(text));

	public static T Find<T>() where T : Component => EngineHost.SceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		Environment.SetEnvironmentVariable("OPERATING_SYSTEM", null);
		Environment.CurrentDirectory = cwd;
		Application.dataPath = dataPath;
		try
		{
			Directory.Delete(Dir, true);
		}
		catch (IOException)
		{
		}
	}

	static string FindRoot(string dir)
	{
		while (!File.Exists(Path.Combine(dir, "All.slnx")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// The scripts' statics live for a whole run, as in a process: back to the values they start with.
	static readonly List<(FieldInfo, object)> initial = Snapshot();

	static List<(FieldInfo, object)> Snapshot()
	{
		List<(FieldInfo, object)> values = new List<(FieldInfo, object)>();
		foreach (Type t in typeof(GUITable).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition)
				continue;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					values.Add((f, f.GetValue(null)));
		}
		return values;
	}

	// Strings and values are kept; the few collections the statics start with are made anew (empty).
	static void ResetStatics()
	{
		foreach ((FieldInfo f, object v) in initial)
			f.SetValue(null, v == null || v is string || v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType()));
	}
}

// The vendor's download server: files of a folder over HTTP on 127.0.0.1; WWW_HOST points at it.
public class Web : IDisposable
{
	readonly HttpListener listener = new HttpListener();

	public Web(string folder)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string prefix = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(prefix);
		listener.Start();
		Environment.SetEnvironmentVariable("WWW_HOST", prefix);
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext c;
				try
				{
					c = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string file = Path.Combine(folder, c.Request.Url.AbsolutePath.TrimStart('/'));
				byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
				c.Response.StatusCode = File.Exists(file) ? 200 : 404;
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		});
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("WWW_HOST", null);
		listener.Close();
	}
}

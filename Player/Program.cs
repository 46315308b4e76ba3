// The start: options, levels, level 0, then commands from standard input until quit or its end.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		bool appStore = false, fullScreen = false;
		RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		// An unknown argument, or --platform not followed by WindowsPlayer or OSXPlayer, prints
		// the usage and returns 2 before anything starts.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--appstore")
				appStore = true;
			else if (args[i] == "--fullscreen")
				fullScreen = true;
			else if (args[i] == "--platform" && i + 1 < args.Length && (args[i + 1] == "WindowsPlayer" || args[i + 1] == "OSXPlayer"))
				platform = Enum.Parse<RuntimePlatform>(args[++i]);
			else
			{
				Console.Error.WriteLine("usage: Player [--platform WindowsPlayer|OSXPlayer] [--appstore] [--fullscreen] < commands");
				return 2;
			}
		}
		Application.platform = platform;
		Screen.fullScreen = fullScreen;
		Commands commands = new Commands(Console.In, Console.Out);
		// Echo only when stdin is redirected, so the dialog answers read from a command file show
		// up in the output.
		commands.EchoAnswers = Console.IsInputRedirected;
		// Register adds the Intro level loaded next.
		Levels.Register(appStore);
		EngineHost.LoadLevelNow("Intro");
		commands.RunAll();
		// ExitReceiver.ExitMe may have set this before quitting.
		return EngineHost.ExitCode;
	}
}

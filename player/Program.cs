// Stand-in for the Unity player: loads the Login scene, runs frames in real time (about 30 a second) and does the typed commands (README: Run).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;

static class Program
{
	static int Main(string[] argv)
	{
		string server = "http://127.0.0.1:5080";
		for (int i = 0; i + 1 < argv.Length; i += 2)
		{
			string value = argv[i + 1];
			switch (argv[i])
			{
				case "--server": server = value; break;
				case "--profile": Host.ProfileDir = value; break;
				case "--seed": Host.Seed = int.Parse(value); break;
				case "--facebook": Host.Facebook = value; break;
				case "--photo": Host.Photo = Path.GetFullPath(value); break;
				case "--speed": Host.Speed = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
				default: Console.Error.WriteLine("unknown setting " + argv[i]); return 2;
			}
		}
		Directory.CreateDirectory(Host.ProfileDir);
		Host.ServerUrl = server.TrimEnd('/');
		Host.ProjectDir = FindProject(Directory.GetCurrentDirectory()) ?? FindProject(AppContext.BaseDirectory) ?? ".";
		Globals.apiUrlHeader = Regex.Replace(Host.ServerUrl, "^http", "ws");
		_ = typeof(Login).Assembly;

		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		}) { IsBackground = true }.Start();

		Host.LoadFirstScene("Login");
		const double frameSeconds = 1.0 / 30;
		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		double waitUntil = -1;     // game clock (Host.RealNow) until which a "wait" holds the commands
		while (true)
		{
			Host.Frame();
			if (waitUntil >= 0 && Host.RealNow >= waitUntil)
			{
				waitUntil = -1;
				Reply(null);
			}
			nextFrame += frameSeconds;
			// Commands are taken between frames, until the next frame is due.
			while (waitUntil < 0)
			{
				int timeout = (int)Math.Max(0, (nextFrame - clock.Elapsed.TotalSeconds) * 1000);
				if (!commands.TryTake(out string line, timeout))
				{
					if (commands.IsCompleted)
						return Quit(false);
					break;
				}
				string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				if (words[0] == "quit")
					return Quit(true);
				if (words[0] == "wait")
				{
					if (words.Length == 2 && double.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds))
						waitUntil = Host.RealNow + seconds;
					else
						Reply("usage: wait SECONDS");
					continue;
				}
				Do(words, line.Trim());
			}
			if (Host.Paused)
				nextFrame = clock.Elapsed.TotalSeconds;
			double sleep = nextFrame - clock.Elapsed.TotalSeconds;
			if (sleep > 0)
				Thread.Sleep(TimeSpan.FromSeconds(sleep));
			else
				nextFrame = clock.Elapsed.TotalSeconds;
		}
	}

	static void Do(string[] w, string line)
	{
		try
		{
			switch (w[0])
			{
				case "show":
					foreach (string s in Host.Show(w.Length > 1 ? Words(w, 1, w.Length) : null))
						Console.WriteLine(s);
					break;
				case "type" when w.Length >= 2:
					// The path is the longest run of words naming an object (names may hold spaces); the text is the rest.
					int end = Enumerable.Range(2, w.Length - 1).Reverse().FirstOrDefault(k => Host.FindPath(Words(w, 1, k)) != null, 2);
					Host.Type(Words(w, 1, end), end < w.Length ? line.Substring(Regex.Match(line, @"^\s*(?:\S+\s+){" + end + "}").Length).Trim() : "");
					break;
				case "click" when w.Length >= 2:
					Host.Click(Words(w, 1, w.Length));
					break;
				case "call" when w.Length >= 2:
					Host.Call(w[1], w.Skip(2).ToArray());
					break;
				case "drag" when w.Length >= 3:
					Host.Drag(Words(w, 1, w.Length - 1), w[w.Length - 1]);
					break;
				case "pause":
					Host.Paused = true;
					break;
				case "resume":
					Host.Paused = false;
					break;
				case "scene":
					Console.WriteLine(Host.SceneName);
					break;
				default:
					throw new CommandException("unknown command: " + line);
			}
			Reply(null);
		}
		catch (CommandException e)
		{
			Reply(e.Message);
		}
	}

	/// <summary>Words from..to-1 joined by single spaces (object names may hold spaces).</summary>
	static string Words(string[] w, int from, int to) => string.Join(" ", w, from, to - from);

	static void Reply(string error)
	{
		Console.WriteLine(error == null ? "ok" : "error: " + error);
		Console.Out.Flush();
	}

	/// <summary>Ends the program (PlayerPrefs saved, as Unity does on quit); "quit" is answered, the end of stdin is not.</summary>
	static int Quit(bool reply)
	{
		UnityEngine.PlayerPrefs.Save();
		if (reply)
			Reply(null);
		return 0;
	}

	static string FindProject(string dir)
	{
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Scenes")))
				return d.FullName;
		return null;
	}
}

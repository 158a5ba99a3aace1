using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Game.Tests;

/// <summary>Runs the backend stand-in and player processes as a user would, and reads what the players print.</summary>
static class Repo
{
	public static readonly string Root = FindRoot();
	/// <summary>
	/// A base directory of .../bin/Debug/net10.0/ loses its last slash, so net10.0 is the last
	/// segment and its parent's name, Debug, becomes the configuration.
	/// </summary>
	public static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;

	static string FindRoot()
	{
		// Climbs from the test binaries to the first folder that holds Game.sln; nothing else
		// stops the climb.
		var d = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(d.FullName, "Game.sln"))) d = d.Parent;
		return d.FullName;
	}

	/// <summary>
	/// Expects every project to be built in the same configuration as the tests.
	/// </summary>
	public static string Dll(string project, string name) =>
		Path.Combine(Root, project, "bin", Config, "net10.0", name + ".dll");

	public static Process Start(string dll, string args)
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + args)
		{
			WorkingDirectory = Root,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		return Process.Start(psi);
	}

	public static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}
}

/// <summary>The backend stand-in on a free loopback port.</summary>
sealed class Backend : IDisposable
{
	public readonly string Url;
	readonly Process process;

	public Backend(string extra = "")
	{
		// Port 0 lets the system pick a free port; the listener is only used to learn that number.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Url = "http://127.0.0.1:" + port;
		process = Repo.Start(Repo.Dll("stubs/Server", "Server"), "--urls " + Url + " " + extra);
		// Draining the redirected pipes keeps the server from stalling once a pipe buffer fills.
		process.OutputDataReceived += (s, e) => { };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		var until = DateTime.Now.AddSeconds(60);
		while (true)
		{
			if (process.HasExited) throw new InvalidOperationException("the backend stand-in ended: " + process.ExitCode);
			// After 60 s the filter stops matching, so the SocketException reaches the caller.
			try { using var c = new TcpClient("127.0.0.1", port); return; }
			catch (SocketException) when (DateTime.Now < until) { Thread.Sleep(200); }
		}
	}

	public void Dispose()
	{
		try { process.Kill(true); } catch { }
	}
}

/// <summary>One player process, driven by its typed commands.</summary>
sealed class Player : IDisposable
{
	public readonly string Profile;
	readonly Process process;
	readonly BlockingQueue lines = new BlockingQueue();

	public Player(Backend backend, string profile = null, string extra = "")
	{
		// Passing an earlier Player's Profile restarts a client with the state that player saved.
		Profile = profile ?? Repo.TempDir();
		process = Repo.Start(Repo.Dll("player", "player"),
			"--server " + backend.Url + " --profile \"" + Profile + "\" " + extra);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	/// <summary>Types one command and returns what the player printed for it, up to its "ok".</summary>
	public string Do(string command, int timeoutSeconds = 60)
	{
		process.StandardInput.WriteLine(command);
		process.StandardInput.Flush();
		var sb = new StringBuilder();
		var until = DateTime.Now.AddSeconds(timeoutSeconds);
		while (true)
		{
			// One deadline covers the whole answer, not each line; lines printed since the last
			// answer also land here.
			string line = lines.Take(until - DateTime.Now);
			if (line == null) throw new TimeoutException(command + " gave no answer; so far:\n" + sb);
			if (line == "ok") return sb.ToString();
			if (line.StartsWith("error:")) throw new InvalidOperationException(command + " -> " + line + "\n" + sb);
			sb.AppendLine(line);
		}
	}

	public string Show(string path = "") => Do(("show " + path).Trim());
	public string Scene() => Do("scene").Trim();

	/// <summary>Lets frames run until the screen shows the text (or the scene is the name given with "scene:").</summary>
	public string WaitFor(string expected, int seconds = 30, string path = "")
	{
		var until = DateTime.Now.AddSeconds(seconds);
		string seen = "";
		while (DateTime.Now < until)
		{
			// For "scene:Home" the scene name must equal Home; any other text need only appear
			// somewhere in the shown tree.
			seen = expected.StartsWith("scene:") ? Scene() : Show(path);
			if (expected.StartsWith("scene:") ? seen == expected.Substring(6) : seen.Contains(expected)) return seen;
			Do("wait 0.3");
		}
		throw new Xunit.Sdk.XunitException("never showed " + expected + "; last:\n" + seen);
	}

	public void Dispose()
	{
		try { process.StandardInput.WriteLine("quit"); process.StandardInput.Flush(); } catch { }
		if (!process.WaitForExit(3000)) try { process.Kill(true); } catch { }
	}

	sealed class BlockingQueue
	{
		readonly Queue<string> q = new Queue<string>();
		public void Add(string s) { lock (q) { q.Enqueue(s); Monitor.PulseAll(q); } }
		public string Take(TimeSpan wait)
		{
			var until = DateTime.Now + wait;
			lock (q)
			{
				while (q.Count == 0)
				{
					// The remaining time is recomputed on each pass, since Monitor.Wait may wake
					// for an item another caller took; an item already queued is returned even
					// past the deadline.
					var left = until - DateTime.Now;
					if (left <= TimeSpan.Zero) return null;
					Monitor.Wait(q, left);
				}
				return q.Dequeue();
			}
		}
	}
}

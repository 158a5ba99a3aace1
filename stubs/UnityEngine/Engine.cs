// Stand-in for the Unity engine: its static services (Time, Input, Random, Debug, Resources, PlayerPrefs, Application, Screen) and plain assets/components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
	/// <summary>Clocks of the stand-in's frame loop; every one runs Host.Speed times the wall clock.</summary>
	public static class Time
	{
		public static float time => (float)Host.gameTime;
		public static float deltaTime => (float)(Host.unscaledDelta * timeScale);
		public static float unscaledDeltaTime => (float)Host.unscaledDelta;
		public static float realtimeSinceStartup => (float)Host.RealNow;
		public static float timeScale { get; set; } = 1f;
	}

	/// <summary>The pointer, driven by the player's drag command.</summary>
	public static class Input
	{
		/// <summary>
		/// Only the left button (0) can ever read as held here; Unity also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && Host.MouseDown;
		public static Vector3 mousePosition => Host.MousePosition;
	}

	/// <summary>Draws from one generator, seeded by the player's --seed when given.</summary>
	public static class Random
	{
		static System.Random rng;
		static System.Random Rng => rng ??= Host.Seed.HasValue ? new System.Random(Host.Seed.Value) : new System.Random();
		public static int Range(int min, int max) => max <= min ? min : Rng.Next(min, max);
		/// <summary>
		/// The maximum itself is never returned here because NextDouble stays below 1, whereas
		/// Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)Rng.NextDouble() * (max - min);
	}

	/// <summary>Writes to the profile's player.log; errors also go to stderr.</summary>
	public static class Debug
	{
		public static void Log(object message) => Host.Log(null, message);
		public static void LogWarning(object message) => Host.Log("Warning: ", message);
		public static void LogError(object message) => Host.Log("Error: ", message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogException(Exception exception) => Host.Log("Exception: ", exception);
	}

	/// <summary>Reads Assets/Resources: a prefab from &lt;path&gt;.prefab (cached), else a TextAsset from &lt;path&gt;.json or .txt.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path)
		{
			string file = Path.Combine(Host.ProjectDir, "Assets", "Resources", path);
			if (prefabs.TryGetValue(path, out GameObject cached))
				return cached;
			if (File.Exists(file + ".prefab"))
				return prefabs[path] = SceneFile.LoadPrefab(file + ".prefab");
			foreach (string ext in new[] { ".json", ".txt" })
				if (File.Exists(file + ext))
					return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
			return null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
		/// <summary>
		/// Nothing is unloaded here and the returned operation is already done, whereas Unity
		/// really frees unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	/// <summary>Strings kept as JSON (PlayerPrefs.json) in the profile folder; written by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string prefsPath;
		static string FilePath => Path.Combine(Host.ProfileDir, "PlayerPrefs.json");

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null || prefsPath != FilePath)
				{
					prefsPath = FilePath;
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static void SetString(string key, string value) => Prefs[key] = value ?? "";
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out string s) ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();

		public static void Save()
		{
			Directory.CreateDirectory(Host.ProfileDir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
		}
	}

	public static class Application
	{
		public static string persistentDataPath => Path.GetFullPath(Host.ProfileDir);
		/// <summary>Arabic when the environment's LANG starts with "ar", else English.</summary>
		public static SystemLanguage systemLanguage =>
			(Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ar", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.Arabic : SystemLanguage.English;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 is reported here, whereas Unity reports the display's actual
		/// resolution.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1280, height = 720 };
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed 1024 is reported here, whereas Unity reports the machine's actual memory in
		/// megabytes.
		/// </summary>
		public static int systemMemorySize => 1024;
	}

	public class Texture : Object
	{
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	/// <summary>Keeps the image bytes it is given; its size is read from a PNG header when there is one.</summary>
	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D(int width, int height) { w = width; h = height; }

		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0)
				return false;
			data = bytes;
			if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
				h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
			}
			return true;
		}

		/// <summary>
		/// The bytes last given to LoadImage come back unchanged, even when they were not PNG,
		/// whereas Unity encodes the texture's pixels as a new PNG.
		/// </summary>
		public byte[] EncodeToPNG() => data;
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays nothing: a clip "plays" for its length (or for ever when looping); PlayOneShot is logged.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup < startedAt + clip.length);
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip clip) => Debug.Log("PlayOneShot " + (clip != null ? clip.name : "null"));
	}

	public class Animator : Behaviour
	{
		/// <summary>The state last played.</summary>
		public string state = "";
		public void Play(string stateName) => state = stateName;
	}

	public class Canvas : Behaviour { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D { }

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	/// <summary>Fetches the URL in the background (HttpClient; file:// read from disk); usable with yield return.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		byte[] data;
		string err;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://"))
						data = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						using HttpResponseMessage response = await http.GetAsync(url);
						data = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							err = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					err = e.Message;
				}
				finally
				{
					done = true;
				}
			});
		}

		public string url { get; }
		public bool isDone => done;
		public string error => done ? err : null;
		public byte[] bytes => done && data != null ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				return t;
			}
		}
		public override bool keepWaiting => !done;
		public void Dispose() { }
	}
}

// Stand-in for the Unity engine's player loop: the main thread, frames, lifecycle messages, Invoke, coroutines, Destroy, scene loads, the log.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static partial class Host
	{
		// ---------------------------------------------------------------- main thread

		/// <summary>Game clock factor (--speed): every clock the game sees, scaled and realtime, runs this many times the wall clock.</summary>
		public static double Speed = 1;

		/// <summary>The main thread's scheduler: its queue is drained between frames and it never inlines, so a ContinueWith the game attaches runs on the main thread in a later frame.</summary>
		public static TaskScheduler MainScheduler => scheduler;
		static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
		static readonly object MainMarker = new object();

		sealed class MainThreadScheduler : TaskScheduler
		{
			readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
			protected override void QueueTask(Task task) => queue.Enqueue(task);
			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
				task.AsyncState == MainMarker && !taskWasPreviouslyQueued && TryExecuteTask(task);
			protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();

			internal void Drain()
			{
				for (int n = queue.Count; n > 0 && queue.TryDequeue(out Task task); n--)
				{
					TryExecuteTask(task);
					if (task.IsFaulted)
						Debug.LogException(task.Exception.InnerException);
				}
			}
		}

		/// <summary>Queues an action (from any thread) to run on the main thread between frames.</summary>
		public static void Post(Action action) => new Task(() => Guard(action)).Start(scheduler);

		/// <summary>Runs an action now, on the calling (main) thread, as a task of MainScheduler; exceptions are logged.</summary>
		public static void RunMain(Action action) => new Task(_ => Guard(action), MainMarker).RunSynchronously(scheduler);

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(Unwrap(e)); }
		}

		static Exception Unwrap(Exception e) => e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;

		// ---------------------------------------------------------------- clocks

		static readonly Stopwatch watch = Stopwatch.StartNew();
		internal static double gameTime, unscaledDelta, lastReal = -1;
		internal static int frameCount;
		/// <summary>Seconds since start on the game's realtime clock (wall clock times Speed).</summary>
		public static double RealNow => watch.Elapsed.TotalSeconds * Speed;

		static void AdvanceClock()
		{
			double now = RealNow;
			// As Unity's maximumDeltaTime: a long gap (a pause) advances the frame clocks by at most a third of a second.
			unscaledDelta = lastReal < 0 ? 0 : Math.Min(now - lastReal, Speed / 3);
			lastReal = now;
			gameTime += unscaledDelta * Time.timeScale;
		}

		// ---------------------------------------------------------------- frames

		static bool paused;
		/// <summary>Setting it sends OnApplicationPause(value) to every script; while paused Frame does nothing (no frame, nothing queued delivered).</summary>
		public static bool Paused
		{
			get => paused;
			set
			{
				if (paused == value)
					return;
				paused = false;
				RunMain(() => { foreach (MonoBehaviour b in LiveScripts()) if (b.awoken && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", value); });
				paused = value;
			}
		}

		/// <summary>One frame: the queued actions and continuations, a pending scene load, Start, Update, due Invokes, coroutines, then deferred destroys and a scene load requested in the frame.</summary>
		public static void Frame()
		{
			if (paused)
				return;
			scheduler.Drain();
			AdvanceClock();
			RunMain(() =>
			{
				ProcessSceneLoad();
				frameCount++;
				MonoBehaviour[] scripts = LiveScripts();
				foreach (MonoBehaviour b in scripts)
				{
					if (Runs(b) && !b.started)
					{
						b.started = true;
						Call(b, "Start");
					}
				}
				foreach (MonoBehaviour b in scripts)
					if (Runs(b) && b.started)
						Call(b, "Update");
				RunInvokes();
				RunCoroutines();
				ProcessDestroys();
				ProcessSceneLoad();
			});
		}

		/// <summary>Loads the first scene at once (Awake and OnEnable of its objects run; Start comes with the first frame).</summary>
		public static void LoadFirstScene(string name)
		{
			RequestScene(name);
			RunMain(ProcessSceneLoad);
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

		// ---------------------------------------------------------------- objects and scripts

		static readonly List<Transform> roots = new List<Transform>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

		static MonoBehaviour[] LiveScripts()
		{
			live.RemoveAll(b => b.destroyed);
			return live.ToArray();
		}

		/// <summary>The root objects of the loaded scene, then those kept by DontDestroyOnLoad.</summary>
		public static GameObject[] Roots => roots.Where(t => !t.gameObject.dontDestroy).Concat(roots.Where(t => t.gameObject.dontDestroy)).Select(t => t.gameObject).ToArray();

		internal static List<Transform> RootTransforms(Transform t) => roots.Contains(t) ? roots : new List<Transform> { t };

		internal static void AddRoot(GameObject g) => roots.Add(g.transform);

		internal static Object Clone(Object original) => SceneFile.Clone(original);

		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform.children.ToArray())
				foreach (GameObject x in Tree(child.gameObject))
					yield return x;
		}

		internal static void Register(GameObject g)
		{
			foreach (GameObject x in Tree(g))
				foreach (Component c in x.components)
					if (c is MonoBehaviour b && !live.Contains(b))
						live.Add(b);
		}

		/// <summary>Awake (once) and OnEnable for an object that became active in the hierarchy, then for its active children.</summary>
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed || !g.activeInHierarchy)
					continue;
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				if (b.enabled && !b.onEnableCalled && !b.destroyed && g.activeInHierarchy)
				{
					b.onEnableCalled = true;
					Call(b, "OnEnable");
				}
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy)
					Activate(child.gameObject);
		}

		/// <summary>OnDisable and the end of the coroutines of an object that stopped being active in the hierarchy, and of its children.</summary>
		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour b))
					continue;
				StopCoroutines(b, r => true);
				if (b.onEnableCalled)
				{
					b.onEnableCalled = false;
					Call(b, "OnDisable");
				}
			}
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		internal static void ActiveChanged(GameObject g, bool before)
		{
			if (g.destroyed || g.activeInHierarchy == before)
				return;
			if (before)
				Deactivate(g);
			else
				Activate(g);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			if (!(behaviour is MonoBehaviour b) || b.destroyed || !b.awoken || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabled && !b.onEnableCalled)
			{
				b.onEnableCalled = true;
				Call(b, "OnEnable");
			}
			else if (!b.enabled && b.onEnableCalled)
			{
				b.onEnableCalled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (parent == t.parentT)
				return;
			for (Transform p = parent; p != null; p = p.parentT)
				if (p == t)
				{
					Debug.LogError("Cannot make " + t.name + " a child of itself");
					return;
				}
			bool before = t.gameObject.activeInHierarchy;
			bool keep = t.root.gameObject.dontDestroy;
			Vector3 position = t.position, scale = t.lossyScale;
			if (t.parentT != null)
				t.parentT.children.Remove(t);
			else
				roots.Remove(t);
			t.parentT = parent;
			if (parent != null)
				parent.children.Add(t);
			else if (!t.gameObject.isAsset)
			{
				roots.Add(t);
				t.gameObject.dontDestroy = keep;
			}
			if (worldPositionStays)
				t.SetWorld(position, scale);
			ActiveChanged(t.gameObject, before);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return g.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			SceneFile.SerializedDefaults(c);
			g.components.Add(c);
			if (!g.isAsset && c is MonoBehaviour b)
			{
				live.Add(b);
				if (g.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake");
					if (b.enabled && !b.destroyed && g.activeInHierarchy && !b.onEnableCalled)
					{
						b.onEnableCalled = true;
						Call(b, "OnEnable");
					}
				}
			}
			return c;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g == null)
				return;
			if (g.transform.parent != null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else
				g.dontDestroy = true;
		}

		/// <summary>An active object by name (depth first over the roots), or by path "a/b" from a root.</summary>
		internal static GameObject FindActive(string name)
		{
			if (name.Contains('/'))
			{
				GameObject g = FindPath(name.TrimStart('/'));
				return g != null && g.activeInHierarchy ? g : null;
			}
			foreach (GameObject root in Roots)
				foreach (GameObject g in Tree(root))
					if (g.name == name && g.activeInHierarchy)
						return g;
			return null;
		}

		/// <summary>The object at PATH (names from a root of the loaded scene or a DontDestroyOnLoad root, joined by "/"); an active one when several match; null when none.</summary>
		public static GameObject FindPath(string path)
		{
			string[] parts = path.Split('/');
			GameObject inactive = null;
			foreach (GameObject root in Roots)
			{
				GameObject g = Follow(root, parts, 0, ref inactive);
				if (g != null)
					return g;
			}
			return inactive;
		}

		/// <summary>A path part "name#n" names the n-th (from 1) of the siblings so named, as clones share a name.</summary>
		static (string name, int nth) Part(string part)
		{
			int h = part.LastIndexOf('#');
			return h > 0 && int.TryParse(part.Substring(h + 1), out int n) ? (part.Substring(0, h), n) : (part, 0);
		}

		static GameObject Follow(GameObject g, string[] parts, int i, ref GameObject inactive)
		{
			if (g.name != Part(parts[i]).name)
				return null;
			if (i == parts.Length - 1)
			{
				if (g.activeInHierarchy)
					return g;
				inactive ??= g;
				return null;
			}
			var (name, nth) = Part(parts[i + 1]);
			int seen = 0;
			foreach (Transform child in g.transform.children)
			{
				if (nth > 0 && (child.name != name || ++seen != nth))
					continue;
				GameObject found = Follow(child.gameObject, parts, i + 1, ref inactive);
				if (found != null)
					return found;
			}
			return null;
		}

		// ---------------------------------------------------------------- messages

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The instance methods of that name, any visibility, the type's own first then its bases'.</summary>
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
			return methodCache[(type, name)] = list.ToArray();
		}

		static MethodInfo Method(Type type, string name, int parameters) => Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == parameters);

		/// <summary>Calls a message method if the script has it; an exception is logged and the caller goes on.</summary>
		static void Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null)
				return;
			try { m.Invoke(b, args); }
			catch (Exception e) { Debug.LogException(Unwrap(e)); }
		}

		internal static void SendMessage(GameObject g, string name, object value, bool requireReceiver)
		{
			if (!g.activeInHierarchy)
				return;
			bool received = false;
			foreach (Component c in g.components.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed)
					continue;
				MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					?? Method(b.GetType(), name, 0);
				if (m == null)
					continue;
				received = true;
				try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null); }
				catch (Exception e) { Debug.LogException(Unwrap(e)); }
			}
			if (!received && requireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>Runs a listener bound in a scene file; the listener's exception goes to the caller (as Unity's UnityEvent.Invoke).</summary>
		internal static void CallPersistent(PersistentCall call, object[] eventArgs)
		{
			if (call.target == null)
				return;
			MethodInfo[] methods = Methods(call.target.GetType(), call.methodName);
			MethodInfo m;
			object[] args = null;
			if (call.hasArg)
			{
				m = methods.FirstOrDefault(x => x.GetParameters().Length == 1);
				args = new[] { call.arg };
			}
			else
			{
				m = eventArgs.Length == 1 ? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(eventArgs[0])) : null;
				if (m != null)
					args = eventArgs;
				else
					m = methods.FirstOrDefault(x => x.GetParameters().Length == 0);
			}
			if (m == null)
			{
				Debug.LogError("Listener " + call.target.GetType().Name + "." + call.methodName + " not found");
				return;
			}
			try { m.Invoke(call.target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		// ---------------------------------------------------------------- Invoke

		sealed class Pending
		{
			public MonoBehaviour b;
			public string name;
			public double due, repeat;
		}

		static readonly List<Pending> invokes = new List<Pending>();

		internal static void AddInvoke(MonoBehaviour b, string name, float time, float repeatRate)
		{
			if (Method(b.GetType(), name, 0) == null)
			{
				Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
				return;
			}
			invokes.Add(new Pending { b = b, name = name, due = gameTime + time, repeat = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour b, string name) => invokes.RemoveAll(p => p.b == (object)b && (name == null || p.name == name));

		/// <summary>Calls due Invokes in order of due time (scaled clock), each at most once a frame; they run on disabled and inactive scripts too (as Unity), not on destroyed ones.</summary>
		static void RunInvokes()
		{
			foreach (Pending p in invokes.OrderBy(p => p.due).ToArray())
			{
				if (!invokes.Contains(p) || p.due > gameTime)
					continue;
				if (p.b.destroyed)
				{
					invokes.Remove(p);
					continue;
				}
				if (p.repeat >= 0)
					p.due += p.repeat;
				else
					invokes.Remove(p);
				Call(p.b, p.name);
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal sealed class Routine
		{
			public MonoBehaviour owner;
			public string byName;
			public readonly Coroutine handle = new Coroutine();
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public double waitUntil = -1;
			public Coroutine waitFor;
			public int lastFrame;
		}

		static readonly List<Routine> routines = new List<Routine>();

		internal static Coroutine StartCoroutine(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = Methods(b.GetType(), name).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length == (value == null ? 0 : 1))
				?? Methods(b.GetType(), name).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length <= 1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
				return null;
			}
			if (!b.gameObject.activeInHierarchy)
				return StartCoroutine(b, (IEnumerator)null, name);
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null); }
			catch (Exception ex) { Debug.LogException(Unwrap(ex)); return null; }
			return StartCoroutine(b, e, name);
		}

		/// <summary>Runs the routine to its first yield now; an inactive object logs an error and starts nothing (as Unity).</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e, string byName)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			if (e == null)
				return null;
			Routine r = new Routine { owner = b, byName = byName, lastFrame = frameCount };
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		internal static void StopCoroutines(MonoBehaviour b, Func<Routine, bool> which)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner == (object)b && !r.handle.done && which(r))
					r.handle.done = true;
		}

		/// <summary>Runs the routine until it yields: null (next frame), WaitForSeconds (scaled clock), a Coroutine (its end), an IEnumerator or CustomYieldInstruction (WWW, WaitForSecondsRealtime: run nested).</summary>
		static void Step(Routine r)
		{
			while (!r.handle.done)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					r.handle.done = true;
					return;
				}
				if (r.handle.done)
					return;
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0)
						r.handle.done = true;
					continue;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						r.stack.Push(nested);
						continue;
					case WaitForSeconds w:
						r.waitUntil = gameTime + w.seconds;
						return;
					case Coroutine c:
						r.waitFor = c;
						return;
					default:
						return;
				}
			}
		}

		static void RunCoroutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.handle.done || r.lastFrame == frameCount)
					continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
				{
					r.handle.done = true;
					continue;
				}
				if ((r.waitUntil >= 0 && gameTime < r.waitUntil) || (r.waitFor != null && !r.waitFor.done))
					continue;
				r.waitUntil = -1;
				r.waitFor = null;
				r.lastFrame = frameCount;
				Step(r);
			}
			routines.RemoveAll(r => r.handle.done);
		}

		// ---------------------------------------------------------------- Destroy

		static readonly List<Object> toDestroy = new List<Object>();

		/// <summary>Marks an object or component for destruction at the end of the frame.</summary>
		internal static void Destroy(Object o)
		{
			if (o == null || toDestroy.Contains(o))
				return;
			if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			if ((o as GameObject ?? (o as Component)?.gameObject)?.isAsset == true)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			toDestroy.Add(o);
		}

		static void ProcessDestroys()
		{
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy)
					Deactivate(g);
				Transform t = g.transform;
				if (t.parentT != null)
					t.parentT.children.Remove(t);
				else
					roots.Remove(t);
				foreach (GameObject x in Tree(g))
				{
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour b)
							Finish(b);
					foreach (Component c in x.components)
						c.destroyed = true;
					x.destroyed = true;
				}
			}
			else if (o is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.onEnableCalled)
					{
						b.onEnableCalled = false;
						Call(b, "OnDisable");
					}
					Finish(b);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		static void Finish(MonoBehaviour b)
		{
			if (b.awoken && !b.destroyed)
				Call(b, "OnDestroy");
			CancelInvoke(b, null);
			StopCoroutines(b, r => true);
		}

		// ---------------------------------------------------------------- scenes

		static string pendingScene;
		/// <summary>The loaded scene's name.</summary>
		public static string SceneName { get; private set; } = "";

		internal static void RequestScene(string name) => pendingScene = name;

		static void ProcessSceneLoad()
		{
			if (pendingScene == null)
				return;
			string name = pendingScene;
			pendingScene = null;
			string file = Path.Combine(ProjectDir, "Assets", "Scenes", name + ".json");
			if (!File.Exists(file))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: no " + file);
				return;
			}
			foreach (Transform t in roots.ToArray())
				if (!t.gameObject.dontDestroy)
					DestroyNow(t.gameObject);
			SceneName = name;
			Debug.Log("Scene " + name);
			foreach (GameObject root in SceneFile.LoadScene(file))
				if (root.activeInHierarchy && !root.destroyed)
					Activate(root);
		}

		/// <summary>Finds a type by simple name: the global namespace first, then UnityEngine, UnityEngine.UI, UnityEngine.EventSystems, in every loaded assembly.</summary>
		public static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type found))
				return found;
			foreach (string ns in new[] { "", "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(ns + name);
					if (t != null)
						return typeCache[name] = t;
				}
			return null;
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		// ---------------------------------------------------------------- log

		static readonly object logLock = new object();
		static StreamWriter logWriter;
		static string logPath;

		/// <summary>Appends to &lt;ProfileDir&gt;/player.log (any thread); errors and exceptions also go to stderr.</summary>
		internal static void Log(string level, object message)
		{
			string line = (level ?? "") + (message == null ? "Null" : message.ToString());
			lock (logLock)
			{
				string path = Path.Combine(ProfileDir, "player.log");
				if (logPath != path)
				{
					logWriter?.Dispose();
					Directory.CreateDirectory(ProfileDir);
					logWriter = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true };
					logPath = path;
				}
				logWriter.WriteLine(line);
			}
			if (level != null && (level.StartsWith("Error") || level.StartsWith("Exception")))
				Console.Error.WriteLine(line);
		}
	}
}

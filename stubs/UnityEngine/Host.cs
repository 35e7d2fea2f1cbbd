// Stand-in for the Unity engine: the host's side. It keeps the scene's objects, delivers the
// messages in Unity's order, runs the frame loop (stepped by tests, real time from start/), loads
// scenes through builders registered by name, and reads console commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Tracks every object and component in two lists and drives them from there. Wake gives a
	/// component Awake once and then OnEnable, but only when its tree is active and not still being
	/// built. Each Step then gives the live components Start, FixedUpdate, Update, coroutine
	/// resumes and LateUpdate, then runs end-of-frame actions and due destroys, in that order.
	/// Changes of active state are found by snapshotting a tree with SnapshotActive before the
	/// change and passing that map to ApplyActiveChanges after it. DestroyNow sends OnDisable to a
	/// whole tree before any OnDestroy, and only then marks it destroyed. Run reads console lines
	/// on a background thread and executes them between frames.
	/// </summary>
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> allComponents = new List<Component>();
		static readonly HashSet<GameObject> constructing = new HashSet<GameObject>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly List<Action> endOfFrame = new List<Action>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static float fixedAccumulator;

		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; private set; }

		// ---- settings (environment variables, settable by tests) ----
		public static RuntimePlatform Platform = ParsePlatform();
		public static string PersistentDataPath = Env("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(Environment.CurrentDirectory, "PersistentData"));
		public static NetworkReachability Reachability = ParseReachability();
		public static SystemLanguage Language = Enum.TryParse(Env("UNITY_LANGUAGE", "English"), out SystemLanguage l) ? l : SystemLanguage.English;
		public static string ResourcesPath = Env("UNITY_RESOURCES_PATH", System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"));

		static string Env(string name, string fallback) { string v = Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? fallback : v; }
		static RuntimePlatform ParsePlatform() { return Enum.TryParse(Env("UNITY_PLATFORM", "Android"), true, out RuntimePlatform p) ? p : RuntimePlatform.Android; }
		static NetworkReachability ParseReachability()
		{
			switch (Env("UNITY_NETWORK", "wifi").ToLowerInvariant())
			{
				case "carrier": return NetworkReachability.ReachableViaCarrierDataNetwork;
				case "none": return NetworkReachability.NotReachable;
				default: return NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		// ---- objects ----
		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToArray(); }
		public static GameObject[] Roots() { return objects.Where(o => !o.destroyed && o.transform.parent == null).ToArray(); }
		internal static bool IsConstructing(GameObject go) { return constructing.Contains(go.transform.root.gameObject); }
		internal static void BeginConstruct(GameObject root) { constructing.Add(root); }
		internal static void ComponentAdded(Component c) { if (!c.gameObject.isAsset) allComponents.Add(c); }

		internal static Dictionary<GameObject, bool> SnapshotActive(GameObject root)
		{
			var map = new Dictionary<GameObject, bool>();
			Walk(root, go => map[go] = go.activeInHierarchy);
			return map;
		}
		static void Walk(GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (Transform c in go.transform.children.ToArray()) Walk(c.gameObject, action);
		}

		internal static void ApplyActiveChanges(Dictionary<GameObject, bool> before)
		{
			foreach (var pair in before)
			{
				GameObject go = pair.Key;
				if (go.destroyed) continue;
				bool now = go.activeInHierarchy;
				if (now == pair.Value) continue;
				if (now) { foreach (Component c in go.components.ToArray()) Wake(c); }
				else
				{
					foreach (Component c in go.components.ToArray()) Disable(c);
					Coroutines.StopOwnedBy(go);
				}
			}
		}

		// Awake (once) then OnEnable, for a component whose object is active.
		internal static void Wake(Component c)
		{
			if (c.destroyed || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Call(c, "Awake");
				if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			}
			if (!(c is Behaviour b) || b.enabled) Enable(c);
		}
		static void Enable(Component c)
		{
			if (c.enabledCalled) return;
			c.enabledCalled = true;
			Messages.Call(c, "OnEnable");
		}
		static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Messages.Call(c, "OnDisable");
		}
		internal static void SyncEnabled(Behaviour b) { if (b.enabled) Enable(b); else Disable(b); }

		// Awake/OnEnable for a tree built while constructing (Instantiate, new GameObject with types).
		internal static void Activate(GameObject root)
		{
			constructing.Remove(root);
			var list = new List<GameObject>();
			Walk(root, list.Add);
			foreach (GameObject go in list)
				if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
		}

		internal static void ScheduleDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				var list = new List<GameObject>();
				Walk(go, list.Add);
				foreach (GameObject g in list)
					foreach (Component c in g.components.ToArray()) Disable(c);
				foreach (GameObject g in list)
				{
					Coroutines.StopOwnedBy(g);
					foreach (Component c in g.components.ToArray())
						if (c.awoken) Messages.Call(c, "OnDestroy");
				}
				foreach (GameObject g in list)
				{
					foreach (Component c in g.components) { c.destroyed = true; allComponents.Remove(c); }
					g.destroyed = true;
					objects.Remove(g);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				Disable(c);
				if (c is MonoBehaviour mb) Coroutines.Stop(mb, x => true);
				if (c.awoken) Messages.Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				allComponents.Remove(c);
			}
			else obj.destroyed = true;
		}

		// ---- the frame ----
		public static void AtEndOfFrame(Action action) { endOfFrame.Add(action); }

		static void Each(string message, Func<Component, bool> filter)
		{
			foreach (Component c in allComponents.ToArray())
				if (!c.destroyed && filter(c)) Messages.Call(c, message);
		}
		static bool Live(Component c) { return c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled) && c.awoken; }

		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			foreach (Component c in allComponents.ToArray())
			{
				if (c.destroyed || c.started || !Live(c)) continue;
				c.started = true;
				Messages.Call(c, "Start");
			}
			fixedAccumulator += Time.deltaTime;
			int steps = 0;
			// At most ten FixedUpdate steps run in one frame, and the leftover time stays in
			// fixedAccumulator for later frames, unlike Unity, which limits the catch-up instead
			// by capping the frame time at Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime && steps++ < 10)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Each("FixedUpdate", c => c.started && Live(c));
			}
			Each("Update", c => c.started && Live(c));
			Coroutines.Resume();
			Each("LateUpdate", c => c.started && Live(c));
			foreach (Action a in endOfFrame.ToArray()) { endOfFrame.Remove(a); try { a(); } catch (Exception e) { Debug.LogException(e); } }
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.at > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.obj);
			}
			SceneManagement.SceneManager.EndOfFrame();
			Input.EndFrame();
		}

		/// <summary>Steps frames of dt until the condition holds or maxSeconds of game time pass.
		/// While web requests are in flight it waits for their replies (up to ten real seconds)
		/// before the next frame, so game time does not run ahead of the network.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float dt = 1f / 30f)
		{
			float end = Time.time + maxSeconds;
			while (!condition())
			{
				if (Time.time >= end) return false;
				var waited = Stopwatch.StartNew();
				while (Networking.UnityWebRequest.pending > 0 && waited.ElapsedMilliseconds < 10000) Thread.Sleep(1);
				Step(dt);
			}
			return true;
		}
		public static void RunFor(float seconds, float dt = 1f / 30f)
		{
			float end = Time.time + seconds;
			while (Time.time < end) Step(dt);
		}

		/// <summary>Destroys everything and resets time, input, scenes and settings (for tests).</summary>
		public static void Reset()
		{
			// An OnDestroy may make objects (a persistent singleton asked for once more): they go too.
			for (int pass = 0; pass < 10 && Roots().Length > 0; ++pass)
				foreach (GameObject go in Roots()) DestroyNow(go);
			objects.Clear(); allComponents.Clear(); constructing.Clear(); destroyQueue.Clear();
			endOfFrame.Clear(); sceneBuilders.Clear(); OpenedUrls.Clear();
			Coroutines.Clear();
			Time.Reset(); Input.Reset(); fixedAccumulator = 0f; QuitRequested = false;
			SceneManagement.SceneManager.Reset();
			Platform = ParsePlatform(); Reachability = ParseReachability();
		}

		internal static void RequestQuit() { QuitRequested = true; }

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
		internal static bool HasScene(string name) { return sceneBuilders.ContainsKey(name); }
		internal static void BuildScene(string name)
		{
			foreach (GameObject go in Roots())
				if (!go.dontDestroyOnLoad) DestroyNow(go);
			sceneBuilders[name]();
		}

		// ---- console ----
		static readonly Dictionary<string, (string help, Action<string[]> run)> commands = new Dictionary<string, (string, Action<string[]>)>();
		static readonly List<Func<GameObject, string>> describers = new List<Func<GameObject, string>>();
		static readonly object printLock = new object();

		public static void Print(string line) { lock (printLock) Console.Out.WriteLine(line); }
		public static void RegisterCommand(string name, string help, Action<string[]> handler) { commands[name] = (help, handler); }
		public static void AddDescriber(Func<GameObject, string> describer) { describers.Add(describer); }

		/// <summary>An active object by its full path, or else by a path suffix or name; the newest
		/// when several match. A part "name[n]" is the n-th (from 1) of the active siblings so named.</summary>
		public static GameObject FindByPath(string path)
		{
			string[] parts = path.Trim().Trim('"').TrimStart('/').Split('/');
			var live = objects.Where(o => !o.destroyed && o.activeInHierarchy).ToArray();
			return live.LastOrDefault(o => PathEndsAt(o.transform, parts, true)) ?? live.LastOrDefault(o => PathEndsAt(o.transform, parts, false));
		}

		static bool PathEndsAt(Transform t, string[] parts, bool whole)
		{
			for (int i = parts.Length - 1; i >= 0; --i, t = t.parent)
			{
				if (t == null) return false;
				string name = parts[i];
				int n, open = name.LastIndexOf('[');
				if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out n))
				{
					name = name.Substring(0, open);
					var siblings = t.parent == null ? Roots().Select(o => o.transform) : t.parent.children;
					if (siblings.Where(s => s.name == name && s.gameObject.activeInHierarchy).ElementAtOrDefault(n - 1) != t) return false;
				}
				if (t.name != name) return false;
			}
			return !whole || t == null;
		}

		static void Show(GameObject go, int depth)
		{
			if (!go.activeSelf) return;
			var notes = describers.Select(d => d(go)).Where(s => !string.IsNullOrEmpty(s));
			string text = string.Join("; ", notes);
			Print(new string(' ', depth * 2) + go.name + (text.Length > 0 ? "  [" + text + "]" : ""));
			foreach (Transform c in go.transform.children.ToArray()) Show(c.gameObject, depth + 1);
		}

		static void RegisterBuiltins()
		{
			RegisterCommand("show", "show [path]: the active objects with their texts", a =>
			{
				if (a.Length > 0) { GameObject go = FindByPath(string.Join(" ", a)); if (go != null) Show(go, 0); else Print("no active object " + string.Join(" ", a)); }
				else foreach (GameObject go in Roots()) Show(go, 0);
			});
			RegisterCommand("quit", "quit: stop the game", a => RequestQuit());
			RegisterCommand("mouse", "mouse down|up|move x y [button]", a =>
			{
				Input.SetMousePosition(new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0f));
				int button = a.Length > 3 ? int.Parse(a[3]) : 0;
				if (a[0] == "down") Input.SetMouseButton(button, true);
				else if (a[0] == "up") Input.SetMouseButton(button, false);
			});
			RegisterCommand("touch", "touch began|moved|stationary|ended x y [finger]", a =>
				Input.SetTouch(a.Length > 3 ? int.Parse(a[3]) : 0, (TouchPhase)Enum.Parse(typeof(TouchPhase), a[0], true), new Vector2(float.Parse(a[1]), float.Parse(a[2]))));
			RegisterCommand("key", "key <KeyCode>: press and release a key (Escape is the back key)", a =>
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true)));
			RegisterCommand("help", "help: this list", a => { foreach (var c in commands.OrderBy(c => c.Key)) Print("  " + c.Value.help); });
		}

		static string[] Split(string line)
		{
			var parts = new List<string>();
			var cur = new System.Text.StringBuilder();
			bool quoted = false;
			foreach (char ch in line)
			{
				if (ch == '"') { quoted = !quoted; continue; }
				if (char.IsWhiteSpace(ch) && !quoted) { if (cur.Length > 0) { parts.Add(cur.ToString()); cur.Clear(); } continue; }
				cur.Append(ch);
			}
			if (cur.Length > 0) parts.Add(cur.ToString());
			return parts.ToArray();
		}

		public static void Execute(string line)
		{
			string[] parts = Split(line);
			if (parts.Length == 0) return;
			if (!commands.TryGetValue(parts[0], out var cmd)) { Print("unknown command: " + parts[0] + " (try help)"); return; }
			try { cmd.run(parts.Skip(1).ToArray()); }
			catch (Exception e) { Print(parts[0] + ": " + e.Message); }
		}

		/// <summary>Runs the loop in real time, reading commands from the console until quit.
		/// "wait seconds" holds the following commands back for that much game time.</summary>
		public static void Run()
		{
			RegisterBuiltins();
			var queue = new ConcurrentQueue<string>();
			var reader = new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) queue.Enqueue(line); }) { IsBackground = true };
			reader.Start();
			var clock = Stopwatch.StartNew();
			double last = 0;
			float waitUntil = 0f;
			const double frame = 1.0 / 60.0;
			while (!QuitRequested)
			{
				while (Time.time >= waitUntil && queue.TryPeek(out string cmd))
				{
					queue.TryDequeue(out cmd);
					string[] parts = Split(cmd);
					if (parts.Length == 2 && parts[0] == "wait") { waitUntil = Time.time + float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture); continue; }
					Execute(cmd);
				}
				double now = clock.Elapsed.TotalSeconds;
				// Each real-time frame adds at most 0.1 s of game time, a lower cap than the third
				// of a second that is Unity's default Time.maximumDeltaTime.
				Step((float)Math.Min(now - last, 0.1));
				last = now;
				double sleep = frame - (clock.Elapsed.TotalSeconds - now);
				if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
		}
	}
}

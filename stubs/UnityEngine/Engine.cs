// Stand-in for Unity: the stand-in's own driver (not a Unity API). It keeps the live objects, sends
// Unity's messages in Unity's order, runs coroutines and Invokes, and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> Output = Console.WriteLine;
		// Frames are paced in real time at about FramesPerSecond; unpaced, each frame is 1/FramesPerSecond of game time at once.
		public static bool Paced = true;
		/// <summary>
		/// Unity does not fix its frame rate like this; its frames follow vSync or targetFrameRate.
		/// </summary>
		public const int FramesPerSecond = 30;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static int prefabDepth;
		static double lastFrameSeconds;
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static int pendingLevel = -1;
		public static bool QuitRequested { get; internal set; }
		public static int LoadedLevel { get; internal set; } = -1;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public string methodName;
			public Coroutine handle;
			public float waitUntil;
			public Routine waitingOn;
			public bool done;
		}
		class Invocation { public MonoBehaviour owner; public string method; public float time; }

		// Objects made inside the scope are prefabs: not live until instantiated.
		public static IDisposable Prefabs() { prefabDepth++; return new Scope(); }
		sealed class Scope : IDisposable { public void Dispose() { prefabDepth--; } }
		internal static bool IsPrefab(GameObject go) { return go.prefab; }

		public static void RegisterScene(int index, string name, Action build)
		{
			while (scenes.Count <= index) scenes.Add(new KeyValuePair<string, Action>(null, null));
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		// Builds a scene now: every object not kept by DontDestroyOnLoad goes first.
		public static void LoadScene(int index)
		{
			foreach (var go in objects.ToList()) if (go.transform.parent == null && !go.root().keptOnLoad) DestroyNow(go);
			routines.RemoveAll(r => r.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
			LoadedLevel = index;
			Output("Scene: " + index + " " + scenes[index].Key);
			// As a scene loads, every object gets its fields first; Awake follows once all are built.
			var before = new HashSet<GameObject>(objects);
			loading++;
			try { scenes[index].Value(); }
			finally { loading--; }
			foreach (var go in objects.Where(g => !before.Contains(g)).ToList()) AwakeTree(go);
		}
		static int loading;
		internal static bool Loading { get { return loading > 0; } }

		static GameObject root(this GameObject go) { return go.transform.root.gameObject; }

		internal static void Register(GameObject go)
		{
			if (prefabDepth > 0) { MarkPrefab(go); return; }
			MarkLive(go);
			if (go.activeInHierarchy && loading == 0) AwakeTree(go);
		}
		static void MarkPrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Transform c in go.transform) MarkPrefab(c.gameObject);
		}
		static void MarkLive(GameObject go)
		{
			go.live = true;
			go.prefab = false;
			Changes++;
			if (!objects.Contains(go)) objects.Add(go);
			foreach (Transform c in go.transform) MarkLive(c.gameObject);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.live || !go.activeInHierarchy || loading > 0) return;
			foreach (var c in go.components.ToList()) AwakeComponent(c);
			foreach (Transform child in go.transform) AwakeTree(child.gameObject);
		}
		internal static void AwakeComponent(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.awoken || c.destroyed) return;
			mb.awoken = true;
			// Only Awake is sent here; Unity also sends OnEnable right after Awake to an enabled
			// script.
			Call(mb, "Awake");
		}

		// The live objects and their components by type, gathered again only after an object or component
		// comes, goes, turns on or off or changes parent (each of which counts a change).
		internal static int Changes;
		// Counts each change of a pose or a collider's shape.
		internal static int Moves;
		static int gathered = -1;
		static readonly Dictionary<Type, object> live = new Dictionary<Type, object>();
		public static IEnumerable<GameObject> LiveObjects()
		{
			return Live<GameObject>(() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList());
		}
		// Every object of the loaded scenes, active or not, as the editor's hierarchy shows them.
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		internal static IEnumerable<T> Live<T>() where T : Component
		{
			return Live<T>(() => LiveObjects().SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList());
		}
		static List<T> Live<T>(Func<List<T>> gather)
		{
			if (gathered != Changes) { live.Clear(); gathered = Changes; }
			if (!live.TryGetValue(typeof(T), out var list)) live[typeof(T)] = list = gather();
			return (List<T>)list;
		}

		internal static MethodInfo FindMessage(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			if (messages.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
			return messages[key] = found;
		}
		static object Call(MonoBehaviour mb, string message, params object[] args)
		{
			var m = FindMessage(mb.GetType(), message, args.Length);
			if (m == null) return null;
			// Each behaviour's OnGUI starts untinted: a colour set in one does not carry into the next.
			if (message == "OnGUI") GUI.color = Color.white;
			try { return m.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		static void Report(Exception e)
		{
			if (e is QuitException) throw e;
			Output("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			ExceptionCount++;
		}
		public static int ExceptionCount { get; private set; }
		internal class QuitException : Exception { }

		internal static void Send(GameObject go, string message, params object[] args)
		{
			if (go == null || !go.live || !go.activeInHierarchy) return;
			// Trigger messages reach disabled scripts too, as in Unity.
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed && (mb.enabled || message.StartsWith("OnTrigger"))) Call(mb, message, args);
		}
		// Only to scripts whose Start has run, as Unity starts a script before its first Update.
		static void Broadcast(string message, params object[] args)
		{
			foreach (var mb in Live<MonoBehaviour>()) if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, args);
		}

		public static void SetFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

		// Runs one frame of the game.
		public static void Frame()
		{
			double now = clock.Elapsed.TotalSeconds;
			float dt = 1f / FramesPerSecond;
			if (Paced)
			{
				double wait = lastFrameSeconds + dt - now;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
				now = clock.Elapsed.TotalSeconds;
				// A long stall is clamped: after a 0.5 s pause dt becomes 0.1 s, while Unity's
				// default cap on deltaTime is about a third of a second.
				dt = (float)Math.Min(now - lastFrameSeconds, 0.1);
			}
			lastFrameSeconds = now;
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (var c in Live<Component>())
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
				if (c is MonoBehaviour mb)
				{
					if (mb.started || !mb.enabled) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, null);
				}
				else if (!c.engineStarted) { c.engineStarted = true; c.OnEngineStart(); }
			}
			// FixedUpdate runs once per frame with the frame's deltaTime, whereas Unity runs it
			// zero or more times per frame on a fixed timestep.
			if (Time.timeScale > 0) Broadcast("FixedUpdate");
			Physics.UpdateTriggers();
			MouseMessages();
			Broadcast("Update");
			RunRoutines();
			RunInvokes();
			foreach (var anim in Live<Animation>()) if (!anim.destroyed) anim.Sample();
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per frame here, whereas Unity calls it several times per frame,
			// once for each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			GUI.EndFrame();
			for (int i = 0; i < destroys.Count; i++)
			{
				if (destroys[i].Value > Time.time) continue;
				DestroyNow(destroys[i].Key);
				destroys.RemoveAt(i--);
			}
			Input.EndFrame();
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadScene(level);
			}
		}

		// Runs frames for the given seconds (game time when unpaced, wall clock when paced).
		public static void Run(float seconds)
		{
			if (Paced)
			{
				double end = clock.Elapsed.TotalSeconds + seconds;
				while (clock.Elapsed.TotalSeconds < end && !QuitRequested) Frame();
			}
			else
			{
				int frames = (int)Math.Round(seconds * FramesPerSecond);
				for (int i = 0; i < frames && !QuitRequested; i++) Frame();
			}
		}

		static GameObject _pressed;
		static void MouseMessages()
		{
			if (Input.GetMouseButtonDown(0) && Camera.main != null)
			{
				RaycastHit hit;
				_pressed = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity) ? hit.collider.gameObject : null;
				if (_pressed != null) Send(_pressed, "OnMouseDown");
			}
			else if (Input.GetMouseButton(0) && _pressed != null) Send(_pressed, "OnMouseDrag");
			if (Input.GetMouseButtonUp(0) && _pressed != null) { Send(_pressed, "OnMouseUp"); _pressed = null; }
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		/// <summary>
		/// No OnDestroy or OnDisable message reaches the destroyed scripts, unlike Unity.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			Changes++;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (var c in go.components) c.destroyed = true;
				go.transform.AttachTo(null);
				objects.Remove(go);
				go.destroyed = true;
				go.live = false;
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else
			{
				obj.destroyed = true;
				if (obj is Component c) c.gameObject.components.Remove(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var r = new Routine { owner = owner, root = routine, methodName = methodName, handle = new Coroutine() };
			r.stack.Push(routine);
			routines.Add(r);
			Step(r);
			return r.handle;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Routine, bool> which)
		{
			foreach (var r in routines.Where(r => r.owner == (object)owner && which(r))) r.done = true;
		}

		static void RunRoutines()
		{
			foreach (var r in routines.ToList())
			{
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; continue; }
				if (r.waitingOn != null ? !r.waitingOn.done : Time.time < r.waitUntil) continue;
				Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		// Moves a coroutine on to its next yield.
		static void Step(Routine r)
		{
			r.waitingOn = null;
			while (r.stack.Count > 0 && !r.done)
			{
				bool more;
				try { more = r.stack.Peek().MoveNext(); }
				catch (Exception e) { Report(e); r.done = true; return; }
				if (!more) { r.stack.Pop(); continue; }
				object y = r.stack.Peek().Current;
				if (y is WaitForSeconds w) { r.waitUntil = Time.time + w.seconds; return; }
				if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
				if (y is Coroutine c) { r.waitingOn = routines.FirstOrDefault(o => o.handle == c && !o.done); return; }
				r.waitUntil = 0;
				return;
			}
			r.done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay });
		}
		static void RunInvokes()
		{
			foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(i);
				if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method);
			}
		}

		// Back to a fresh start: no objects, time zero (for tests).
		public static void Reset()
		{
			foreach (var go in objects.ToList()) DestroyNow(go);
			routines.Clear(); invokes.Clear(); destroys.Clear();
			pendingLevel = -1; QuitRequested = false; LoadedLevel = -1;
			Time.time = 0; Time.timeScale = 1f; Time.frameCount = 0;
		}
	}
}

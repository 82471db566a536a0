// Stand-in for the Unity engine's player loop, run headless. Host side, not Unity API: host/ and tests/ drive the
// frames, the input, scene loading by name and world resets through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeItem> invokes = new List<InvokeItem>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		internal static int frameCount;

		/// <summary>Every Debug line written, in order.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>When true, Debug lines are kept in Log but not printed.</summary>
		public static bool Quiet;
		public static int QuitCount;

		class InvokeItem { public MonoBehaviour target; public string method; public float at; }

		// ---- host side ----

		public static void Reset() { Reset(null); }
		/// <summary>
		/// The screen size and system language are set to fixed values here, whereas Unity takes
		/// them from the device.
		/// </summary>
		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject g in all.ToList()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g, false);
			all.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); scenes.Clear();
			pendingLevel = null; frameCount = 0; QuitCount = 0; Log.Clear();
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = "";
			Application.systemLanguage = SystemLanguage.English;
			Screen.width = 1024; Screen.height = 768;
			if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
			PlayerPrefs.Unload();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>A GameObject kept out of the scene: no lifecycle, not found by Find; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject g = new GameObject(name);
			g.isPrefab = true;
			return g;
		}

		/// <summary>Creates the object inactive, lets wire fill it, then activates it (as a scene load does).</summary>
		public static GameObject Build(string name, Action<GameObject> wire)
		{
			GameObject g = new GameObject(name);
			g.SetActive(false);
			wire(g);
			g.SetActive(true);
			return g;
		}

		public static void Frames(int n, float dt = 1f / 30f) { for (int i = 0; i < n; i++) Frame(dt); }
		public static void RunSeconds(float seconds, float dt = 1f / 30f)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1e-5f) Frame(dt);
		}

		/// <summary>
		/// Each frame runs Start, Update, Invoke, coroutines, LateUpdate and end-of-frame
		/// coroutines, with the time step chosen by the caller. It never calls FixedUpdate, OnGUI
		/// or collision and trigger callbacks, which Unity's loop does.
		/// </summary>
		public static void Frame(float dt = 1f / 30f)
		{
			frameCount++;
			Time.Advance(dt);
			Input.BeginFrame();
			List<MonoBehaviour> scripts = LiveScripts();
			foreach (MonoBehaviour m in scripts)
				if (!m.started && m.isActiveAndEnabled && !m.destroyed && m.gameObject.live)
				{
					m.started = true;
					object r = CallMessage(m, "Start");
					if (r is IEnumerator) StartCoroutine(m, (IEnumerator)r);
				}
			foreach (MonoBehaviour m in scripts)
				if (m.started && m.isActiveAndEnabled && !m.destroyed && m.gameObject.live) CallMessage(m, "Update");
			RunInvokes();
			StepCoroutines(false);
			foreach (MonoBehaviour m in LiveScripts())
				if (m.started && m.isActiveAndEnabled && !m.destroyed && m.gameObject.live) CallMessage(m, "LateUpdate");
			StepCoroutines(true);
			RunDestroys();
			if (pendingLevel != null) LoadNow();
			Input.EndFrame();
		}

		// input: one simulated finger
		static Vector2 fingerAt;
		static GameObject pressedObject;

		public static Vector2 ScreenPointOf(GameObject go)
		{
			Vector3 p = go.transform.position;
			BoxCollider b = go.GetComponent<BoxCollider>();
			if (b != null) p = go.transform.TransformPoint(b.center);
			return Camera.main.WorldToScreenPoint(p);
		}

		public static void Press(GameObject go) { Press(ScreenPointOf(go)); }
		public static void Press(Vector2 screenPoint)
		{
			fingerAt = screenPoint;
			Input.SetTouch(screenPoint, TouchPhase.Began);
			pressedObject = HitObject(screenPoint);
			if (pressedObject != null) pressedObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			Frame();
		}
		public static void MoveTo(Vector2 screenPoint)
		{
			fingerAt = screenPoint;
			Input.SetTouch(screenPoint, TouchPhase.Moved);
			Frame();
		}
		public static void Stay(float seconds)
		{
			Input.SetTouch(fingerAt, TouchPhase.Stationary);
			RunSeconds(seconds);
		}
		/// <summary>
		/// On release, only OnMouseUpAsButton and OnClick are sent, and only when the finger lifts
		/// over the pressed object. Unity also sends OnMouseUp to the pressed object on every
		/// release and OnMouseDrag while it is held, which this stub never sends.
		/// </summary>
		public static void Release()
		{
			Input.SetTouch(fingerAt, TouchPhase.Ended);
			GameObject hit = HitObject(fingerAt);
			// NGUI's UICamera sends OnClick to the released object before the game's scripts see the tap
			if (pressedObject != null && hit == pressedObject)
			{
				hit.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				if (hit) hit.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
			pressedObject = null;
			Frame();
			Input.ClearTouches();
			Frame();
		}
		public static void Tap(GameObject go) { Tap(ScreenPointOf(go)); }
		public static void Tap(Vector2 screenPoint) { Press(screenPoint); Release(); }
		public static void Drag(Vector2 from, Vector2 to, int steps = 5)
		{
			Press(from);
			for (int i = 1; i <= steps; i++) MoveTo(Vector2.Lerp(from, to, i / (float)steps));
			Release();
		}
		/// <summary>Two fingers moving from (a0, b0) to (a1, b1), then lifted.</summary>
		public static void Pinch(Vector2 a0, Vector2 b0, Vector2 a1, Vector2 b1, int steps = 5)
		{
			Input.SetTouches(new[] { a0, b0 }, TouchPhase.Began);
			Frame();
			for (int i = 1; i <= steps; i++)
			{
				float t = i / (float)steps;
				Input.SetTouches(new[] { Vector2.Lerp(a0, a1, t), Vector2.Lerp(b0, b1, t) }, TouchPhase.Moved);
				Frame();
			}
			Input.ClearTouches();
			Frame();
		}
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

		static GameObject HitObject(Vector2 p)
		{
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(p), out hit, float.PositiveInfinity, ~(1 << 2))) return hit.transform.gameObject;
			return null;
		}

		// ---- objects ----

		internal static void Register(GameObject g) { all.Add(g); }
		internal static IEnumerable<GameObject> SceneObjects() { return all.Where(g => g.inScene).ToList(); }

		static List<MonoBehaviour> LiveScripts()
		{
			return all.Where(g => g.live).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => !m.destroyed).ToList();
		}

		internal static Dictionary<Component, bool> LiveStates(GameObject root)
		{
			var d = new Dictionary<Component, bool>();
			foreach (Transform t in root.transform.AllInHierarchy())
				foreach (Component c in t.gameObject.components) d[c] = t.gameObject.live;
			return d;
		}

		internal static void ApplyLiveStates(GameObject root, Dictionary<Component, bool> before)
		{
			foreach (Transform t in root.transform.AllInHierarchy().ToList())
				foreach (Component c in t.gameObject.components.ToList())
				{
					bool was; before.TryGetValue(c, out was);
					bool now = !c.destroyed && t.gameObject.live;
					if (now && !was) Wake(c);
					else if (!now && was) Sleep(c);
				}
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.destroyed || !m.gameObject.live) return;
			if (!m.awoken)
			{
				m.awoken = true;
				CallMessage(m, "Awake");
			}
			if (m.enabled && !m.onEnabled && !m.destroyed && m.gameObject.live)
			{
				m.onEnabled = true;
				CallMessage(m, "OnEnable");
			}
		}

		static void Sleep(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null) return;
			coroutines.RemoveAll(co => co.owner == m);
			if (m.onEnabled)
			{
				m.onEnabled = false;
				CallMessage(m, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour m)
		{
			if (m.enabled) Wake(m);
			else if (m.onEnabled)
			{
				m.onEnabled = false;
				CallMessage(m, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object o, float t)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void RunDestroys()
		{
			var due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-6f).ToList();
			foreach (var p in due) pendingDestroy.Remove(p);
			foreach (var p in due) if (p.Key) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object o) { DestroyNow(o, true); }
		static void DestroyNow(Object o, bool callbacks)
		{
			GameObject g = o as GameObject;
			if (g != null)
			{
				foreach (Transform t in g.transform.AllInHierarchy().ToList())
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c, callbacks);
				foreach (Transform t in g.transform.AllInHierarchy().ToList())
				{
					t.gameObject.destroyed = true;
					all.Remove(t.gameObject);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				if (comp is Transform) { DestroyNow(comp.gameObject, callbacks); return; }
				DestroyComponent(comp, callbacks);
				comp.gameObject.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool callbacks)
		{
			if (c.destroyed) return;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				coroutines.RemoveAll(co => co.owner == m);
				invokes.RemoveAll(i => i.target == m);
				if (callbacks && m.onEnabled) { m.onEnabled = false; CallMessage(m, "OnDisable"); }
				if (callbacks && m.awoken) CallMessage(m, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- scenes ----

		internal static void RequestLevel(string name) { pendingLevel = name; }

		static void LoadNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject g in all.Where(g => g.inScene && g.transform.parent == null && !g.keepOnLoad).ToList())
				if (!g.destroyed) DestroyNow(g);
			Application.loadedLevelName = name;
			Time.LevelLoaded();
			Action build;
			// A name with no registered scene gives an empty scene with no error, after the old
			// objects are destroyed. Unity reports an error for an unknown level instead.
			if (scenes.TryGetValue(name, out build)) build();
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0 && !x.IsGenericMethod);
			methods[key] = m;
			return m;
		}

		internal static object CallMessage(MonoBehaviour target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				// An exception thrown by a message leaves Frame and skips the rest of that frame.
				// Unity logs it and goes on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// ---- coroutines and Invoke ----

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = frameCount;
			if (!c.routine.MoveNext())
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			object w = c.routine.Current;
			c.waitingOn = w;
			if (w is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)w).seconds;
			else if (w is IEnumerator) c.waitingOn = StartCoroutine(c.owner, (IEnumerator)w);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (c.steppedFrame == frameCount) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			// Any other yielded value, WaitForFixedUpdate among them, resumes on the next frame
			// here. Unity resumes WaitForFixedUpdate only after the next fixed update.
			return true;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.live) { coroutines.Remove(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour m, string method, float time)
		{
			invokes.Add(new InvokeItem { target = m, method = method, at = Time.time + time });
		}

		static void RunInvokes()
		{
			foreach (InvokeItem i in invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
			{
				invokes.Remove(i);
				// as Unity's, an Invoke still calls a script whose object has been deactivated since
				if (!i.target.destroyed) CallMessage(i.target, i.method);
			}
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): the player loop and the host API (not part of Unity; game code never calls it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Does the Unity player's part: world reset, frames, scenes, input delivery. Used by the host and tests only.
	/// </summary>
	public static class Player
	{
		// ---- host settings and records
		/// <summary>Seconds per frame (unscaled).</summary>
		public static float FrameTime = 1f / 30f;
		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static iPhoneNetworkReachability InternetReachability = iPhoneNetworkReachability.NotReachable;
		/// <summary>Debug lines also go to standard output when true.</summary>
		public static bool Echo = true;
		/// <summary>True after Application.Quit() took effect (end of that frame). Settable so a test can go on.</summary>
		public static bool HasQuit { get; set; }
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Exceptions thrown by scripts during engine callbacks (also logged as errors).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static string PrefsPath { get; private set; }

		// ---- world state
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static double time, fixedTime, realtime;
		internal static float deltaTime, unscaledDelta, timeScale = 1f, fixedDelta = 0.02f;
		internal static int frameCount;
		internal static bool inFixed, quitRequested;
		internal static string loadedLevelName = "", pendingLevel;
		internal static int loadedLevel;
		internal static AsyncOperation pendingOp;

		internal class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; }

		// ================= host API =================
		/// <summary>Drops every object (no messages), resets time, scenes, input, records and host settings; PlayerPrefs come from prefsPath (null: memory only).</summary>
		public static void Reset(string prefsPath = null)
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); cameras.Clear();
			destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); scenes.Clear();
			time = fixedTime = realtime = 0; deltaTime = unscaledDelta = 0; timeScale = 1; fixedDelta = 0.02f; frameCount = 0;
			inFixed = quitRequested = false; HasQuit = false;
			loadedLevelName = ""; loadedLevel = 0; pendingLevel = null; pendingOp = null;
			Log.Clear(); OpenedUrls.Clear(); Exceptions.Clear(); AndroidJavaObject.Calls.Clear();
			FrameTime = 1f / 30f; ScreenWidth = 960; ScreenHeight = 640; Platform = RuntimePlatform.Android;
			InternetReachability = iPhoneNetworkReachability.NotReachable;
			Random.seed = 0;
			Input.Reset(); Physics.Reset(); Resources.Reset(); Application.Reset(); GUI.Reset();
			PrefsPath = prefsPath;
			PlayerPrefs.Reload();
		}

		/// <summary>Registers what a scene holds; its index is the registration order.</summary>
		public static void RegisterScene(string name, Action build)
		{
			int i = scenes.FindIndex(s => s.Key == name);
			if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
			else scenes.Add(new KeyValuePair<string, Action>(name, build));
		}
		internal static int SceneIndex(string name)
		{
			int i = scenes.FindIndex(s => s.Key == name);
			if (i < 0) { scenes.Add(new KeyValuePair<string, Action>(name, null)); i = scenes.Count - 1; }
			return i;
		}
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

		/// <summary>Loads the first scene now (no OnLevelWasLoaded, as in Unity).</summary>
		public static void LoadFirstScene(string name)
		{
			loadedLevel = SceneIndex(name);
			loadedLevelName = name;
			Action build = scenes[loadedLevel].Value;
			if (build != null) build();
		}

		/// <summary>Runs frames until that much unscaled time passed or the player quit; returns the number of frames.</summary>
		public static int Run(float seconds)
		{
			double end = realtime + seconds - 1e-7;
			int n = 0;
			while (!HasQuit && realtime < end) { Frame(); n++; }
			return n;
		}
		/// <summary>Runs frames until done() is true (checked before each frame), for at most maxSeconds of unscaled time.</summary>
		public static bool RunUntil(Func<bool> done, float maxSeconds)
		{
			double end = realtime + maxSeconds - 1e-7;
			while (!done())
			{
				if (HasQuit || realtime >= end) return done();
				Frame();
			}
			return true;
		}

		/// <summary>NGUI's tap: OnPress(true), OnPress(false), OnClick() (inactive objects get nothing).</summary>
		public static void Tap(GameObject go)
		{
			Press(go, true);
			Press(go, false);
			if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		public static void Press(GameObject go, bool pressed)
		{
			if (go != null) go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
		/// <summary>GetKeyDown is true during the next frame, GetKeyUp the frame after.</summary>
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }
		/// <summary>Sends OnApplicationPause(paused) to every behaviour of the active objects.</summary>
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

		/// <summary>
		/// Creates a root object with a T whose null serialized GameObject/Component fields are first filled with blank
		/// child objects named after the fields (before Awake runs), and so on for the blank children's own components,
		/// three levels deep. setUp, when given, runs before the object wakes, as a scene's or prefab's other values and
		/// components are there before Awake and OnEnable.
		/// </summary>
		public static T Create<T>(string name, Action<T> setUp = null) where T : Component { return Create<T>(name, setUp, true); }
		/// <summary>The same, left inactive unless asked otherwise.</summary>
		public static T Create<T>(string name, bool active) where T : Component { return Create<T>(name, null, active); }
		static T Create<T>(string name, Action<T> setUp, bool active) where T : Component
		{
			GameObject go = new GameObject(name, true, false);
			T c = go.AddComponent<T>();
			Fill(c, 3);
			if (setUp != null) setUp(c);
			go.SetActive(active);
			return c;
		}
		static void Fill(Component c, int depth)
		{
			if (depth == 0) return;
			foreach (FieldInfo f in Serialization.SerializedFields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (ft != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract)) continue;
				if ((Object)f.GetValue(c) != null) continue;
				GameObject child = new GameObject(f.Name);
				child.transform.SetParent(c.transform, false);
				Component added = ft == typeof(GameObject) || ft == typeof(Transform) ? null : child.GetComponent(ft) ?? child.AddComponent(ft);
				f.SetValue(c, ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)added);
				if (added != null) Fill(added, depth - 1);
			}
		}

		/// <summary>
		/// Takes a root object that never woke out of the scene and makes it an active prefab asset: no lifecycle, not
		/// found by Find; Instantiate makes live clones of it.
		/// </summary>
		public static T Prefab<T>(T component) where T : Component
		{
			ToTemplate(component.gameObject);
			component.gameObject.SetActive(true);
			return component;
		}
		static void ToTemplate(GameObject go)
		{
			go.inScene = false;
			objects.Remove(go);
			foreach (Component c in go.components) Unregister(c);
			foreach (Transform t in go.transform.children) ToTemplate(t.gameObject);
		}

		/// <summary>Live scene objects (not destroyed), in creation order.</summary>
		public static GameObject[] AllObjects() { return objects.FindAll(g => !g.destroyed).ToArray(); }

		// ================= the frame =================
		public static void Frame()
		{
			frameCount++;
			realtime += FrameTime;
			unscaledDelta = FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			Input.BeginFrame();
			StartPass();
			while (fixedDelta > 0 && fixedTime + fixedDelta <= time + 1e-7)
			{
				// Objects made in the previous step (a trigger's spawn) start before this one.
				StartPass();
				fixedTime += fixedDelta;
				inFixed = true;
				try
				{
					Pass("FixedUpdate");
					Physics.Step(fixedDelta);
					Resume(c => c.waitFor is WaitForFixedUpdate);
				}
				finally { inFixed = false; }
			}
			StartPass();
			Pass("Update");
			Resume(ReadyAfterUpdate);
			RunInvokes();
			Pass("LateUpdate");
			Resume(c => c.waitFor is WaitForEndOfFrame);
			ProcessDestroys();
			ProcessLevelLoad();
			if (quitRequested)
			{
				quitRequested = false;
				SendToAll("OnApplicationQuit", null);
				HasQuit = true;
			}
		}

		static void StartPass()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.awoken && !b.destroyed && b.enabledSelf && b.m_gameObject.Live)
				{
					b.started = true;
					Call(b, "Start", null);
				}
		}
		static void Pass(string msg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.enabledSelf && b.m_gameObject.Live) Call(b, msg, null);
		}
		static void SendToAll(string msg, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.m_gameObject.Live) Call(b, msg, arg);
		}

		// ================= lifecycle =================
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			else if (c is Collider) colliders.Add((Collider)c);
			else if (c is Rigidbody) bodies.Add((Rigidbody)c);
			else if (c is Camera) cameras.Add((Camera)c);
		}
		static void Unregister(Component c)
		{
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			else if (c is Collider) colliders.Remove((Collider)c);
			else if (c is Rigidbody) bodies.Remove((Rigidbody)c);
			else if (c is Camera) cameras.Remove((Camera)c);
		}

		/// <summary>Awake (once) and OnEnable for a component whose object is live.</summary>
		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.m_gameObject.Live) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake", null);
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabledSelf && !b.enableCalled && !b.destroyed && b.m_gameObject.Live)
			{
				b.enableCalled = true;
				if (b is MonoBehaviour) Call(b, "OnEnable", null);
			}
		}

		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.Live;
			if (now == was) return;
			if (now) Activate(go); else Deactivate(go);
		}
		static void Activate(GameObject go)
		{
			if (!go.Live) return;
			foreach (Component c in go.components.ToArray()) if (c.m_gameObject == go) Wake(c);
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf && !t.gameObject.destroyed) Activate(t.gameObject);
		}
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.enableCalled)
				{
					b.enableCalled = false;
					if (b is MonoBehaviour) Call(b, "OnDisable", null);
				}
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf && !t.gameObject.destroyed) Deactivate(t.gameObject);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b.destroyed || !b.awoken || b.m_gameObject == null || !b.m_gameObject.Live) return;
			if (b.enabledSelf && !b.enableCalled) { b.enableCalled = true; if (b is MonoBehaviour) Call(b, "OnEnable", null); }
			else if (!b.enabledSelf && b.enableCalled) { b.enableCalled = false; if (b is MonoBehaviour) Call(b, "OnDisable", null); }
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.Live) Deactivate(go);
				DestroyTree(go);
				go.transform.AttachTo(null);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component) DestroyComponent((Component)o, true);
			else o.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray()) DestroyComponent(c, false);
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
			go.destroyed = true;
			objects.Remove(go);
		}
		static void DestroyComponent(Component c, bool alone)
		{
			if (c.destroyed) return;
			Behaviour b = c as Behaviour;
			if (b != null && b.enableCalled)
			{
				b.enableCalled = false;
				if (b is MonoBehaviour) Call(b, "OnDisable", null);
			}
			if (c.awoken && c is MonoBehaviour && c.m_gameObject.inScene) Call(c, "OnDestroy", null);
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
			{
				StopCoroutines(m, x => true);
				invokes.RemoveAll(i => i.owner == (object)m);
			}
			c.destroyed = true;
			Unregister(c);
			if (alone) c.m_gameObject.components.Remove(c);
		}
		static void ProcessDestroys()
		{
			if (destroyQueue.Count == 0) return;
			List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => e.Value <= time + 1e-7);
			destroyQueue.RemoveAll(e => e.Value <= time + 1e-7);
			foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
		}

		// ================= scenes =================
		internal static void RequestLevel(string name, AsyncOperation op)
		{
			pendingLevel = name;
			pendingOp = op;
		}
		static void ProcessLevelLoad()
		{
			if (pendingLevel == null || (pendingOp != null && !pendingOp.allowSceneActivation)) return;
			string name = pendingLevel;
			AsyncOperation op = pendingOp;
			pendingLevel = null; pendingOp = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => e.Key == null);
			int level = SceneIndex(name);
			loadedLevel = level;
			loadedLevelName = name;
			Action build = scenes[level].Value;
			if (build != null)
			{
				try { build(); } catch (Exception ex) { Debug.LogException(ex); }
			}
			if (op != null) op.done = true;
			SendToAll("OnLevelWasLoaded", level);
		}

		// ================= messages =================
		static readonly Dictionary<(Type, string, Type, bool), MethodInfo> methodCache = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		/// <summary>
		/// Method by name on the most-derived type walking up to MonoBehaviour, any visibility, with 0 or 1 parameter
		/// (the one taking argType when given, else the parameterless one, else a 1-parameter one).
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, Type argType, bool engine)
		{
			var key = (type, name, argType, engine);
			if (engine) argType = argType ?? typeof(void);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null, exact = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) { if (none == null) none = m; }
					else if (ps.Length == 1)
					{
						if (one == null) one = m;
						if (exact == null && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) exact = m;
					}
				}
			found = engine ? exact ?? (argType == typeof(void) ? none : null) : exact ?? none ?? one;
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message on one component if it has it; an IEnumerator result starts as a coroutine.</summary>
		internal static bool Call(Component c, string name, object arg, bool engine = true)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return false;
			MethodInfo m = FindMethod(c.GetType(), name, arg == null ? null : arg.GetType(), engine);
			if (m == null) return false;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				object v = arg;
				if (v != null && !pt.IsInstanceOfType(v))
				{
					try { v = Convert.ChangeType(v, pt); }
					catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong parameter"); return true; }
				}
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				args = new object[] { v };
			}
			try
			{
				object r = m.Invoke(c, args);
				IEnumerator e = r as IEnumerator;
				if (e != null) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
			return true;
		}

		/// <summary>SendMessage on one object: every script (disabled ones too), active objects only.</summary>
		internal static bool Deliver(GameObject go, string name, object arg, bool engine = false)
		{
			if (go == null || !go.Live) return false;
			Type at = arg == null ? null : arg.GetType();
			if (!go.components.Exists(c => c is MonoBehaviour && FindMethod(c.GetType(), name, at, engine) != null)) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) any |= Call(c, name, arg, engine);
			return any;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			return null;
		}

		// ================= coroutines =================
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.m_gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner; c.routine = routine; c.methodName = name;
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			while (!c.finished)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; }
				if (c.finished) return;
				if (!more) { End(new List<Coroutine> { c }); return; }
				object y = c.routine.Current;
				c.waitFor = y;
				c.yieldFrame = frameCount;
				c.yieldStamp = stamp;
				if (y is WaitForSeconds) c.waitUntil = time + ((WaitForSeconds)y).seconds;
				else if (y is IEnumerator)
				{
					Coroutine child = StartCoroutine(c.owner, (IEnumerator)y, null);
					c.waitFor = child;
					if (child == null || child.finished) continue;
				}
				else if (y is Coroutine && ((Coroutine)y).finished) continue;
				return;
			}
		}
		static void End(List<Coroutine> ended)
		{
			foreach (Coroutine c in ended) { c.finished = true; coroutines.Remove(c); }
			foreach (Coroutine c in ended)
				foreach (Coroutine w in coroutines.ToArray())
					if (!w.finished && w.waitFor == (object)c) Step(w);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			List<Coroutine> l = coroutines.FindAll(c => c.owner == (object)owner && !c.finished && which(c));
			if (l.Count > 0) End(l);
		}
		static int stamp;
		/// <summary>Resumes the ready ones; those that yield again during this pass wait for the next one.</summary>
		static void Resume(Predicate<Coroutine> ready)
		{
			int s = ++stamp;
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.finished && c.yieldStamp != s && ready(c)) Step(c);
		}
		static bool ReadyAfterUpdate(Coroutine c)
		{
			object w = c.waitFor;
			if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return false;
			if (w is Coroutine) return ((Coroutine)w).finished;
			if (c.yieldFrame >= frameCount) return false;
			if (w is WaitForSeconds) return time >= c.waitUntil - 1e-7;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		// ================= Invoke =================
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner; e.method = method; e.due = time + Math.Max(0f, delay); e.rate = rate;
			invokes.Add(e);
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || time < e.due - 1e-7) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (e.rate < 0) invokes.Remove(e);
				else e.due += Math.Max(e.rate, 1e-4f);
				MethodInfo m = FindMethod(e.owner.GetType(), e.method, null, true);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else Call(e.owner, e.method, null);
			}
		}

		// ================= log =================
		internal static void Write(string line)
		{
			Log.Add(line);
			if (Echo) Console.Out.WriteLine(line);
		}
	}
}

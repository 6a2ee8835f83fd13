// Not Unity's: the host-side API of this engine stand-in. The host (the example, a test) registers
// scenes, loads them, steps frames and queues input; this class runs the game's components the way
// Unity does (lifecycle, messages, coroutines, invokes, destruction, level loads, GUI passes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public struct Draw
	{
		public string kind, text, texture;
		public Rect rect;
		public Vector3 from, to;
		public float radius;
		public Color color;

		public override string ToString() { return kind + " " + (text ?? texture) + " " + rect; }
	}

	public static class Host
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }
		private class Load { public string name; public bool additive; public AsyncOperation op; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		private static readonly List<Component> pendingWake = new List<Component>();
		private static readonly List<Load> loads = new List<Load>();
		private static readonly List<string> sceneNames = new List<string>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		private static int building;

		internal static double time, realTime, fixedTime, levelLoadTime;
		internal static float deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
		internal static bool inFixedUpdate;
		internal static int frame;
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static Vector2 mouseGui;
		internal static bool mouseDown, mouseUp, clickUsed;
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static string typed;
		internal static float? slid;
		internal static List<Draw> drawing = new List<Draw>();

		/// <summary>What the last frame's OnGUI passes drew.</summary>
		public static List<Draw> Draws = new List<Draw>();
		/// <summary>What the last DrawGizmos call drew.</summary>
		public static List<Draw> Gizmos = new List<Draw>();
		public static readonly List<string> Log = new List<string>(), Errors = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>(), ClipsPlayedAtPoint = new List<string>();
		public static bool QuitCalled, Echo;
		public static int Breaks;
		public static string LoadedLevelName = string.Empty;
		public static int LoadedLevel;

		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static bool FullScreen, IsEditor, MultiTouch;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "Player", "Data");
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "Persistent");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Clears every object, scene, timer, pref and queued input, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); pendingWake.Clear(); loads.Clear();
			scenes.Clear(); sceneNames.Clear(); prefs.Clear(); Resources.cache.Clear(); Social.Reset();
			time = realTime = fixedTime = levelLoadTime = 0; deltaTime = 0; timeScale = 1; frame = 0; building = 0;
			Log.Clear(); Errors.Clear(); OpenedUrls.Clear(); ClipsPlayedAtPoint.Clear(); Draws.Clear(); Gizmos.Clear();
			QuitCalled = false; Breaks = 0; LoadedLevelName = string.Empty; LoadedLevel = 0;
			ClearInput(); keysHeld.Clear(); axes.Clear(); buttons.Clear();
			GUI.color = Color.white; GUI.focused = string.Empty; QualitySettings.currentLevel = QualityLevel.Good;
			Directory.CreateDirectory(DataPath);
			Directory.CreateDirectory(PersistentDataPath);
		}

		/// <summary>Registers a scene: the builder creates its objects and sets their fields; their
		/// Awake and OnEnable run after it returns, as after deserializing.</summary>
		public static void Scene(string name, Action builder)
		{
			if (!scenes.ContainsKey(name)) sceneNames.Add(name);
			scenes[name] = builder;
		}

		/// <summary>Loads a registered scene now, as the player does with the first scene.</summary>
		public static void LoadScene(string name) { LoadNow(name, false); }

		/// <summary>Creates objects as a scene would: Awake and OnEnable wait until the builder returns.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building > 0) return;
			Component[] wake = pendingWake.ToArray();
			pendingWake.Clear();
			foreach (Component c in wake)
				if (c is MonoBehaviour mb && c.go.live) Wake(mb);
		}

		/// <summary>A prefab: an asset object outside the scene, never updated, for Instantiate.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		public static void Step() { Step(1f / 60f); }

		/// <summary>Runs one frame of dt real seconds (scaled by Time.timeScale for game time).</summary>
		public static void Step(float dt)
		{
			frame++;
			realTime += dt;
			// Unity caps both a frame's deltaTime and its catch-up fixed steps at
			// Time.maximumDeltaTime. Neither is capped here, so Step(1) at scale 1 gives a
			// deltaTime of 1 and then fifty FixedUpdates of 0.02.
			deltaTime = dt * timeScale;
			time += deltaTime;
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.enabled && mb.awoken && !mb.started && mb.go.live)
				{
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			while (fixedTime + fixedDeltaTime <= time + 1e-7)
			{
				fixedTime += fixedDeltaTime;
				inFixedUpdate = true;
				Broadcast("FixedUpdate");
				foreach (GameObject go in Live())
					if (go.rigidbody) go.transform.position += go.rigidbody.velocity * fixedDeltaTime;
				inFixedUpdate = false;
			}
			Broadcast("Update");
			RunCoroutines(false);
			RunInvokes();
			Broadcast("LateUpdate");
			drawing = new List<Draw>();
			// OnGUI runs once per frame here. Unity calls it several times per frame, at least for
			// layout and repaint, so here a Button answers a queued click in this single pass.
			Broadcast("OnGUI");
			Draws = drawing;
			RunCoroutines(true);
			foreach (var d in destroys.ToArray())
				if (d.Value <= time + 1e-7)
				{
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			foreach (Load load in loads.ToArray())
			{
				loads.Remove(load);
				LoadNow(load.name, load.additive);
				load.op.isDone = true;
			}
			ClearInput();
		}

		/// <summary>Steps frames of dt until seconds of real time have passed.</summary>
		public static void Run(float seconds, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
		}

		public static void Press(KeyCode key) { keysHeld.Add(key); keysDown.Add(key); }
		public static void Release(KeyCode key) { keysHeld.Remove(key); keysUp.Add(key); }
		/// <summary>Moves the mouse, in GUI coordinates (origin top left).</summary>
		public static void MoveMouse(float x, float y) { mouseGui = new Vector2(x, y); }
		/// <summary>A press and release at x, y (GUI coordinates) during the next frame.</summary>
		public static void Click(float x, float y) { MoveMouse(x, y); mouseDown = mouseUp = true; }
		public static void Click(Rect r) { Click(r.x + r.width / 2, r.y + r.height / 2); }
		public static void Touch(Touch touch) { touches.Add(touch); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool down) { if (down) buttons.Add(name); else buttons.Remove(name); }
		/// <summary>The next GUI.TextField drawn returns this text.</summary>
		public static void TypeText(string text) { typed = text; }
		/// <summary>The next GUI.HorizontalSlider drawn returns this value.</summary>
		public static void Slide(float value) { slid = value; }

		/// <summary>Runs the editor's gizmo pass on every live component and returns what it drew.</summary>
		public static List<Draw> DrawGizmos(bool selected)
		{
			drawing = new List<Draw>();
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				Call(mb, "OnDrawGizmos", null, false);
				if (selected) Call(mb, "OnDrawGizmosSelected", null, false);
			}
			Gizmos = drawing;
			return Gizmos;
		}

		/// <summary>The last frame's draw of this text or texture, if any.</summary>
		public static Draw? Find(string textOrTexture)
		{
			int i = Draws.FindIndex(d => d.text == textOrTexture || d.texture == textOrTexture);
			return i < 0 ? (Draw?)null : Draws[i];
		}

		private static void ClearInput()
		{
			keysDown.Clear(); keysUp.Clear(); mouseDown = mouseUp = clickUsed = false; touches.Clear(); typed = null; slid = null;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void MakeAsset(GameObject go)
		{
			foreach (Transform t in go.transform.Hierarchy())
			{
				t.go.isAsset = true;
				objects.Remove(t.go);
				pendingWake.RemoveAll(c => c.go == t.go);
			}
		}

		/// <summary>Every active object in the scene.</summary>
		public static List<GameObject> Live() { return objects.FindAll(g => g.live); }

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		private static void Broadcast(string method)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.live)
				{
					GUILayout.Begin();
					Call(mb, method, null, false);
				}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!go.GetComponent(rc.m_Type0)) AddComponent(go, rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(type);
			if (c is MonoBehaviour) SetSerializedDefaults(c, 0);
			go.Attach(c);
			if (!go.isAsset) WakeOrDefer(c);
			return c;
		}

		/// <summary>Inside a Build the component wakes when the builder returns; otherwise now.</summary>
		private static void WakeOrDefer(Component c)
		{
			if (building > 0) pendingWake.Add(c);
			else if (c is MonoBehaviour mb && c.go.live) Wake(mb);
		}

		/// <summary>Unity's serializer gives serialized fields an empty array, an empty string or a new
		/// serializable object in place of null.</summary>
		private static void SetSerializedDefaults(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					if (ft.IsArray) f.SetValue(target, System.Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft == typeof(string)) f.SetValue(target, string.Empty);
					else if (depth < 3 && IsPlainSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object value = Activator.CreateInstance(ft);
						SetSerializedDefaults(value, depth + 1);
						f.SetValue(target, value);
					}
				}
		}

		private static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? string.Empty).StartsWith("System", StringComparison.Ordinal);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake", null, false);
			if (mb.enabled && mb.go.live && !mb.destroyed) Call(mb, "OnEnable", null, false);
		}

		internal static void Activated(GameObject go, bool value)
		{
			if (go.isAsset || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (value)
				{
					if (building > 0 && !mb.awoken) continue;
					if (!mb.awoken) Wake(mb);
					else if (mb.enabled) Call(mb, "OnEnable", null, false);
				}
				else
				{
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null, false);
					coroutines.RemoveAll(co => co.owner == mb);
				}
			}
		}

		/// <summary>Calls a method by name (public or not) with 0 or 1 argument; an IEnumerator result
		/// starts as a coroutine. Returns whether the behaviour has such a method.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo[] methods = Methods(mb.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo m = null;
			object[] args = null;
			foreach (MethodInfo candidate in methods)
			{
				ParameterInfo[] ps = candidate.GetParameters();
				if (ps.Length == 1 && hasValue && TryConvert(value, ps[0].ParameterType, out object arg)) { m = candidate; args = new[] { arg }; break; }
				if (ps.Length == 0 && m == null) m = candidate;
			}
			if (m == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong arguments");
				return true;
			}
			try
			{
				if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		private static bool TryConvert(object value, Type type, out object result)
		{
			result = value;
			if (value == null) { result = type.IsValueType ? Activator.CreateInstance(type) : null; return true; }
			if (type.IsInstanceOfType(value)) return true;
			if (value is IConvertible && type.IsPrimitive) { result = Convert.ChangeType(value, type); return true; }
			return false;
		}

		private static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			co.frame = frame;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
			if (!more) { co.done = true; return; }
			co.wait = co.routine.Current;
			if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.owner || !co.owner.go.live) { coroutines.Remove(co); continue; }
				if (!coroutines.Contains(co) || !Ready(co, endOfFrame)) continue;
				Advance(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		private static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.frame >= frame) return false;
			if (co.wait is WaitForSeconds) return time >= co.until - 1e-6;
			if (co.wait is AsyncOperation op) return op.isDone;
			if (co.wait is Coroutine other) return other.done;
			return true;
		}

		private static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!inv.owner) { invokes.Remove(inv); continue; }
				if (!inv.owner.go.live || time < inv.at - 1e-6) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
				if (!Call(inv.owner, inv.method, null, false)) Debug.LogError("Trying to Invoke method: " + inv.method + " couldn't be called.");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new KeyValuePair<Object, double>(obj, time + delay)); }

		/// <summary>
		/// Objects are only flagged and taken off the lists. No OnDisable or OnDestroy is sent,
		/// unlike Unity, which sends both to the active behaviours it destroys.
		/// </summary>
		private static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Transform t in go.transform.Hierarchy())
				{
					t.go.destroyed = true;
					foreach (Component c in t.go.components) c.destroyed = true;
					objects.Remove(t.go);
				}
				if (go.transform.parent) go.transform.parent = null;
			}
			else if (obj is Component c && !(c is Transform))
			{
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			Load load = new Load { name = name, additive = additive, op = new AsyncOperation() };
			loads.Add(load);
			return load.op;
		}

		private static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.transform.parent && !go.keepOnLoad) DestroyNow(go);
				LoadedLevelName = name;
				LoadedLevel = sceneNames.IndexOf(name);
				levelLoadTime = time;
			}
			Build(scenes[name]);
			if (!additive)
				foreach (MonoBehaviour mb in LiveBehaviours()) Call(mb, "OnLevelWasLoaded", LoadedLevel, true);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = rotation ?? src.transform.rotation;
			foreach (object copied in new List<object>(map.Values))
				if (copied is Component c && !(c is Transform)) RemapFields(c, map);
			foreach (Transform t in root.transform.Hierarchy())
				foreach (Component c in t.go.components.ToArray()) WakeOrDefer(c);
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			if (parent) go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)c.ShallowCopy();
				go.Attach(copy);
				copy.OnCopied();
				map[c] = copy;
			}
			foreach (Transform child in src.transform.ChildList()) CloneTree(child.go, go.transform, map);
			return go;
		}

		private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		private static void RemapFields(object target, Dictionary<object, object> map)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(target);
					object remapped = Remap(value, map);
					if (!ReferenceEquals(value, remapped)) f.SetValue(target, remapped);
				}
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string) return value;
			if (map.TryGetValue(value, out object mapped)) return mapped;
			if (value is Object) return value;
			if (value is System.Array array && !array.GetType().GetElementType().IsPrimitive)
			{
				System.Array copy = (System.Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (IsPlainSerializable(value.GetType()))
			{
				object copy = memberwiseClone.Invoke(value, null);
				map[value] = copy;
				RemapFields(copy, map);
				return copy;
			}
			return value;
		}
	}
}

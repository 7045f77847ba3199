// Stand-in for Unity's engine: the player loop, messages, Instantiate, coroutines and scene loading,
// with the static Time, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal struct PendingDestroy { public Object target; public float at; public bool delayed; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<PendingDestroy> destroys = new List<PendingDestroy>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<string> sceneOrder = new List<string>();
		internal static string pendingLoad;
		internal static bool building;
		internal static int frame, orderCounter;
		static float fixedTime;

		internal static int NextOrder() { return ++orderCounter; }

		internal static IEnumerable<GameObject> ActiveObjects() {
			return objects.Where(g => g.InScene && g.activeInHierarchy).ToList();
		}
		internal static IEnumerable<Object> FindAll(Type type) {
			if (type == typeof(GameObject)) return ActiveObjects();
			return ActiveObjects().SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
		}

		static bool Live(MonoBehaviour s) {
			return !s.destroyed && s.awoken && s.isEnabled && s.gameObject.InScene && s.gameObject.activeInHierarchy;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The instance methods of that name declared in script classes, most derived first.</summary>
		internal static MethodInfo[] Methods(Type type, string name) {
			MethodInfo[] found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
						&& !list.Any(o => o.GetParameters().Select(p => p.ParameterType).SequenceEqual(m.GetParameters().Select(p => p.ParameterType))))
						list.Add(m);
			return methodCache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls the method on each script of the object; true when one received it.</summary>
		internal static bool Send(GameObject go, string name, object value, bool hasValue) {
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (var c in go.components.OfType<MonoBehaviour>().ToList()) {
				if (c.destroyed) continue;
				var ms = Methods(c.GetType(), name);
				var withValue = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
				var without = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
				var m = hasValue ? withValue ?? without : without ?? withValue;
				if (m == null) continue;
				received = true;
				var ps = m.GetParameters();
				object arg = ps.Length == 1 ? (value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null)) : null;
				Invoke(c, m, ps.Length == 1 ? new[] { arg } : null);
			}
			return received;
		}

		internal static void Invoke(MonoBehaviour target, MethodInfo m, object[] args) {
			try {
				var result = m.Invoke(target, args);
				if (result is IEnumerator e) StartCoroutine(target, e);
			} catch (TargetInvocationException ex) {
				Host.Fault(ex.InnerException);
			}
		}

		static void Call(MonoBehaviour s, string name) {
			var m = Methods(s.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m != null) Invoke(s, m, null);
		}

		// ---- components and activation ----
		internal static Component AddComponent(GameObject go, Type type, bool wake) {
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in rc.types)
					if (go.GetComponent(t) == null) AddComponent(go, t, wake);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour s) {
				FillSerialized(s, type);
				scripts.Add(s);
				if (wake && !building && go.InScene && go.activeInHierarchy) Wake(s);
			}
			return c;
		}

		static void Wake(MonoBehaviour s) {
			if (s.awoken) return;
			s.awoken = true;
			// Only Awake runs here; Unity also calls OnEnable on an enabled script right after
			// Awake, which this stub never does.
			Call(s, "Awake");
		}

		/// <summary>Awakes the scripts of the tree that are now active and have not been awoken.</summary>
		internal static void WakeTree(GameObject go) {
			if (building || !go.InScene) return;
			foreach (var t in go.transform.SelfAndDescendants().ToList())
				if (t.gameObject.activeInHierarchy)
					foreach (var s in t.gameObject.components.OfType<MonoBehaviour>().ToList())
						if (!s.destroyed) Wake(s);
		}

		internal static void ActivationChanged(GameObject go, bool wasActive) {
			if (!wasActive && go.activeInHierarchy) WakeTree(go);
			// Deactivation here only drops coroutines; Unity would also send OnDisable to the
			// scripts, which this stub does not.
			if (wasActive && !go.activeInHierarchy)
				coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
		}

		static bool IsSerialized(FieldInfo f) {
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static IEnumerable<FieldInfo> ScriptFields(Type type) {
			for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static bool IsSerializableClass(Type t) {
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
				&& !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly;
		}

		/// <summary>What Unity's serializer gives a new script: no null strings, arrays, lists or serializable classes.</summary>
		static void FillSerialized(object target, Type type) {
			foreach (var f in ScriptFields(type)) {
				if (f.GetValue(target) != null) continue;
				var ft = f.FieldType;
				object v = null;
				if (ft == typeof(string)) v = string.Empty;
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
				else if (IsSerializableClass(ft)) { v = Activator.CreateInstance(ft); FillSerialized(v, ft); }
				if (v != null) f.SetValue(target, v);
			}
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			var srcGo = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(srcGo.transform, null, map);
			copy.name = srcGo.name + "(Clone)";
			foreach (var pair in map.ToList())
				if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			WakeTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(src.gameObject.name) { tag = src.gameObject.tag, layer = src.gameObject.layer, isStatic = src.gameObject.isStatic };
			go.activeSelf = src.gameObject.activeSelf;
			map[src.gameObject] = go;
			map[src] = go.transform;
			go.transform.parentT = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = src.localPosition;
			go.transform.localRotation = src.localRotation;
			go.transform.localScale = src.localScale;
			foreach (var c in src.gameObject.components)
				if (!(c is Transform) && !c.destroyed) {
					var nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.gameObject = go;
					go.components.Add(nc);
					if (nc is MonoBehaviour s) scripts.Add(s);
					map[c] = nc;
				}
			foreach (var child in src.children.ToList()) CopyTree(child, go.transform, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			if (src is Transform) return;
			if (src is Behaviour b) ((Behaviour)dst).isEnabled = b.isEnabled;
			bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
			IEnumerable<FieldInfo> fields;
			if (engineType) {
				var list = new List<FieldInfo>();
				for (var t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				fields = list;
			} else fields = ScriptFields(src.GetType());
			foreach (var f in fields) f.SetValue(dst, CloneValue(f.GetValue(src), map));
			dst.OnCloned();
		}

		static object CloneValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (v is Array a) {
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) nl.Add(CloneValue(e, map));
				return nl;
			}
			if (IsSerializableClass(t) || t.Assembly == typeof(Object).Assembly) {
				var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, CloneValue(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine };
			// When the owner is inactive or destroyed, the coroutine is marked done without
			// running a step and without any message, while Unity refuses it with a logged error.
			if (owner.gameObject.activeInHierarchy && !owner.destroyed) Advance(c);
			else c.done = true;
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Advance(Coroutine c) {
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception ex) { Host.Fault(ex); more = false; }
			if (!more) { c.done = true; return; }
			c.waitOn = c.routine.Current;
			c.resumeFrame = frame + 1;
			if (c.waitOn is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (var c in coroutines.ToList()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				bool ready;
				if (c.waitOn is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (c.waitOn is WaitForSeconds) ready = frame >= c.resumeFrame && Time.time >= c.resumeAt;
				else if (c.waitOn is Coroutine inner) ready = inner.done;
				else ready = frame >= c.resumeFrame;
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- the loop ----
		static void StartPending() {
			foreach (var s in scripts.ToList())
				if (!s.started && Live(s)) { s.started = true; Call(s, "Start"); }
		}

		static void CallAll(string name) {
			foreach (var s in scripts.ToList())
				if (s.started && Live(s)) Call(s, name);
		}

		internal static void Step(float dt) {
			frame++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Input.NewFrame();
			StartPending();
			float frameDelta = Time.deltaTime, frameTime = Time.time;
			while (fixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f) {
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Simulate();
				StartPending();
			}
			Time.time = frameTime;
			Time.deltaTime = frameDelta;
			CallAll("Update");
			RunCoroutines(false);
			Animation.AdvanceAll(Time.deltaTime);
			AudioSource.AdvanceAll(dt);
			NavMeshAgent.AdvanceAll(Time.deltaTime);
			CallAll("LateUpdate");
			GUI.BeginFrame();
			foreach (var s in scripts.ToList())
				if (s.started && Live(s)) { GUI.BeginScript(); Call(s, "OnGUI"); }
			RunCoroutines(true);
			ProcessDestroys();
			if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadNow(n); }
		}

		internal static void ProcessDestroys() {
			var due = destroys.Where(d => !d.delayed || Time.time >= d.at).ToList();
			destroys.RemoveAll(d => due.Contains(d));
			foreach (var d in due) DestroyNow(d.target);
		}

		internal static void DestroyNow(Object o) {
			if (o == null) return;
			// Objects are only flagged and dropped from the lists, and no OnDisable or OnDestroy
			// is sent, whereas Unity calls OnDestroy on each script of a destroyed object.
			if (o is GameObject go) {
				foreach (var t in go.transform.SelfAndDescendants().ToList()) {
					t.gameObject.destroyed = true;
					foreach (var c in t.gameObject.components) c.destroyed = true;
				}
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				objects.RemoveAll(g => g.destroyed);
				scripts.RemoveAll(s => s.destroyed);
			} else if (o is Transform tr) {
				DestroyNow(tr.gameObject);
			} else if (o is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				if (c is MonoBehaviour s) scripts.Remove(s);
			} else o.destroyed = true;
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		internal static void LoadNow(string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var g in objects.Where(g => g.transform.parentT == null && !g.keep && !g.prefab).ToList()) DestroyNow(g);
			destroys.RemoveAll(d => d.target.destroyed);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			// Every scene gets this same ambient light here, unlike Unity, where each scene brings
			// its own render settings.
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			Host.Log("Loaded scene " + name);
			building = true;
			try { build(); } finally { building = false; }
			foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) WakeTree(g);
		}

		internal static void Reset() {
			foreach (var g in objects.ToList()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); scripts.Clear(); coroutines.Clear(); destroys.Clear();
			scenes.Clear(); sceneOrder.Clear();
			pendingLoad = null; building = false; frame = 0; fixedTime = 0f;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get { return Engine.frame; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever the machine, whereas Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }
		public static void LoadLevel(int index) { if (index >= 0 && index < Engine.sceneOrder.Count) LoadLevel(Engine.sceneOrder[index]); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return levelName != null && Engine.scenes.ContainsKey(levelName); }
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Log("Warning: " + message); }
		/// <summary>
		/// The context object is ignored here; in Unity it ties the console message to that object.
		/// </summary>
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.Log("Error: " + message); }
	}

	/// <summary>No editor here: gizmo calls draw nothing.</summary>
	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}

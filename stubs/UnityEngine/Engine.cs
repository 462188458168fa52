// A plain stand-in for the Unity engine, written for headless runs: the host part that steps frames, sends messages, runs coroutines and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Engine {
		internal sealed class Co { internal MonoBehaviour owner; internal IEnumerator e; internal string name; internal bool stopped; internal int frame; internal double until; }
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Co> cos = new List<Co>();
		static readonly List<Object> doomed = new List<Object>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int nextId;
		static bool inStep, resetting;
		static GameObject prefabs;
		public static int Frame { get; private set; }

		public static GameObject NewPrefab(string name) {
			if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
			var g = new GameObject(name); g.transform.parent = prefabs.transform;
			return g;
		}

		public static void Step(float deltaTime) {
			if (inStep) throw new InvalidOperationException("Engine.Step called from inside a frame");
			inStep = true;
			try {
				Frame++;
				Time.deltaTime = deltaTime * Time.timeScale; Time.now += Time.deltaTime;
				(Input.down, Input.next) = (Input.next, Input.down); Input.next.Clear();
				var snap = comps.ToArray();
				foreach (var c in snap) if (c is Behaviour b && !b.started && b.awoken && b.readyFrame <= Frame && Live(b)) { b.started = true; Send(b, "Start"); }
				// Only Start and Update are sent; unlike Unity, no FixedUpdate or LateUpdate ever
				// runs.
				foreach (var c in snap) if (c is Behaviour b && b.started && Live(b)) Send(b, "Update");
				foreach (var co in cos.ToArray()) if (!co.stopped && co.frame != Frame && Time.now + 1e-5 >= co.until) Advance(co);
				cos.RemoveAll(co => co.stopped);
				Triggers();
				while (doomed.Count > 0) { var d = doomed.ToArray(); doomed.Clear(); foreach (var o in d) DestroyNow(o); }
				objects.RemoveAll(g => g.destroyed); comps.RemoveAll(c => c.destroyed);
			} finally { Input.down.Clear(); inStep = false; }
		}

		public static void Reset() {
			resetting = true;
			try {
				for (int round = 0; round < 10 && objects.Any(g => !g.destroyed); round++)
					foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
			} finally { resetting = false; }
			objects.Clear(); comps.Clear(); cos.Clear(); doomed.Clear(); touching.Clear();
			prefabs = null; Frame = 0; inStep = false;
			Time.now = 0; Time.deltaTime = 0; Time.timeScale = 1f;
			PlayerPrefs.DeleteAll(); Input.next.Clear(); Input.down.Clear(); Random.InitState(0);
		}

		static bool Live(Behaviour b) => !b.destroyed && b.enabled && b.go.activeInHierarchy;

		internal static MethodInfo Method(Type type, string name, int args = -1) {
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && t.Namespace != "UnityEngine"; t = t.BaseType) {
				var found = t.GetMethods(Declared).Where(x => x.Name == name).ToArray();
				if (found.Length == 0) continue;
				m = args < 0 ? found[0] : found.FirstOrDefault(x => x.GetParameters().Length == args);
				break;
			}
			return methods[(type, name, args)] = m;
		}

		internal static void Send(Component c, string message, object arg = null) {
			var m = Method(c.GetType(), message, arg == null ? 0 : 1);
			if (m == null) return;
			object r;
			// Outside a reset, an exception from a message leaves Step at once, where Unity would
			// log it and go on with the other components.
			try { r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null); } catch (Exception) when (resetting) { return; }
			if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
		}

		internal static void Attach(GameObject g, Component c) { c.go = g; c.id = ++nextId; g.comps.Add(c); comps.Add(c); }

		internal static void Enable(Behaviour b) {
			if (!b.awoken) { b.awoken = true; b.readyFrame = Frame + 1; Send(b, "Awake"); }
			if (b.enabled && !b.on && !b.destroyed && b.go.activeInHierarchy) { b.on = true; Send(b, "OnEnable"); }
		}

		internal static void ActiveChanged(GameObject g, bool was) {
			if (was == g.activeInHierarchy) return;
			if (was) Deactivate(g); else Activate(g);
		}

		static void Activate(GameObject g) {
			foreach (var c in g.comps.ToArray()) if (c is Behaviour b && !b.destroyed && g.activeInHierarchy) Enable(b);
			foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
		}

		static void Deactivate(GameObject g) {
			foreach (var c in g.comps.ToArray()) {
				if (c is Behaviour b && b.on) { b.on = false; Send(b, "OnDisable"); }
				if (c is MonoBehaviour m) StopAll(m);
			}
			foreach (var ch in g.transform.children.ToArray()) if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		internal static bool CanRun(MonoBehaviour m) {
			if (!m.destroyed && m.go.activeInHierarchy) return true;
			Debug.LogWarning("Coroutine couldn't be started because the game object '" + m.go.name + "' is inactive!");
			return false;
		}

		internal static Coroutine StartCo(MonoBehaviour m, IEnumerator e, string name) {
			if (e == null || !CanRun(m)) return null;
			var co = new Co { owner = m, e = e, name = name, frame = Frame };
			cos.Add(co); Advance(co);
			return new Coroutine();
		}

		static void Advance(Co co) {
			bool more;
			// An exception stops the coroutine and propagates to the caller, where Unity logs it
			// and keeps running.
			try { more = co.e.MoveNext(); } catch { co.stopped = true; throw; }
			if (!more) { co.stopped = true; return; }
			// Any other yielded value, including a nested coroutine or WaitForFixedUpdate, resumes
			// on the next Step, while Unity would wait for the nested coroutine to finish or for
			// the next physics step.
			co.until = co.e.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
		}

		internal static void StopAll(MonoBehaviour m) { foreach (var co in cos) if ((object)co.owner == m) co.stopped = true; }

		internal static void Destroy(Object o) {
			if ((object)o == null || o.destroyed) return;
			if (resetting) DestroyNow(o); else doomed.Add(o);
		}

		static void DestroyNow(Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				if (g.activeInHierarchy) Deactivate(g);
				Kill(g); g.transform.Detach();
			} else if (o is Transform) {
				Debug.LogError("Can't destroy a Transform; destroy its GameObject instead");
			} else if (o is Component c) {
				if (c is Behaviour b && b.on) { b.on = false; Send(b, "OnDisable"); }
				if (c is MonoBehaviour m) StopAll(m);
				if (c is Behaviour a && a.awoken) Send(a, "OnDestroy");
				c.destroyed = true; c.go.comps.Remove(c);
			} else o.destroyed = true;
		}

		static void Kill(GameObject g) {
			foreach (var c in g.comps.ToArray()) {
				if (c is MonoBehaviour m) StopAll(m);
				if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
			}
			foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
			foreach (var c in g.comps) c.destroyed = true;
			g.destroyed = true;
		}

		internal static List<BoxCollider> Boxes() {
			var r = new List<BoxCollider>();
			foreach (var c in comps) if (c is BoxCollider b && b.enabled && !b.destroyed && b.go.activeInHierarchy) r.Add(b);
			return r;
		}

		static void Triggers() {
			var items = Boxes().Select(b => (box: b, bounds: b.bounds)).ToArray();
			var keys = items.Select(x => x.bounds.min.z).ToArray();
			Array.Sort(keys, items);
			var now = new HashSet<(Collider, Collider)>(); var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < items.Length; i++) {
				Vector3 amin = items[i].bounds.min, amax = items[i].bounds.max;
				for (int j = i + 1; j < items.Length && keys[j] <= amax.z; j++) {
					Vector3 bmin = items[j].bounds.min, bmax = items[j].bounds.max;
					BoxCollider a = items[i].box, b = items[j].box;
					// Unlike Unity, any two overlapping enabled box colliders on different objects
					// count, with no Rigidbody or trigger flag needed, and only OnTriggerEnter is
					// sent, never OnTriggerStay or OnTriggerExit.
					if (a.go == b.go || amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y) continue;
					var pair = a.id < b.id ? ((Collider)a, (Collider)b) : (b, a);
					if (now.Add(pair) && !touching.Contains(pair)) enter.Add(pair);
				}
			}
			touching = now;
			foreach (var (a, b) in enter) { Notify(a, b); Notify(b, a); }
		}

		static void Notify(Collider self, Collider other) {
			foreach (var c in self.go.comps.ToArray())
				if (c is MonoBehaviour m && !m.destroyed && m.go.activeInHierarchy) Send(m, "OnTriggerEnter", other);
		}

		internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object {
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { var o = original.ShallowCopy(); o.destroyed = false; o.name = original.name + "(Clone)"; return (T)o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<Component>();
			GameObject copy = CopyTree(src, map, made);
			foreach (var c in made) CopyFields(c, map[c], map);
			copy.name = src.name + "(Clone)";
			copy.transform.position = position ?? src.transform.position;
			copy.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
			copy.SetActive(src.activeSelf);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> made) {
			var g = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
			Transform s = src.transform, t = g.transform;
			map[src] = g; map[s] = t; t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
			foreach (var c in src.comps) {
				if (c is Transform) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, d); map[c] = d; made.Add(c);
			}
			foreach (var ch in s.children) {
				var cg = CopyTree(ch.gameObject, map, made);
				cg.active = ch.gameObject.active; t.Adopt(cg.transform);
			}
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = t.Namespace == "UnityEngine";
				foreach (var f in t.GetFields(Declared)) if (!(engine && f.IsDefined(typeof(NonSerializedAttribute), false))) f.SetValue(dst, Map(f.GetValue(src), map));
			}
		}

		static object Map(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v is Delegate) return v;
			if (map.TryGetValue(v, out var m)) return m;
			var t = v.GetType();
			if (v is Object || t.IsValueType) return v;
			if (v is Array a && a.Rank == 1) {
				var e = t.GetElementType();
				if (e.IsValueType) return a.Clone();
				var r = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Map(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) r.Add(Map(x, map));
				return r;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")) {
				var r = RuntimeHelpers.GetUninitializedObject(t); map[v] = r;
				CopyFields(v, r, map);
				return r;
			}
			return v;
		}
	}
}

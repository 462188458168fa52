// A plain stand-in for the Unity engine, written for headless runs: objects, game objects, components, behaviours, transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		[NonSerialized] string _name = "";
		[NonSerialized] internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }
		public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		/// <summary>
		/// Only attached components are searched, in attach order, so
		/// FindObjectsOfType&lt;GameObject&gt;() gives an empty array here, while Unity returns the
		/// active game objects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() {
			var r = new List<T>();
			foreach (var c in Engine.comps) if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) r.Add(t);
			return r.ToArray();
		}
		public static T FindObjectOfType<T>() { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : default; }
		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => (object)a == null || (object)b == null ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name;
		internal Object ShallowCopy() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool active = true;
		Transform _transform;
		public int layer;
		public string tag = "Untagged";
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active) {
			this.name = name; this.active = active;
			_transform = new Transform(); Engine.Attach(this, _transform);
			Engine.objects.Add(this);
		}
		public Transform transform => _transform;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy; active = value; Engine.ActiveChanged(this, was);
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			// [RequireComponent] is ignored here, while Unity adds the required components along
			// with this one.
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			if (c is Behaviour b && activeInHierarchy) Engine.Enable(b);
			return c;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public T GetComponentInChildren<T>() { var a = GetComponentsInChildren<T>(false); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var r = new List<T>();
			if (includeInactive || activeInHierarchy) Collect(this, r, includeInactive);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> r, bool all) {
			foreach (var c in g.comps) if (c is T t) r.Add(t);
			foreach (var ch in g._transform.children) if (all || ch.gameObject.active) Collect(ch.gameObject, r, all);
		}
		public static GameObject Find(string name) {
			foreach (var g in Engine.objects) if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal int id;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public Collider collider => go.GetComponent<Collider>();
	}

	public class Behaviour : Component {
		bool _enabled = true;
		[NonSerialized] internal bool awoken, on, started;
		[NonSerialized] internal int readyFrame;
		public bool enabled {
			get => _enabled;
			set {
				if (_enabled == value) return;
				_enabled = value;
				if (go == null || destroyed || !go.activeInHierarchy) return;
				if (value) Engine.Enable(this);
				else if (on) { on = false; Engine.Send(this, "OnDisable"); }
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value) {
			if (!Engine.CanRun(this)) return null;
			MethodInfo m = Engine.Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + GetType().Name); return null; }
			var args = m.GetParameters().Length == 0 ? null : new[] { value };
			return Engine.StartCo(this, (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null), methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in Engine.cos) if (c.owner == this && c.name == methodName) c.stopped = true; }
		public void StopAllCoroutines() => Engine.StopAll(this);
	}

	public class Transform : Component, IEnumerable {
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		[NonSerialized] Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 Point(Vector3 local) => position + rotation * Vector3.Scale(lossyScale, local);
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		public Vector3 position {
			get => _parent == null ? lp : _parent.Point(lp);
			set => lp = _parent == null ? value : Div(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale);
		}
		public Quaternion rotation {
			get => _parent == null ? lr : _parent.rotation * lr;
			set => lr = _parent == null ? Unit(value) : Quaternion.Inverse(_parent.rotation) * Unit(value);
		}
		// As the engine does, a rotation set is normalized; a zero quaternion (a Quaternion field's default) becomes identity.
		static Quaternion Unit(Quaternion q) { float m = (float)Math.Sqrt(Quaternion.Dot(q, q)); return m > 0 ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity; }
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { set => lr = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Transform parent {
			get => _parent;
			set {
				if (value == _parent) return;
				for (var p = value; p != null; p = p._parent) if (p == this) return;
				bool was = go.activeInHierarchy;
				Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = pos; rotation = rot; ls = _parent == null ? scale : Div(scale, _parent.lossyScale);
				Engine.ActiveChanged(go, was);
			}
		}
		internal void Adopt(Transform child) { child._parent = this; children.Add(child); }
		internal void Detach() { _parent?.children.Remove(this); _parent = null; }
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;
		/// <summary>
		/// relativeTo is ignored and the turn is always about local axes, while Unity turns about
		/// world axes for Space.World.
		/// </summary>
		public void Rotate(Vector3 eulers, Space relativeTo) => lr = lr * Quaternion.Euler(eulers);
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}

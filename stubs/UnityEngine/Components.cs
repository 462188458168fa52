// A plain stand-in for the Unity engine, written for headless runs: colliders, physics queries and the components that only keep state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// Unlike Unity, whose bounds enclose the rotated box, these ignore rotation and stay
		/// aligned to the world axes.
		/// </summary>
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.Point(center), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
			}
		}
	}

	public class Rigidbody : Component { public bool isKinematic; }
	public class Renderer : Component { public bool enabled = true; public Material sharedMaterial; }
	public class MeshRenderer : Renderer { }
	public class Material : Object { public Color color = Color.white; public Material() { name = "Material"; } }
	public class AudioSource : Behaviour { }
	public class ParticleEmitter : Component { public bool enabled; }

	public class Animator : Behaviour {
		List<string> triggers = new List<string>();
		public float speed = 1f;
		public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
		public void ResetTrigger(string name) => triggers.Remove(name);
	}

	public class Animation : Behaviour {
		bool playing;
		public bool isPlaying => playing;
		/// <summary>
		/// Play always returns true and isPlaying never turns false again, while Unity returns
		/// false when there is no clip and clears isPlaying when the clip ends.
		/// </summary>
		public bool Play() { playing = true; return true; }
	}

	public class ParticleSystem : Component {
		public float duration { get; set; } = 5f;
		public bool enableEmission = true;
		public void Play() { }
		public void Pause() { }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default; float best = float.MaxValue;
			foreach (var b in Engine.Boxes()) {
				if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
				Bounds box = b.bounds; Vector3 lo = box.min, hi = box.max;
				float near = 0f, far = maxDistance;
				if (!Slab(ray.origin.x, ray.direction.x, lo.x, hi.x, ref near, ref far) || !Slab(ray.origin.y, ray.direction.y, lo.y, hi.y, ref near, ref far)
					|| !Slab(ray.origin.z, ray.direction.z, lo.z, hi.z, ref near, ref far) || box.Contains(ray.origin) || near >= best) continue;
				best = near;
				hitInfo = new RaycastHit { collider = b };
			}
			return hitInfo.collider != null;
		}
		static bool Slab(float o, float d, float lo, float hi, ref float near, ref float far) {
			if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			if (a > b) (a, b) = (b, a);
			if (a > near) near = a;
			if (b < far) far = b;
			return near <= far;
		}
	}

	public struct LayerMask {
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		public static int NameToLayer(string layerName) {
			lock (layers) {
				// An unknown layer name gets the next free number here, where Unity's NameToLayer
				// returns -1.
				if (!layers.TryGetValue(layerName, out int l)) layers[layerName] = l = layers.Count;
				return l;
			}
		}
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) m |= 1 << NameToLayer(n); return m; }
	}
}

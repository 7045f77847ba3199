// Stand-in for Unity's engine: colliders and queries over axis-aligned bounds, trigger and collision
// messages, CharacterController, Rigidbody, NavMeshAgent and layers. No rigid-body simulation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		internal bool Live { get { return enabled && !destroyed && gameObject.InScene && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds {
			get {
				var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		public float stepOffset = 0.3f;
		public bool detectCollisions = true;
		public bool isGrounded { get; private set; }

		public override Bounds bounds {
			get {
				var s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(center, s), new Vector3(radius * 2f * Mathf.Abs(s.x), height * Mathf.Abs(s.y), radius * 2f * Mathf.Abs(s.z)));
			}
		}

		/// <summary>Moves sideways unless a solid collider higher than the step blocks it, then down onto the top of what is below.</summary>
		public CollisionFlags Move(Vector3 motion) {
			var flags = CollisionFlags.None;
			var hits = new List<Collider>();
			var side = new Vector3(motion.x, 0f, motion.z);
			if (side != Vector3.zero) {
				var b = bounds;
				b.center += side;
				// A blocked sideways move is dropped whole here, whereas Unity's controller slides
				// along the obstacle as far as it can.
				var blocker = Solids().FirstOrDefault(c => c.bounds.Intersects(b) && c.bounds.max.y > bounds.min.y + stepOffset && c.bounds.min.y < b.max.y);
				if (blocker != null) { flags |= CollisionFlags.CollidedSides; hits.Add(blocker); }
				else transform.position += side;
			}
			if (motion.y != 0f) {
				var b = bounds;
				float bottom = b.min.y, target = bottom + motion.y;
				Collider below = null;
				// Only downward motion is checked here, so a rise passes through whatever is above
				// and never sets CollidedAbove, unlike Unity, which stops at a ceiling.
				if (motion.y < 0f)
					foreach (var c in Solids()) {
						var cb = c.bounds;
						if (cb.max.x > b.min.x && cb.min.x < b.max.x && cb.max.z > b.min.z && cb.min.z < b.max.z
							&& cb.max.y <= bottom + stepOffset && cb.max.y >= target && (below == null || cb.max.y > below.bounds.max.y))
							below = c;
					}
				if (below != null) {
					transform.position += Vector3.up * (below.bounds.max.y - bottom);
					flags |= CollisionFlags.CollidedBelow;
					hits.Add(below);
				} else transform.position += Vector3.up * motion.y;
			}
			isGrounded = (flags & CollisionFlags.CollidedBelow) != 0;
			foreach (var h in hits) Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = h }, true);
			return flags;
		}

		IEnumerable<Collider> Solids() {
			return Physics.All().Where(c => c != this && !c.isTrigger && !Physics.Ignored(c.gameObject.layer, gameObject.layer)).ToList();
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>Holds its settings and velocity; forces change the velocity, nothing is integrated.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity = true;
		public float mass = 1f;
		public Vector3 velocity;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				// The velocity changes at once here, whereas Unity applies added forces during the
				// next physics step.
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) {
			var d = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float falloff = explosionRadius > 0f ? 1f - Mathf.Clamp01(d.magnitude / explosionRadius) : 1f;
			if (falloff > 0f) AddForce(d.normalized * explosionForce * falloff, mode);
		}
	}

	public struct JointLimits { public float min, max; }
	public class HingeJoint : Component
	{
		public bool useMotor;
		public JointLimits limits;
	}

	/// <summary>Walks straight toward its destination at its speed each frame.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3 target;
		public bool hasPath { get; private set; }
		public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target) { this.target = target; hasPath = true; return true; }
		public void ResetPath() { hasPath = false; }

		internal static void AdvanceAll(float dt) {
			foreach (var a in Engine.FindAll(typeof(NavMeshAgent)).Cast<NavMeshAgent>())
				if (a.enabled && a.hasPath) {
					var to = a.target - a.transform.position;
					float step = a.speed * dt;
					if (to.magnitude <= step) { a.transform.position = a.target; a.hasPath = false; }
					else {
						a.transform.position += to.normalized * step;
						var flat = new Vector3(to.x, 0f, to.z);
						if (flat != Vector3.zero) a.transform.rotation = Quaternion.LookRotation(flat);
					}
				}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

		static Dictionary<string, int> layers;
		/// <summary>Unity's built-in layers and the project's own from Data/Layers.txt ("number name" lines).</summary>
		public static int NameToLayer(string layerName) {
			if (layers == null) {
				var l = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 } };
				var file = Path.Combine(AppContext.BaseDirectory, "Data", "Layers.txt");
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file)) {
						var parts = line.Trim().Split(new[] { ' ' }, 2);
						int n;
						if (parts.Length == 2 && int.TryParse(parts[0], out n)) l[parts[1].Trim()] = n;
					}
				layers = l;
			}
			int layer;
			return layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly bool[,] ignore = new bool[32, 32];
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { Array.Clear(ignore, 0, ignore.Length); touching.Clear(); }
		internal static bool Ignored(int a, int b) { return ignore[a & 31, b & 31]; }
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignoreLayers) { ignore[layer1 & 31, layer2 & 31] = ignore[layer2 & 31, layer1 & 31] = ignoreLayers; }

		internal static List<Collider> All() {
			return Engine.ActiveObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();
		}

		/// <summary>Each fixed step: enter, stay and exit messages for overlapping pairs where one is a trigger, and collisions where one has a Rigidbody.</summary>
		internal static void Simulate() {
			var all = All().Where(c => !(c is CharacterController cc) || cc.detectCollisions).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || Ignored(a.gameObject.layer, b.gameObject.layer)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// Trigger pairs here need no Rigidbody, unlike Unity, where at least one of
					// the two must carry a Rigidbody or be a CharacterController.
					if (!trigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Message(p, "Exit");
			foreach (var p in now) Message(p, touching.Contains(p) ? "Stay" : "Enter");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Message((Collider a, Collider b) p, string phase) {
			if (p.a.isTrigger || p.b.isTrigger) {
				Engine.Send(p.a.gameObject, "OnTrigger" + phase, p.b, true);
				Engine.Send(p.b.gameObject, "OnTrigger" + phase, p.a, true);
			} else if (phase != "Stay") {
				Engine.Send(p.a.gameObject, "OnCollision" + phase, new Collision { collider = p.b }, true);
				Engine.Send(p.b.gameObject, "OnCollision" + phase, new Collision { collider = p.a }, true);
			}
		}

		static IEnumerable<Collider> Masked(int layerMask) { return All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0); }

		/// <summary>The nearest hit of a ray, expanded by a radius for sphere casts; a ray starting inside a collider does not hit it,
		/// nor one that only touches it at its end (a CharacterController rests a skin width above the ground in Unity, exactly on it here).</summary>
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			var ray = new Ray(origin, direction);
			bool found = false;
			foreach (var c in Masked(layerMask)) {
				var b = c.bounds;
				b.Expand(radius * 2f);
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d > distance - 1e-3f || (found && d >= hit.distance)) continue;
				found = true;
				hit = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Cast(origin, direction, 0f, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Cast(origin, direction, 0f, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Cast(origin, direction, 0f, out hitInfo, distance, layerMask); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static bool SphereCast(Ray ray, float radius, float distance) { RaycastHit h; return Cast(ray.origin, ray.direction, radius, out h, distance, DefaultRaycastLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, -1); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			// The test uses each collider's axis-aligned bounds rather than its true shape as
			// Unity does, so a rotated box is found from farther away.
			return Masked(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
	}
}

// Stand-in for UnityEngine's physics (the Unity engine can't be had here): a ray hits the colliders that exist in
// the scene, by their bounds; a trigger collider that comes to overlap another collider sends OnTriggerEnter(other)
// to both objects, once per contact, at the fixed step.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Colliders are tested by their axis-aligned bounds. Raycast keeps the nearest hit among
	/// enabled colliders on active objects whose layer passes the mask, while Step pairs trigger
	/// colliders with the colliders that overlap them.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 worldSize = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z));
				return new Bounds(transform.TransformPoint(center), worldSize);
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		private static readonly HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		private static bool Live(Collider c)
		{
			return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy;
		}

		// One fixed step of trigger contacts.
		internal static void Step()
		{
			// Unity sends trigger messages only when a Rigidbody is on one side and also sends
			// OnTriggerStay and OnTriggerExit; here no Rigidbody is needed and only OnTriggerEnter
			// is sent.
			List<Collider> all = new List<Collider>();
			foreach (Component c in Engine.SceneComponents(typeof(Collider)))
			{
				if (Live((Collider)c)) all.Add((Collider)c);
			}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in all)
			{
				if (!trigger.isTrigger) continue;
				Bounds bounds = trigger.bounds;
				foreach (Collider other in all)
				{
					if (other == trigger || other.gameObject == trigger.gameObject) continue;
					if (other.isTrigger && other.GetHashCode() < trigger.GetHashCode()) continue;
					if (!bounds.Intersects(other.bounds)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
					now.Add(pair);
					if (contacts.Contains(pair)) continue;
					Engine.SendTo(trigger.gameObject, "OnTriggerEnter", other);
					Engine.SendTo(other.gameObject, "OnTriggerEnter", trigger);
				}
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		internal static void Reset()
		{
			contacts.Clear();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Component c in Engine.SceneComponents(typeof(Collider)))
			{
				Collider collider = (Collider)c;
				if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				float distance;
				if (!collider.bounds.IntersectRay(ray, out distance) || distance < 0f || distance > maxDistance) continue;
				if (hit && distance >= hitInfo.distance) continue;
				hit = true;
				hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
			}
			return hit;
		}
	}
}

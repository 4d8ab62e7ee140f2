// Plain stand-in of the Unity engine: the 2D physics types. Nothing is simulated: bodies keep their
// velocity, the host delivers contacts, and RaycastAll tests the colliders' boxes and circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float drag, gravityScale = 1, mass = 1;
		public bool simulated = true;

		/// <summary>A force acts for one fixed step (0.02 s); an impulse acts at once.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity = velocity + force * ((mode == ForceMode2D.Impulse ? 1 : 0.02f) / mass);
		}

		/// <summary>A sleeping body loses its velocity; nothing is simulated, so waking it changes nothing.</summary>
		public void Sleep() { velocity = Vector2.zero; }
		public void WakeUp() { }
	}

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
	}

	public class Collider : Component { }
	public class Collision { }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit2D
	{
		public Transform transform;
		public Collider2D collider;
		public float distance;
	}

	public static class Physics2D
	{
		/// <summary>Each active collider on a layer in the mask that the segment crosses, nearest first.</summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (GameObject go in Host.all())
			{
				Collider2D c = go.GetComponent<Collider2D>();
				if (c == null || !c.enabled || !go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) continue;
				Vector2 center = go.transform.position, scale = go.transform.lossyScale;
				float t = c is CircleCollider2D circle
					? crossCircle(origin, d, distance, center, circle.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)))
					: crossBox(origin, d, distance, center, new Vector2(((BoxCollider2D)c).size.x * Math.Abs(scale.x), ((BoxCollider2D)c).size.y * Math.Abs(scale.y)) * 0.5f);
				if (t >= 0) hits.Add(new RaycastHit2D { transform = go.transform, collider = c, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static float crossCircle(Vector2 o, Vector2 d, float length, Vector2 center, float r)
		{
			float t = Math.Clamp(Vector2.Dot(center - o, d), 0, length);
			return (o + d * t - center).sqrMagnitude <= r * r ? t : -1;
		}

		static float crossBox(Vector2 o, Vector2 d, float length, Vector2 center, Vector2 half)
		{
			float near = 0, far = length;
			float[] origin = { o.x, o.y }, dir = { d.x, d.y }, lo = { center.x - half.x, center.y - half.y }, hi = { center.x + half.x, center.y + half.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(dir[i]) < 1e-6f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i]) return -1;
					continue;
				}
				float a = (lo[i] - origin[i]) / dir[i], b = (hi[i] - origin[i]) / dir[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near : -1;
		}
	}
}

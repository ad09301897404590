// Stand-in for the Unity engine's physics: a collider is a box (its own box for rays, the world box
// around it for bodies and overlaps); Raycast and Linecast skip triggers and any collider that holds
// the ray's start; rigidbodies move by velocity, fall under gravity, rest on colliders and slow down
// on them; OnCollisionEnter/Exit and OnTriggerStay/Exit messages come from overlaps. Joints only hold
// their settings: a body's child bodies move with it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;
		internal abstract Vector3 Size();
		internal virtual Vector3 Center() { return Vector3.zero; }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent)
					if (t.GetComponent<Rigidbody>())
						return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		// where a ray from origin along the unit direction dir enters the shape's own box; false
		// when it misses or starts inside
		internal bool Ray(Vector3 origin, Vector3 dir, out float t)
		{
			Vector3 o = transform.InverseTransformPoint(origin), d = transform.InverseTransformPoint(origin + dir) - o;
			Vector3 min = Center() - Size() / 2, max = Center() + Size() / 2;
			t = 0;
			return !Physics.Inside(o, min, max) && Physics.Enter(o, d, min, max, out t);
		}

		// the world box around the shape
		internal void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 half = Size() / 2, c = Center();
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Size() { return size; }
		internal override Vector3 Center() { return center; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Size() { return Vector3.one * radius * 2; }
		internal override Vector3 Center() { return center; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		internal override Vector3 Size() { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); }
		internal override Vector3 Center() { return center; }
	}

	public class TerrainCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Size() { return size; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
		public bool useGravity = true;
		internal HashSet<Collider> touching = new HashSet<Collider>();
		// a force over one physics step, as ForceMode.Force
		public void AddForce(Vector3 force) { velocity += force / mass * Loop.step; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.attachedRigidbody ? collider.attachedRigidbody.transform : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody ? rigidbody.transform : collider.transform; } }
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public struct SoftJointLimit { public float limit; }

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 axis;
	}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion;
	}

	public class CharacterJoint : Joint
	{
		public Vector3 swingAxis;
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const float skin = 0.001f;
		static Dictionary<KeyValuePair<Collider, Collider>, bool> triggers = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

		static List<Collider> Colliders()
		{
			return Loop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled && c).ToList();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger)
					continue;
				float t;
				if (!c.Ray(origin, d, out t) || t > best)
					continue;
				best = t;
				hit.collider = c;
				hit.distance = t;
				hit.point = origin + d * t;
			}
			return hit.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit)
		{
			return Raycast(start, end - start, out hit, (end - start).magnitude);
		}

		internal static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}

		internal static bool Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
		{
			float near = 0, far = float.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return near <= far;
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float margin)
		{
			for (int i = 0; i < 3; i++)
				if (amin[i] >= bmax[i] - margin || amax[i] <= bmin[i] + margin)
					return false;
			return true;
		}

		static bool Own(Collider c, Rigidbody body)
		{
			for (Transform t = c.transform; t; t = t.parent)
				if (t == body.transform)
					return true;
			return false;
		}

		internal static void Step(float dt)
		{
			List<Collider> all = Colliders();
			List<Rigidbody> bodies = Loop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>())
				.Where(b => b && !b.isKinematic && !ChildBody(b)).ToList();
			foreach (Rigidbody body in bodies)
				Move(body, all, dt);
			foreach (Rigidbody body in bodies)
				Contacts(body, all);
			Triggers(all);
		}

		static bool Shape(Rigidbody body, List<Collider> all, out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			bool any = false;
			foreach (Collider c in all.Where(c => !c.isTrigger && Own(c, body)))
			{
				Vector3 a, b;
				c.Box(out a, out b);
				min = Vector3.Min(min, a);
				max = Vector3.Max(max, b);
				any = true;
			}
			return any;
		}

		// one axis at a time, stopping at the first collider in the way
		static void Move(Rigidbody body, List<Collider> all, float dt)
		{
			if (body.useGravity)
				body.velocity += gravity * dt;
			Vector3 min, max;
			if (!Shape(body, all, out min, out max))
			{
				body.transform.position += body.velocity * dt;
				return;
			}
			List<Collider> others = all.Where(c => !c.isTrigger && !Own(c, body)).ToList();
			List<Vector3[]> boxes = new List<Vector3[]>();
			foreach (Collider c in others)
			{
				Vector3 a, b;
				c.Box(out a, out b);
				if (!Overlap(min, max, a, b, skin))
					boxes.Add(new[] { a, b });
			}
			Vector3 moved = Vector3.zero, velocity = body.velocity;
			bool grounded = false;
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float delta = velocity[axis] * dt;
				if (delta == 0)
					continue;
				Vector3 shift = Vector3.zero;
				shift[axis] = delta;
				foreach (Vector3[] b in boxes)
					if (Overlap(min + moved + shift, max + moved + shift, b[0], b[1], skin))
					{
						delta = delta > 0 ? Math.Min(delta, b[0][axis] - max[axis] - moved[axis]) : Math.Max(delta, b[1][axis] - min[axis] - moved[axis]);
						// the blocked axis just loses its speed, with no bounce, and the other
						// collider counts as fixed even when it belongs to a moving body; in Unity
						// bodies push each other by mass and can bounce as their materials say
						velocity[axis] = 0;
						grounded |= axis == 1 && shift.y < 0;
						shift[axis] = delta;
					}
				moved[axis] = delta;
			}
			if (grounded)
			{
				// friction is one fixed rate that ignores the colliders' material: with dt 0.02,
				// keep is 0.92, so sideways speed drops 8% per grounded step; Unity takes friction
				// from each collider's PhysicMaterial
				float keep = Math.Max(0, 1 - 4 * dt);
				velocity = new Vector3(velocity.x * keep, velocity.y, velocity.z * keep);
			}
			body.transform.position += moved;
			body.velocity = velocity;
		}

		static void Contacts(Rigidbody body, List<Collider> all)
		{
			Vector3 min, max;
			HashSet<Collider> now = new HashSet<Collider>();
			if (Shape(body, all, out min, out max))
				foreach (Collider c in all.Where(c => !c.isTrigger && !Own(c, body)))
				{
					Vector3 a, b;
					c.Box(out a, out b);
					if (Overlap(min, max, a, b, -0.01f))
						now.Add(c);
				}
			foreach (Collider c in now.Where(c => !body.touching.Contains(c)).ToList())
			{
				Vector3 a, b, centre = (min + max) / 2;
				c.Box(out a, out b);
				Collision collision = new Collision { collider = c, relativeVelocity = body.velocity - (c.attachedRigidbody ? c.attachedRigidbody.velocity : Vector3.zero) };
				collision.contacts = new[] { new ContactPoint { point = Vector3.Max(a, Vector3.Min(b, centre)) } };
				// OnCollisionEnter goes only to the moving body's object, and no OnCollisionStay
				// is ever sent; Unity sends collision messages to the objects on both sides, and
				// Stay on every step of contact
				body.gameObject.SendMessage("OnCollisionEnter", collision);
			}
			foreach (Collider c in body.touching.Where(c => !now.Contains(c)).ToList())
				body.gameObject.SendMessage("OnCollisionExit", new Collision { collider = c, contacts = new ContactPoint[0] });
			body.touching = now;
		}

		// a trigger and a collider that overlap, one of them on a body
		static void Triggers(List<Collider> all)
		{
			Dictionary<KeyValuePair<Collider, Collider>, bool> now = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
			foreach (Collider t in all.Where(c => c.isTrigger))
			{
				Vector3 tmin, tmax;
				t.Box(out tmin, out tmax);
				foreach (Collider c in all)
				{
					Vector3 a, b;
					if (c == t || !(t.attachedRigidbody || c.attachedRigidbody) || t.attachedRigidbody && t.attachedRigidbody == c.attachedRigidbody)
						continue;
					c.Box(out a, out b);
					if (!Overlap(tmin, tmax, a, b, 0))
						continue;
					now[new KeyValuePair<Collider, Collider>(t, c)] = true;
					t.gameObject.SendMessage("OnTriggerStay", c);
					Receiver(c).SendMessage("OnTriggerStay", t);
				}
			}
			foreach (var pair in triggers.Keys.Where(k => !now.ContainsKey(k)))
			{
				if (pair.Key)
					pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value);
				if (pair.Value)
					Receiver(pair.Value).SendMessage("OnTriggerExit", pair.Key);
			}
			triggers = now;
		}

		static GameObject Receiver(Collider c)
		{
			return c.attachedRigidbody ? c.attachedRigidbody.gameObject : c.gameObject;
		}

		static bool ChildBody(Rigidbody body)
		{
			for (Transform t = body.transform.parent; t; t = t.parent)
				if (t.GetComponent<Rigidbody>())
					return true;
			return false;
		}
	}
}

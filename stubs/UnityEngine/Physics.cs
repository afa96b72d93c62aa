// Stand-in for Unity's physics (Physics, LayerMask, Rigidbody, colliders, joints, WheelCollider,
// CharacterController): plain geometry and plain motion. Rays and overlaps test the colliders of
// active objects (box, sphere and controller as their shapes, mesh colliders by their bounds) and
// give the nearest hit; controllers stand on the ground below them and fall with nothing below; free
// bodies move by their velocity, fall with gravity onto the ground below, and are driven, braked and
// turned by their wheels on the ground. Trigger colliders are not hit or stood on: a controller that
// moves into one sends OnTriggerEnter to both objects. No collision response between bodies; joints
// hold values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal }
	public enum ForceMode { Force = 0, Acceleration = 5, VelocityChange = 2 }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}
	public enum JointProjectionMode { None, PositionAndRotation }
	[Flags]
	public enum CollisionFlags { None = 0, Below = 4 }

	public struct LayerMask
	{
		// Unity's builtin layers, then the game's own layer names. Where the scripts test a layer by
		// its number (Vehicle 15, Hitboxes 20, GhostPlaneLayer 22), the name keeps that number.
		static readonly string[] s_Names = BuildNames();
		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
			n[8] = "Character"; n[9] = "Buildable"; n[10] = "BuildableDisabled";
			n[15] = "Vehicle"; n[20] = "Hitboxes"; n[22] = "GhostPlaneLayer";
			return n;
		}

		int m_Mask;

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_Names, layerName); }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = Hits(ray, maxDistance, layerMask, null);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		// Unity gives these in no set order; here they come nearest first.
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<RaycastHit> hits = Hits(ray, maxDistance, layerMask, null);
			int n = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask, null))
			{
				if (c.Overlaps(center, halfExtents, orientation))
					found.Add(c);
			}
			return found.ToArray();
		}

		// The engine's colliders but wheels, and the count of their changes: gathered again only when
		// its components have changed (they are added at the end of its list and leave it at the end
		// of a frame).
		static List<Collider> s_All = new List<Collider>();
		static int s_Count = -1;
		static Component s_Last;
		internal static int s_Version;

		internal static List<Collider> AllColliders()
		{
			List<Component> all = Engine.Components;
			Component last = all.Count > 0 ? all[all.Count - 1] : null;
			if (all.Count != s_Count || !ReferenceEquals(last, s_Last))
			{
				s_All = all.OfType<Collider>().Where(c => !(c is WheelCollider)).ToList();
				s_Count = all.Count;
				s_Last = last;
				s_Version++;
			}
			return s_All;
		}

		// The colliders of active objects on the mask's layers, less those under skip (a mover's own).
		internal static List<Collider> Colliders(int layerMask, Transform skip, bool triggers = false)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in AllColliders())
			{
				if (c.m_Destroyed || !c.enabled || c.isTrigger != triggers || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (skip != null && Under(c.transform, skip))
					continue;
				found.Add(c);
			}
			return found;
		}

		static bool Under(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root)
					return true;
			return false;
		}

		// Every collider the ray enters within maxDistance, nearest first; one that holds the
		// origin is not hit, as in Unity.
		internal static List<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, Transform skip)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (ray.direction.sqrMagnitude == 0f)
				return hits;
			foreach (Collider c in Colliders(layerMask, skip))
			{
				RaycastHit hit;
				if (c.Cast(ray, out hit) && hit.distance <= maxDistance)
				{
					hit.collider = c;
					hits.Add(hit);
				}
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		// The top of the ground below p, searched from reach above it: any collider of the default
		// layers but the mover's own and the builder's aiming planes (GhostPlaneLayer), or
		// float.NegativeInfinity where there is none.
		internal static float GroundBelow(Vector3 p, float reach, Transform skip)
		{
			int mask = DefaultRaycastLayers & ~(1 << LayerMask.NameToLayer("GhostPlaneLayer"));
			List<RaycastHit> hits = Hits(new Ray(p + Vector3.up * reach, Vector3.down), Mathf.Infinity, mask, skip);
			return hits.Count > 0 ? hits[0].point.y : float.NegativeInfinity;
		}

		// The top on the mask's layers nearest to p in height within maxDistance, below or above
		// it; where no collider lies above or under p, the plane y = 0.
		internal static bool GroundNear(Vector3 p, float maxDistance, int layerMask, Transform skip, out float y)
		{
			List<RaycastHit> hits = Hits(new Ray(new Vector3(p.x, 100000f, p.z), Vector3.down), Mathf.Infinity, layerMask, skip);
			y = 0f;
			if (hits.Count == 0)
				return Mathf.Abs(p.y) <= maxDistance;
			float best = Mathf.Infinity;
			foreach (RaycastHit h in hits)
			{
				if (Mathf.Abs(h.point.y - p.y) < best)
				{
					best = Mathf.Abs(h.point.y - p.y);
					y = h.point.y;
				}
			}
			return best <= maxDistance;
		}

		// Slab test of a ray against the box center +- half in a frame: the entry distance and face.
		internal static bool CastBox(Vector3 o, Vector3 d, Vector3 center, Vector3 half, out float t, out int axis, out float side)
		{
			float tMin = float.NegativeInfinity, tMax = Mathf.Infinity;
			t = 0f; axis = 0; side = 0f;
			for (int i = 0; i < 3; i++)
			{
				float lo = At(center, i) - At(half, i), hi = At(center, i) + At(half, i);
				if (Mathf.Abs(At(d, i)) < 1e-9f)
				{
					if (At(o, i) < lo || At(o, i) > hi)
						return false;
					continue;
				}
				float t1 = (lo - At(o, i)) / At(d, i), t2 = (hi - At(o, i)) / At(d, i);
				float s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > tMin) { tMin = t1; axis = i; side = s; }
				tMax = Mathf.Min(tMax, t2);
			}
			if (tMin > tMax || tMin < 0f)
				return false;
			t = tMin;
			return true;
		}

		// Entry distance of a ray into a sphere that does not hold its origin.
		internal static bool CastSphere(Vector3 o, Vector3 d, Vector3 center, float r, out float t)
		{
			Vector3 oc = o - center;
			float b = Vector3.Dot(oc, d), c = oc.sqrMagnitude - r * r, h = b * b - c;
			t = -b - Mathf.Sqrt(Mathf.Max(h, 0f));
			return c > 0f && h >= 0f && t >= 0f;
		}

		static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len == 0f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		// Separating-axis test of two boxes given by centre, half extents and rotation.
		internal static bool BoxesOverlap(Vector3 ca, Vector3 ha, Quaternion ra, Vector3 cb, Vector3 hb, Quaternion rb)
		{
			Vector3[] a = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
			Vector3[] b = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
			List<Vector3> axes = new List<Vector3>(a);
			axes.AddRange(b);
			foreach (Vector3 x in a)
				foreach (Vector3 y in b)
					if (Vector3.Cross(x, y).sqrMagnitude > 1e-6f)
						axes.Add(Vector3.Cross(x, y).normalized);
			Vector3 dist = cb - ca;
			foreach (Vector3 n in axes)
			{
				float pa = 0f, pb = 0f;
				for (int i = 0; i < 3; i++)
				{
					pa += At(ha, i) * Mathf.Abs(Vector3.Dot(a[i], n));
					pb += At(hb, i) * Mathf.Abs(Vector3.Dot(b[i], n));
				}
				if (Mathf.Abs(Vector3.Dot(dist, n)) > pa + pb)
					return false;
			}
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor = Vector3.one;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// A force changes the velocity by what one physics step gives it.
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				default: return force;
			}
		}
		// Unity's default contact offset: a body this far into the ground still stands on it.
		internal const float ContactOffset = 0.01f;
		// Unity's default gravity, straight down.
		internal const float Gravity = 9.81f;
		int m_NothingBelow = -1;
		Vector3 m_Left;

		// A free body (not kinematic, not part of another object that has a collider or a body)
		// moves each physics step: its wheels on the ground drive it, gravity pulls it down, drag
		// slows it, it moves by its velocity and turns by its angular velocity. It comes to rest
		// with its lowest collider on the top of the ground below it; with nothing below it keeps
		// falling. Bodies pass through each other.
		void FixedUpdate()
		{
			if (isKinematic || PartOfAnother())
				return;
			float dt = Time.fixedDeltaTime;
			WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();
			float turn = 0f;
			int rolling = 0;
			foreach (WheelCollider w in wheels)
			{
				if (w.enabled)
					w.Drive(this, wheels.Length, dt, ref turn, ref rolling);
			}
			if (rolling > 0)
				angularVelocity.y = turn / rolling;
			velocity += Vector3.down * Gravity * dt;
			velocity *= 1f / (1f + drag * dt);
			angularVelocity *= 1f / (1f + angularDrag * dt);
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;

			Vector3 p = transform.position;
			float bottom = p.y;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.enabled && !(c is WheelCollider))
					bottom = Mathf.Min(bottom, c.bounds.min.y);
			}
			Vector3 next = p + velocity * dt;
			// Where nothing was below the body at the last step, it has only moved on since and no
			// collider has come, nothing is looked for again.
			Physics.AllColliders();
			float ground = m_NothingBelow == Physics.s_Version && p == m_Left ? float.NegativeInfinity : Physics.GroundBelow(new Vector3(next.x, bottom, next.z), p.y - bottom + ContactOffset, transform);
			m_NothingBelow = ground == float.NegativeInfinity ? Physics.s_Version : -1;
			if (next.y - (p.y - bottom) <= ground)
			{
				next.y = ground + p.y - bottom;
				velocity.y = Mathf.Max(velocity.y, 0f);
			}
			transform.position = m_Left = next;
			if (angularVelocity != Vector3.zero)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity.normalized) * transform.rotation;
		}

		bool PartOfAnother()
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				if (t.gameObject.m_Components.Exists(c => c is Collider || c is Rigidbody))
					return true;
			}
			return false;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The shape's geometry for the queries; a collider without a shape of its own answers by
		// its bounds (mesh colliders).
		internal virtual bool Cast(Ray ray, out RaycastHit hit)
		{
			Bounds b = bounds;
			return CastFrame(ray, b.center, b.size * 0.5f, Quaternion.identity, Vector3.one, out hit);
		}
		internal virtual bool Overlaps(Vector3 center, Vector3 half, Quaternion rotation)
		{
			Bounds b = bounds;
			return Physics.BoxesOverlap(center, half, rotation, b.center, b.size * 0.5f, Quaternion.identity);
		}

		// A box in the frame placed at pos with rotation rot and scale: the ray is taken into it,
		// which keeps distances along the ray.
		internal static bool CastFrame(Ray ray, Vector3 pos, Vector3 half, Quaternion rot, Vector3 scale, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
				return false;
			Quaternion inv = Quaternion.Inverse(rot);
			Vector3 inverse = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z);
			Vector3 o = Vector3.Scale(inv * (ray.origin - pos), inverse);
			Vector3 d = Vector3.Scale(inv * ray.direction, inverse);
			float t; int axis; float side;
			if (!Physics.CastBox(o, d, Vector3.zero, half, out t, out axis, out side))
				return false;
			Vector3 n = axis == 0 ? new Vector3(side, 0f, 0f) : axis == 1 ? new Vector3(0f, side, 0f) : new Vector3(0f, 0f, side);
			hit.distance = t;
			hit.point = ray.GetPoint(t);
			hit.normal = (rot * Vector3.Scale(n, inverse)).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }

		internal override bool Cast(Ray ray, out RaycastHit hit)
		{
			return CastFrame(ray, transform.TransformPoint(center), size * 0.5f, transform.rotation, transform.lossyScale, out hit);
		}
		internal override bool Overlaps(Vector3 c, Vector3 half, Quaternion rotation)
		{
			Vector3 s = transform.lossyScale;
			Vector3 h = Vector3.Scale(size * 0.5f, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return Physics.BoxesOverlap(c, half, rotation, transform.TransformPoint(center), h, transform.rotation);
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * radius * 2f); } }

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
		internal override bool Cast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = transform.TransformPoint(center);
			float t;
			if (!Physics.CastSphere(ray.origin, ray.direction, c, WorldRadius(), out t))
				return false;
			hit.distance = t;
			hit.point = ray.GetPoint(t);
			hit.normal = (hit.point - c).normalized;
			return true;
		}
		internal override bool Overlaps(Vector3 c, Vector3 half, Quaternion rotation)
		{
			// The box's point nearest the sphere's centre lies within the radius.
			Vector3 p = Quaternion.Inverse(rotation) * (transform.TransformPoint(center) - c);
			Vector3 q = new Vector3(Mathf.Clamp(p.x, -half.x, half.x), Mathf.Clamp(p.y, -half.y, half.y), Mathf.Clamp(p.z, -half.z, half.z));
			return (p - q).sqrMagnitude <= WorldRadius() * WorldRadius();
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;

		// The mesh's box as the transform places it, axis-aligned.
		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds local = sharedMesh.bounds;
				Bounds b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? local.max.x : local.min.x, (i & 2) != 0 ? local.max.y : local.min.y, (i & 4) != 0 ? local.max.z : local.min.z)));
				return b;
			}
		}
		internal override bool Cast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return sharedMesh != null && base.Cast(ray, out hit);
		}
		internal override bool Overlaps(Vector3 c, Vector3 half, Quaternion rotation)
		{
			return sharedMesh != null && base.Overlaps(c, half, rotation);
		}
	}

	public struct WheelHit
	{
		public float forwardSlip;
		public float sidewaysSlip;
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip;
		public float extremumValue;
		public float asymptoteSlip;
		public float asymptoteValue;
		public float stiffness;
	}

	public struct JointSpring
	{
		public float spring;
		public float damper;
		public float targetPosition;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		public float mass = 20f;
		public float brakeTorque;
		public float motorTorque;
		public float steerAngle;
		public float suspensionDistance = 0.3f;
		public float forceAppPointDistance;
		public float wheelDampingRate = 0.25f;
		public Vector3 center;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };

		bool m_OnGround;
		float m_Rpm;
		float m_SidewaysSlip;

		public float rpm { get { return m_Rpm; } }

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.TransformPoint(center);
			quat = transform.rotation;
		}
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit { sidewaysSlip = m_SidewaysSlip };
			return m_OnGround;
		}

		// One physics step of the wheel under its body (one of count wheels). On the ground (within
		// radius and suspension below its centre) the motor pushes the body along the wheel's
		// heading and the brake holds it back, each by torque / radius up to the grip of the
		// wheel's share of the weight (a wheel without a radius grips fully); the sideways grip
		// takes out the body's slide across the wheel. A wheel ahead of or behind the body's centre
		// of mass adds the turn that its steer angle gives at the speed it rolls.
		internal void Drive(Rigidbody body, int count, float dt, ref float turn, ref int rolling)
		{
			Vector3 c = transform.TransformPoint(center);
			m_OnGround = c.y - Physics.GroundBelow(c, radius + Rigidbody.ContactOffset, body.transform) <= radius + suspensionDistance + Rigidbody.ContactOffset;
			m_Rpm = m_SidewaysSlip = 0f;
			if (!m_OnGround)
				return;
			Vector3 heading = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward;
			heading.y = 0f;
			heading.Normalize();
			Vector3 side = Vector3.Cross(Vector3.up, heading);
			float grip = body.mass * Rigidbody.Gravity / count;
			float hold = grip * forwardFriction.extremumValue * forwardFriction.stiffness;
			float speed = Vector3.Dot(body.velocity, heading) + Force(motorTorque, hold) / body.mass * dt;
			speed -= Mathf.Sign(speed) * Mathf.Min(Mathf.Abs(speed), Force(brakeTorque, hold) / body.mass * dt);
			m_SidewaysSlip = Vector3.Dot(body.velocity, side);
			float slide = Mathf.Sign(m_SidewaysSlip) * Mathf.Min(Mathf.Abs(m_SidewaysSlip) / count, grip * sidewaysFriction.extremumValue * sidewaysFriction.stiffness / body.mass * dt);
			body.velocity += heading * (speed - Vector3.Dot(body.velocity, heading)) - side * slide;
			m_Rpm = radius > 0f ? speed * 60f / (2f * Mathf.PI * radius) : 0f;
			float ahead = body.transform.InverseTransformPoint(c).z - body.centerOfMass.z;
			if (Mathf.Abs(ahead) > 0.001f)
			{
				turn += speed * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / ahead;
				rolling++;
			}
		}

		// The push of a torque through the wheel's radius, up to the grip.
		float Force(float torque, float grip)
		{
			return torque == 0f ? 0f : Mathf.Sign(torque) * Mathf.Min(Mathf.Abs(torque) / radius, grip);
		}
	}

	public class Joint : Component
	{
		public float breakForce = Mathf.Infinity;
		public Vector3 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
		public bool enablePreprocessing = true;
	}

	public class HingeJoint : Joint
	{
	}

	public class CharacterJoint : Joint
	{
		public bool enableProjection;
	}

	public class ConfigurableJoint : Joint
	{
		public JointProjectionMode projectionMode;
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float height = 2f;
		public float radius = 0.5f;
		public float stepOffset = 0.3f;
		public float slopeLimit = 45f;
		Vector3 m_Velocity;
		bool m_Grounded;
		// Unity's default: the capsule keeps this far above what it stands on.
		const float SkinWidth = 0.08f;

		public Vector3 velocity { get { return m_Velocity; } }
		public bool isGrounded { get { return m_Grounded; } }

		// The capsule's end centres and radius in the world.
		void Capsule(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale;
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float half = Mathf.Max(height * Mathf.Abs(s.y) * 0.5f - r, 0f);
			Vector3 c = transform.TransformPoint(center);
			a = c - transform.up * half;
			b = c + transform.up * half;
		}

		// The ray's entry into the capsule: the nearest of its side and its two end spheres.
		internal override bool Cast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 a, b;
			float r;
			Capsule(out a, out b, out r);
			Vector3 o = ray.origin, d = ray.direction;
			if ((o - Physics.ClosestOnSegment(o, a, b)).sqrMagnitude <= r * r)
				return false;
			float best = Mathf.Infinity, t;
			Vector3 ba = b - a, oa = o - a;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float qa = baba - bard * bard, qb = baba * Vector3.Dot(d, oa) - baoa * bard, qc = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
			float h = qb * qb - qa * qc;
			if (qa > 1e-9f && h >= 0f)
			{
				t = (-qb - Mathf.Sqrt(h)) / qa;
				float y = baoa + t * bard;
				if (t >= 0f && y > 0f && y < baba)
					best = t;
			}
			if (Physics.CastSphere(o, d, a, r, out t) && t < best)
				best = t;
			if (Physics.CastSphere(o, d, b, r, out t) && t < best)
				best = t;
			if (best == Mathf.Infinity)
				return false;
			hit.distance = best;
			hit.point = ray.GetPoint(best);
			hit.normal = (hit.point - Physics.ClosestOnSegment(hit.point, a, b)).normalized;
			return true;
		}

		// Nothing blocks but the ground: the top of the collider below the controller. A downward
		// move stops on it, a step up to stepOffset is climbed, and the controller is grounded when
		// it ends on it; with nothing below, the move goes on down.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 p = transform.position;
			Vector3 next = p + motion;
			float foot = (center.y - height * 0.5f) * transform.lossyScale.y - SkinWidth;
			float ground = Physics.GroundBelow(new Vector3(next.x, p.y + foot, next.z), stepOffset, transform);
			m_Grounded = false;
			if (motion.y <= 0f && next.y + foot <= ground)
			{
				next.y = ground - foot;
				m_Grounded = true;
			}
			transform.position = next;
			m_Velocity = Time.deltaTime > 0f ? (next - p) / Time.deltaTime : Vector3.zero;
			EnterTriggers();
			return m_Grounded ? CollisionFlags.Below : CollisionFlags.None;
		}

		// The triggers that the capsule's box overlaps now and did not at the last move are entered.
		List<Collider> m_Triggers = new List<Collider>();
		void EnterTriggers()
		{
			Vector3 s = transform.lossyScale;
			Vector3 half = new Vector3(radius * Mathf.Abs(s.x), height * 0.5f * Mathf.Abs(s.y), radius * Mathf.Abs(s.z));
			List<Collider> now = Physics.Colliders(Physics.AllLayers, transform, true).FindAll(t => t.Overlaps(transform.TransformPoint(center), half, transform.rotation));
			foreach (Collider t in now)
			{
				if (m_Triggers.Contains(t))
					continue;
				SendTriggerEnter(gameObject, t);
				SendTriggerEnter(t.gameObject, this);
			}
			m_Triggers = now;
		}

		static void SendTriggerEnter(GameObject go, Collider other)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), "OnTriggerEnter", 1);
				if (m != null)
					Engine.Call(mb, m, new object[] { other });
			}
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller;
		public Collider collider;
		public Vector3 moveDirection;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}

// Stand-in for Unity's physics (Physics, LayerMask, Rigidbody, colliders, joints, WheelCollider,
// CharacterController): there is no physics world. Queries hit nothing; bodies hold their values;
// CharacterController.Move moves the transform.
using System;
using System.Collections.Generic;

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
			hitInfo = new RaycastHit();
			return false;
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return false;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			return false;
		}
		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return 0;
		}
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default(Quaternion), int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return new Collider[0];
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

		// No simulation: a force changes the velocity by what one physics step would give it.
		Vector3 Change(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return force / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return force * Time.fixedDeltaTime;
				default: return force;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += Change(force, mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode); }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale * radius * 2f); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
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

		public float rpm { get { return 0f; } }

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.TransformPoint(center);
			quat = transform.rotation;
		}
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return false;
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

		public Vector3 velocity { get { return m_Velocity; } }
		public bool isGrounded { get { return m_Grounded; } }

		// Nothing blocks but the ground, the plane y = 0, where a downward move stops; a move that is
		// not upward counts as grounded.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 p = transform.position;
			if (motion.y < 0f && p.y + motion.y < 0f)
				motion.y = Mathf.Min(0f, -p.y);
			transform.position = p + motion;
			m_Velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			m_Grounded = motion.y <= 0f;
			return m_Grounded ? CollisionFlags.Below : CollisionFlags.None;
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

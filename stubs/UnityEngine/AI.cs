// Stand-in for Unity's UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshObstacle): the whole ground is
// walkable. SamplePosition hits the ground below or above the point asked; an agent walks straight to
// its destination, on the ground.
using System;

namespace UnityEngine.AI
{
	public enum NavMeshObstacleShape { Capsule, Box }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public struct NavMeshQueryFilter
	{
		float[] m_AreaCosts;

		public int areaMask { get; set; }

		public void SetAreaCost(int areaIndex, float cost)
		{
			if (m_AreaCosts == null) m_AreaCosts = new float[32];
			m_AreaCosts[areaIndex] = cost;
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		// The navmesh covers the static world: the Default and Buildable layers.
		internal static readonly int Walkable = LayerMask.GetMask("Default", "Buildable");

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			float y;
			bool found = Physics.GroundNear(sourcePosition, maxDistance, Walkable, null, out y);
			hit = new NavMeshHit { position = found ? new Vector3(sourcePosition.x, y, sourcePosition.z) : Vector3.zero };
			return found;
		}
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public bool carving;
		public NavMeshObstacleShape shape = NavMeshObstacleShape.Box;
		public float height = 1f;
		public float radius = 0.5f;
	}

	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath;

		public float speed = 3.5f;
		public float stoppingDistance;
		public bool autoRepath = true;
		public bool isStopped;
		public Vector3 velocity;

		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
		public bool hasPath { get { return m_HasPath; } }
		public bool pathPending { get { return false; } }
		public bool isOnNavMesh { get { return true; } }
		public bool isOnOffMeshLink { get { return false; } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			float y;
			if (Physics.GroundNear(target, Mathf.Infinity, NavMesh.Walkable, null, out y))
				target.y = y;
			m_Destination = target;
			m_HasPath = true;
			return true;
		}
		public void ResetPath() { m_HasPath = false; }
		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			m_HasPath = false;
			velocity = Vector3.zero;
			return true;
		}
		[Obsolete("Set isStopped to true instead.")]
		public void Stop() { isStopped = true; }
		[Obsolete("Set isStopped to false instead.")]
		public void Resume() { isStopped = false; }

		// Straight toward the destination at speed, stopping at stoppingDistance, facing the way it walks.
		void Update()
		{
			float dt = Time.deltaTime;
			Vector3 pos = transform.position;
			if (!m_HasPath || isStopped || dt <= 0f || Vector3.Distance(pos, m_Destination) <= stoppingDistance)
			{
				velocity = Vector3.zero;
				return;
			}
			Vector3 next = Vector3.MoveTowards(pos, m_Destination, speed * dt);
			float y;
			if (Physics.GroundNear(next, Mathf.Infinity, NavMesh.Walkable, transform, out y))
				next.y = y;
			velocity = (next - pos) / dt;
			transform.position = next;
			Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
			if (flat.sqrMagnitude > 0.0001f)
				transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}

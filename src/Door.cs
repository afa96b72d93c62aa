/*
 * Runs a hinged door that swings between 0 and 90 degrees about its local y axis. A four-state
 * machine (Closed, Opening, Open, Closing) is advanced each frame in Update. Local interaction
 * changes the state and, during a networked game, reports the change by netDoorID. Remote changes
 * arrive through startOpening and startClosing, on a door found with findDoorForID in a static
 * list of live doors. The NavMeshObstacle is enabled and carves the navmesh only while the door is
 * fully open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Door : MonoBehaviour, Interactionable
{
	/// <summary>
	/// Shared by all doors; each door adds itself in Start and removes itself in OnDestroy.
	/// </summary>
	public static List<Door> doors = new List<Door>();
	public int netDoorID;
	
	private DoorState state;
	private float curAngle;
	private float openSpeed = 80f;
	private float closeSpeed = 45f;
	private MeshRenderer mr;
	private NavMeshObstacle nmo;

	public bool isClosed()
	{
		return state == DoorState.Closed;
	}

	// Use this for initialization
	void Start () 
	{
		if (System_Interaction.singleton != null)
		{
			System_Interaction.singleton.RegisterInteraction(this);
		}
		mr = GetComponent<MeshRenderer>();
		doors.Add(this);
		nmo = gameObject.GetComponent<NavMeshObstacle>();
		if (nmo == null)
		{
			nmo = gameObject.AddComponent<NavMeshObstacle>();
		}
		// The obstacle starts disabled because a door begins Closed at angle 0.
		nmo.carving = false;
		nmo.enabled = false;
	}

	public Vector3 GetInteractionablePosition()
	{
		return mr.bounds.center;
	}

	public GameObject GetTarget()
	{
		return this.gameObject;
	}

	public string GetHint()
	{
		if (state == DoorState.Closed)
		{
			return "OPEN";
		}

		if (state == DoorState.Open)
		{
			return "CLOSE";
		}

		return string.Empty;
	}

	public bool GetState()
	{
		// True only while the door is at rest, either open or closed.
		if (state == DoorState.Closed || state == DoorState.Open)
		{
			return true;
		}

		return false;
	}

	public InteractionIconType GetInteractionIcoType()
	{
		return InteractionIconType.Door;
	}

	public void startClosing()
	{
		state = DoorState.Closing;
	}

	public void startOpening()
	{
		state = DoorState.Opening;
	}

	public void OnLocalPlayerInteraction()
	{
		if (state == DoorState.Closed)
		{
			if (NetGame.state == NetGameState.Playing)
			{
				NetGame.Singleton.OnDoorStartedOpening(netDoorID);
			}

			// Opening reports to the network before the state changes, while closing reports
			// after; both happen within the same call.
			state = DoorState.Opening;
		}
		else if (state == DoorState.Open)
		{
			state = DoorState.Closing;

			if (NetGame.state == NetGameState.Playing)
			{
				NetGame.Singleton.OnDoorStartedClosing(netDoorID);
			}
		}
	}

	void OnDestroy()
	{
		doors.Remove(this);

		if (System_Interaction.singleton != null)
		{
			System_Interaction.singleton.UnregisterInteraction(this);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (state == DoorState.Opening)
		{
			// Animate it.
			curAngle += Time.deltaTime * openSpeed;
			// At 80 degrees per second a door opens in about 1.1 s, and at 45 it closes in 2 s.
			if (curAngle >= 90f)
			{
				curAngle = 90f;
				state = DoorState.Open;
				nmo.carving = true;
				nmo.enabled = true;
			}

			// The y angle is overwritten every frame of a swing, so any other local y rotation on
			// the door is lost.
			Vector3 angles = transform.localEulerAngles;
			angles.y = curAngle;
			transform.localEulerAngles = angles;
		}

		if (state == DoorState.Closing)
		{
			// Animate it.
			curAngle -= Time.deltaTime * closeSpeed;
			if (curAngle <= 0f)
			{
				curAngle = 0f;
				state = DoorState.Closed;
				nmo.carving = false;
				nmo.enabled = false;
			}

			Vector3 angles = transform.localEulerAngles;
			angles.y = curAngle;
			transform.localEulerAngles = angles;
		}
	}

	internal static Door findDoorForID(int netDoorIndex)
	{
		for (int i = 0; i < doors.Count; i++)
		{
			// Null entries are skipped, and when IDs repeat the door registered first is returned.
			if (doors[i] == null)
			{
				continue;
			}

			if (doors[i].netDoorID == netDoorIndex)
			{
				return doors[i];
			}
		}

		return null;
	}
}

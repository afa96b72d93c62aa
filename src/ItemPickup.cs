/*
 * Represents a world item the local player can pick up, offered to the interaction system with a
 * hint built from item info. Each live pickup joins a static list in Start and leaves it in
 * OnDestroy, so findItemForID can resolve network IDs. Those IDs come from a shared counter that
 * increments on every call. enableRigidBody gives dropped items physics, and pickups without an
 * LOD group get one that culls them when they are small on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPickup : MonoBehaviour, Interactionable
{
	public ItemType itemType;
	public int count = 1;
	public int netPickupID;
	public static int netPickupIDCounter = 1;
	public static List<ItemPickup> netItems = new List<ItemPickup>();
	public bool bDroppedByPlayer;

	public ItemPickup()
	{
	}

	public static int getAndIncreaseNetItemCounter()
	{
		// The current value is returned before it is incremented, so the first ID handed out is 1.
		int index = netPickupIDCounter;
		netPickupIDCounter++;
		return index;
	}

	// Use this for initialization
	void Start () 
	{
		netItems.Add(this);

		if (System_Interaction.singleton != null)
		{
			System_Interaction.singleton.RegisterInteraction(this);
		}

		LODGroup lodGrp = GetComponent<LODGroup>();
		if (lodGrp == null)
		{
			lodGrp = gameObject.AddComponent<LODGroup>();
			LOD[] lods = new LOD[1];
			// All child renderers share one LOD level, culled once the object covers less than 0.5
			// percent of screen height.
			lods[0].renderers = GetComponentsInChildren<Renderer>();
			lods[0].screenRelativeTransitionHeight = 0.005f;
			lodGrp.SetLODs(lods);
		}
	}

	void OnDestroy()
	{
		netItems.Remove(this);

		if (System_Interaction.singleton != null)
		{
			System_Interaction.singleton.UnregisterInteraction(this);
		}
	}

	public static ItemPickup findItemForID(int id)
	{
		for (int i = 0; i < netItems.Count; i++)
		{
			if (netItems[i].netPickupID == id)
			{
				return netItems[i];
			}
		}

		return null;
	}

	public GameObject GetTarget()
	{
		return this.gameObject;
	}

	public Vector3 GetInteractionablePosition()
	{
		return transform.position;
	}

	public string GetHint()
	{
		ItemInfo info = System_Items.singleton.GetItemInfo(itemType);
		string itemName;
		if (info != null)
		{
			itemName = info.Name;
		}
		else
		{
			itemName = "ITEM";
		}

		return "PICK UP " + itemName;
	}

	public bool GetState()
	{
		if (PlayerCharacter.Singleton.ch.team == AITeam.Zombies)
		{
			return false;
		}

		return true;
	}

	public InteractionIconType GetInteractionIcoType()
	{
		return InteractionIconType.Pickup;
	}

	public void OnLocalPlayerInteraction()
	{
		PlayerCharacter.Singleton.pickupItem(this);
	}

	internal void enableRigidBody()
	{
		if (GetComponent<Collider>() == null)
		{
			BoxCollider bc = gameObject.AddComponent<BoxCollider>();
			// Each axis of an added box is raised to at least 0.2, so flat or thin items still get
			// a usable collider.
			if (bc.size.z < 0.2f)
			{
				bc.size = new Vector3(bc.size.x, bc.size.y, 0.2f);
			}

			if (bc.size.x < 0.2f)
			{
				bc.size = new Vector3(0.2f, bc.size.y, bc.size.z);
			}

			if (bc.size.y < 0.2f)
			{
				bc.size = new Vector3(bc.size.x, 0.2f, bc.size.z);
			}
		}

		Rigidbody rb = gameObject.GetComponent<Rigidbody>();
		if (rb == null)
		{
			rb = gameObject.AddComponent<Rigidbody>();
		}

		// Planks and scrap use continuous dynamic detection; other types keep the Rigidbody's
		// current mode.
		if (itemType == ItemType.Plank)
		{
			rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		}

		if(itemType == ItemType.Scrap)
		{
			rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		}

		rb.drag = 0.5f;
	}

	internal static void deleteAllItemPickups()
	{
		// FindObjectsOfType returns only active objects, so inactive pickups are not destroyed
		// here.
		ItemPickup[] items = GameObject.FindObjectsOfType<ItemPickup>();

		foreach (ItemPickup item in items)
		{
			Destroy(item.gameObject);
		}
	}
}

/*
 * Acts as a scene-wide registry of item pickup prefabs. A static helmet list feeds random helmet
 * choice. Helmets and pickups are made by cloning the first prefab whose itemType matches.
 * instantiateItemPickupAndSetupPhysics places a new pickup in the world with a count, a network
 * ID, physics and an optional removal timer.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	public static ItemManager Singleton;
	
	void Awake()
	{
		Singleton = this;
	}

	void Start()
	{
		Singleton = this;
	}

	void Update()
	{
	}

	public static ItemType[] helmetTypes = new ItemType[]
	{
		ItemType.Helmet_AmericanFootball,
		ItemType.Helmet_Barbute,
		ItemType.Helmet_Bust,
		ItemType.Helmet_M88,
		ItemType.Helmet_rx7gp,
		ItemType.Helmet_Spartan,
		ItemType.Helmet_Stanhelm,
	};

	public static ItemType getRandomHelmetType()
	{
		if (helmetTypes == null)
		{
			return ItemType.Helmet_AmericanFootball;
		}

		// The integer upper bound is exclusive, so every entry of helmetTypes can be chosen and
		// none past the end.
		int randomIndex = Random.RandomRange(0, helmetTypes.Length);

		return helmetTypes[randomIndex];
	}

	// PFBS:

	public ItemPickup[] pickups;

	public GameObject instanceHelmetForId(ItemType type)
	{
		ItemPickup pfb = findPickupForItemType(type);
		if (pfb == null)
		{
			return null;
		}

		GameObject newHelmet = GameObject.Instantiate(pfb.gameObject);

		// A disabled ItemPickup never runs Start, so the helmet copy is never added to netItems or
		// registered as an interaction.
		if (newHelmet.GetComponent<ItemPickup>() != null)
		{
			newHelmet.GetComponent<ItemPickup>().enabled = false;
		}

		return newHelmet;
	}

	public ItemPickup findPickupForItemType(ItemType t)
	{
		for(int i = 0; i < pickups.Length; i++)
		{
			if (pickups[i].itemType == t)
			{
				return pickups[i];
			}
		}

		return null;
	}

	public ItemPickup instantiateItemPickup(ItemType t)
	{
		ItemPickup pfb = findPickupForItemType(t);
		if (pfb == null)
		{
			return null;
		}
		return ItemPickup.Instantiate(pfb);
	}

	public ItemPickup instantiateItemPickupAndSetupPhysics(ItemType t, Vector3 p, int itemCount, int netItemIndex, float removeTime = -1f)
	{
		if (t == ItemType.None)
		{
			return null;
		}
		ItemPickup itemPickup = instantiateItemPickup(t);
		if (itemPickup == null)
		{
			Core.DebugLog("Failed to find pickup for " + t);
			return null;
		}
		itemPickup.count = itemCount;
		itemPickup.netPickupID = netItemIndex;

		itemPickup.transform.position = p;
		itemPickup.gameObject.active = true;

		itemPickup.enableRigidBody();
		itemPickup.gameObject.AddComponent<RemoveRigidBodyAfterFall>();

		// Zero or the default of -1 adds no timer, so the pickup stays until something else
		// removes it.
		if (removeTime > 0f)
		{
			RemoveAfterTime rat = itemPickup.gameObject.AddComponent<RemoveAfterTime>();
			if (rat != null)
			{
				rat.timeout = removeTime;
			}
		}

		return itemPickup;
	}
}

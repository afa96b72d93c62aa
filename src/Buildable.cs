/*
 * Holds a built piece's type, build cost, health and grid placement. It removes the piece through
 * BuildSystem when damage takes its health to zero or below.
 */
using System;
using UnityEngine;

public class Buildable : MonoBehaviour
{
	public BuildableType type;

	public ItemType[] reqTypes;

	public int[] reqCnts;

	public int health = 100;

	[HideInInspector]
	public int gridX;

	[HideInInspector]
	public int gridY;

	[HideInInspector]
	public int gridZ;

	[HideInInspector]
	public int rotIndex;

	internal int netBuildID;

	public Buildable()
	{
	}

	public string getStringName()
	{
		switch (this.type)
		{
			case BuildableType.Floor:
				return "floor";
			case BuildableType.Wall:
				return "wall";
			case BuildableType.Floor_Catcher:
				return "catcher";
			case BuildableType.WallBalustrade:
				return "balustrade";
			case BuildableType.Stairs:
				return "stairs";
			case BuildableType.WallWithWindow:
				return "window";
			default:
				return "object";
		}
	}

	public bool applyDamage(int damage)
	{
		// While fewer than two floors are counted, a floor takes no damage, so the last floor
		// cannot be destroyed.
		if (this.type == BuildableType.Floor)
		{
			if (BuildSystem.Singleton.countBuildablesForType(BuildableType.Floor) < 2)
			{
				return false;
			}
		}
		this.health -= damage;
		if (this.health <= 0)
		{
			// Reports the loss before destroying the object. Returns true only on the hit that
			// destroys it.
			BuildSystem.Singleton.onBuildableDestroyed(this);
			UnityEngine.Object.Destroy(base.gameObject);
			return true;
		}
		return false;
	}

	public bool applySharkDamage()
	{
		return this.applyDamage(1);
	}

	private void Start()
	{
	}
}

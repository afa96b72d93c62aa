using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gate of the arena that lets a wave's group of enemies in. It stays open for openTime seconds
/// after a group comes through it.
/// </summary>
public class ArenaDoor : MonoBehaviour
{
	public static List<ArenaDoor> all = new List<ArenaDoor>();

	public float openTime = 5f;
	bool bOpen;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public static List<ArenaDoor> getClosedArenaDoors()
	{
		return all.FindAll(d => !d.bOpen);
	}

	public void startArenaSpawn(AITeam team, int count, WeaponClass cl)
	{
		bOpen = true;
		for (int i = 0; i < count; i++)
		{
			System_AI.aiMgr.spawnAI(transform.position, team, WeaponManager.getRandomItemOfClass(cl));
		}
		Invoke("closeDoor", openTime);
	}

	void closeDoor()
	{
		bOpen = false;
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flag of TankAttack. The living player who comes within captureRadius captures it for good;
/// the round is won once every flag of the map is captured.
/// </summary>
public class FlagOneTimeCapture : MonoBehaviour
{
	public static List<FlagOneTimeCapture> all = new List<FlagOneTimeCapture>();

	public float captureRadius = 10f;
	bool bTriggered;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void Update()
	{
		if (bTriggered || PlayerCharacter.Singleton == null || !PlayerCharacter.Singleton.ch.isAlive())
		{
			return;
		}
		Vector3 dif = PlayerCharacter.Singleton.transform.position - transform.position;
		if (dif.sqrMagnitude > captureRadius * captureRadius)
		{
			return;
		}
		bTriggered = true;
		if (GameMode_Base.Singleton != null)
		{
			GameMode_Base.Singleton.refreshPlayerCounts();
		}
	}

	public static bool isThereAnyTrigger()
	{
		return all.Count > 0;
	}

	public static int getTotalCounter()
	{
		return all.Count;
	}

	public static int getTriggeredCount()
	{
		return all.FindAll(f => f.bTriggered).Count;
	}

	/// <summary>
	/// True as well when the map has no flag: callers that care ask isThereAnyTrigger first.
	/// </summary>
	public static bool areAllTriggered()
	{
		return getTriggeredCount() == all.Count;
	}
}

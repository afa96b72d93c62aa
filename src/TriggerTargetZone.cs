using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bunker zone of DefendBeach. An attacking player who enters it captures it for good; the
/// attackers win once every zone of the map is captured.
/// </summary>
public class TriggerTargetZone : MonoBehaviour
{
	public static List<TriggerTargetZone> all = new List<TriggerTargetZone>();

	bool bTriggered;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>
	/// The defenders (Blues) entering their own zone capture nothing.
	/// </summary>
	public void onPlayerEntered(PlayerCharacter pc)
	{
		if (bTriggered || pc.ch.team == AITeam.Blues)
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
		return all.FindAll(t => t.bTriggered).Count;
	}

	/// <summary>
	/// True as well when the map has no zone: callers that care ask isThereAnyTrigger first.
	/// </summary>
	public static bool areAllTriggered()
	{
		return getTriggeredCount() == all.Count;
	}
}

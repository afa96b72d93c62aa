using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spot on the map where one AI camps. The AI that claims it is its owner until it leaves or
/// dies. Team-specific spots are only for their team.
/// </summary>
public class AI_CampSpot : MonoBehaviour
{
	public static List<AI_CampSpot> allCampSpots = new List<AI_CampSpot>();

	public bool bTeamSpecific;
	public AITeam team;
	[HideInInspector]
	public CharacterAI owner;

	void Awake()
	{
		allCampSpots.Add(this);
	}

	void OnDestroy()
	{
		allCampSpots.Remove(this);
	}
}

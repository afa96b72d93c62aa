using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point that the AIs of one team head for.
/// </summary>
public class GoalPoint : MonoBehaviour
{
	public static List<GoalPoint> all = new List<GoalPoint>();

	public AITeam team;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>
	/// Returns null when the map has no goal point for the team.
	/// </summary>
	public static GoalPoint GetRandomGoalPointForTeam(AITeam team)
	{
		List<GoalPoint> l = all.FindAll(g => g.team == team);
		if (l.Count == 0)
		{
			return null;
		}
		return l[Random.Range(0, l.Count)];
	}
}

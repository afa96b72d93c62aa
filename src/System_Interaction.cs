using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the things the local player can use (doors, pickups, vehicle doors, boxes), which register
/// themselves. The Use action acts on the nearest one within reach whose GetState allows it; while
/// spectating the system is switched off.
/// </summary>
public class System_Interaction : ISystem
{
	public static System_Interaction singleton;
	public static SystemGroup __group = SystemGroup.Game;

	const float reach = 2.5f;

	List<Interactionable> interactions = new List<Interactionable>();
	bool active = true;

	public override void Load()
	{
		base.Load();
		singleton = this;
	}

	public override void Unload()
	{
		base.Unload();
		singleton = null;
	}

	public void RegisterInteraction(Interactionable i)
	{
		if (!interactions.Contains(i))
			interactions.Add(i);
	}

	public void UnregisterInteraction(Interactionable i)
	{
		interactions.Remove(i);
	}

	public void SetActive(bool state)
	{
		active = state;
	}

	public void TryDoInteraction()
	{
		if (!active || PlayerCharacter.Singleton == null)
			return;

		Vector3 playerPos = PlayerCharacter.Singleton.transform.position;
		Interactionable best = null;
		float bestDistance = reach;
		for (int i = 0; i < interactions.Count; i++)
		{
			Interactionable it = interactions[i];
			GameObject target = it.GetTarget();
			if (target == null || !target.activeInHierarchy || !it.GetState())
				continue;
			float d = Vector3.Distance(playerPos, it.GetInteractionablePosition());
			if (d <= bestDistance)
			{
				best = it;
				bestDistance = d;
			}
		}

		if (best != null)
			best.OnLocalPlayerInteraction();
	}
}

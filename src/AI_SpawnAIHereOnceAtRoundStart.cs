using UnityEngine;

/// <summary>
/// An AI spawn place that GameMode_BR sets off once when the round is set up.
/// </summary>
public class AI_SpawnAIHereOnceAtRoundStart : MonoBehaviour
{
	public AITeam team = AITeam.Reds;
	public ItemType wantedWeapon = ItemType.None;

	public void executeSpawn()
	{
		if (System_AI.aiMgr == null)
		{
			return;
		}
		System_AI.aiMgr.spawnAI(transform.position, team, wantedWeapon);
	}
}

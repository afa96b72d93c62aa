using UnityEngine;

/// <summary>
/// An AI spawn place that a TriggerOneTimeSpawn sets off when the player enters it.
/// </summary>
public class AI_SpawnHereOnTrigger : MonoBehaviour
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

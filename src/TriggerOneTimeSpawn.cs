/*
 * Acts as a single-use trigger: when the player enters, it runs every listed spawner, asks the
 * game mode to recount players and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerOneTimeSpawn : MonoBehaviour
{
    public List<AI_SpawnHereOnTrigger> toSpawn;

    // Use this for initialization
    void Start()
    {
        MeshRenderer rend = GetComponent<MeshRenderer>();
        if (rend != null)
        {
            rend.enabled = false;
        }
    }

    public void onPlayerEntered(PlayerCharacter pc)
    {
        for (int i = 0; i < toSpawn.Count; i++)
        {
            if (toSpawn[i] == null)
            {
                continue;
            }
            toSpawn[i].executeSpawn();
        }
        //invoke the update to our gamemodes
        if (GameMode_Base.Singleton != null)
        {
            GameMode_Base.Singleton.refreshPlayerCounts();
        }
        // Removing the whole object, not just this component, is what makes the trigger one-time.
        UnityEngine.Object.Destroy(gameObject);
    }
}

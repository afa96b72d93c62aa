/*
 * Turns a marker into a checkpoint: once the player comes within 15 units and no Blues character
 * is within 100, it becomes the shared currentlyActive respawn point, shows a notice and disables
 * itself. Start strips the marker's collider and mesh renderer.
 */
using System;
using UnityEngine;

public class SmartPlayerRespawnPoint : MonoBehaviour
{
    float requiredDistanceToPlayer = 15f;
    float requiredSafeDistance = 100;
    /// <summary>
    /// Holds at most one point; a newly activated point replaces the old one, and OnDestroy clears
    /// it when the active point goes away.
    /// </summary>
    public static SmartPlayerRespawnPoint currentlyActive;

    bool reachedByPlayer = false;
    float timeUntilNextCheck = 0;

    // Use this for initialization
    void Start()
    {
        Collider Col = GetComponent<Collider>();
        if (Col != null)
        {
            Col.enabled = false;
            Destroy(Col);
        }
        MeshRenderer rend=GetComponent<MeshRenderer>();
        if (rend != null)
        {
            UnityEngine.Object.Destroy(rend);
        }
    }

    private void OnDestroy()
    {        
        if (currentlyActive == this)
        {
            currentlyActive = null;
        }
    }

    private void checkIsReachedByPlayer()
    {
        // Cleared first, so an early return for a missing camera or player leaves it false.
        reachedByPlayer = false;
        if (Camera.main == null)
        {
            return;
        }
        if (PlayerCharacter.Singleton == null)
        {
            return;
        }
        Vector3 toPlayer = this.transform.position - PlayerCharacter.Singleton.transform.position;
        float sqrDist = toPlayer.sqrMagnitude;
        if (sqrDist > requiredDistanceToPlayer * requiredDistanceToPlayer)
        {
            return;
        }
       
        reachedByPlayer = true;
    }


    // Update is called once per frame
    void Update()
    {
        if (currentlyActive == this) {
            return;
        }
        if (timeUntilNextCheck > 0)
        {
            timeUntilNextCheck -= Time.deltaTime;
        }
        timeUntilNextCheck = 0.5f;
        if (!reachedByPlayer)
        {
            checkIsReachedByPlayer();
        }
        if (!reachedByPlayer)
        {
            return;
        }

        //now check if there are already AIs nearby:
        if (Character.isAnyCharWithinRange(AITeam.Blues,this.transform.position, requiredSafeDistance))
        {
            return;
        }
        currentlyActive = this;
        System_UINotification.SafeShow("Checkpoint reached! New spawnpoint set!");
        //deactivate this Update()
        this.enabled = false;
    }

}

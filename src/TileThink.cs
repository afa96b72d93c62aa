/*
 * Runs a falling-floor round: each tile waits a random time, wobbles for its last two seconds,
 * then becomes a physics body, drops and leaves the static activeTiles list. A fallen tile calls
 * checkForWin, which shows the round summary once when at most one tile remains, as a win if the
 * player is alive, otherwise a loss.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileThink : MonoBehaviour
{
    public static bool bDebugShowTileAIWalls=false;
    public static List<TileThink> activeTiles = new List<TileThink>();

    Rigidbody rb;
    float timeCur;
    float timeToFall;
    float timeToDance;
    Vector3 pos;
    bool bStartedDancing=false;

    public static int getRemainingTiles()
    {
        return activeTiles.Count;
    }


    public static bool bShownFinish=false;
    public void checkForWin()
    {
        // While more than one tile remains the shown flag is cleared, so the summary can show
        // again once the count drops.
        if (TileThink.getRemainingTiles() > 1)
        {
            TileThink.bShownFinish = false;
            return;            
        }
        if (PlayerCharacter.Singleton == null)
        {
            return;
        }
        if (TileThink.bShownFinish)
        {
            return;
        }
        TileThink.bShownFinish = true;
        if (!PlayerCharacter.Singleton.ch.isAlive())
        {
            GameMode_BR.Singleton.SendSummaryPlayerList();
            System_GameSummary.singleton.ui_gameSummary.Show("ROUND FINISHED - YOU LOST!");
            System_GameSummary.singleton.ui_gameSummary.StartRoundEndTimer(10);
        }
        else
        {
            GameMode_BR.Singleton.SendSummaryPlayerList();
            System_GameSummary.singleton.ui_gameSummary.Show("ROUND FINISHED - YOU WON!");
            System_GameSummary.singleton.ui_gameSummary.StartRoundEndTimer(10);
        }
    }

    private void OnDestroy()
    {
        activeTiles.Remove(this);
    }

    void Start()
    {
        activeTiles.Add(this);
        rb=GetComponent<Rigidbody>();
        pos = rb.position;
        // Integer RandomRange excludes its upper bound, so tiles fall after 4 to 83 seconds of
        // game-speed time and start wobbling 2 seconds before that.
        timeToFall = 4+UnityEngine.Random.RandomRange(0, 80);
        timeToDance = timeToFall - 2;
    }
    void Update()
    {
        timeCur += Time.deltaTime*System_Main.gameSpeed;
        if (timeCur > timeToFall)
        {
            // Update keeps running after the fall, so this branch repeats every frame; Remove then
            // does nothing and bShownFinish stops repeat summaries.
            rb.isKinematic = false;
            activeTiles.Remove(this);
            checkForWin();
        }
        else if (timeCur>timeToDance)
        {
            if (!bStartedDancing)
            {
                bStartedDancing = true;
            }
            float speed = 5;
            float tiltDegrees = 5;
            // Tilt follows unscaled Time.time and traces a 5 degree circle, while the countdown
            // uses game-speed time.
            rb.rotation = Quaternion.Euler(tiltDegrees * Mathf.Cos(Time.time * speed), tiltDegrees * Mathf.Sin(Time.time * speed), 0f);
        }
    }
}

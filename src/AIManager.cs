/*
 * Spawns offline AI characters under NavMeshAgent parents and passes noise events (walking,
 * driving, shooting) to the AI characters in Character.chars, which then inspect where the sound
 * came from. Awake registers the instance as System_AI.aiMgr and builds the sight layer mask, and
 * OnDestroy clears the registration. Noise from characters without myPC is throttled by
 * per-instance counters so only every hundredth event gets through, and several game modes drop
 * such noise entirely. Static helpers pick a spawn point inside the game zone that is far from AIs
 * that currently have a target.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;   
using Object = UnityEngine.Object;

/// <summary>
/// Static switch read by spawnAI; when it is true, spawnAI returns null before doing anything.
/// </summary>
class AIManagerSettings
{
    public static bool bNeverSpawnAIs = false;
}

public class AIManager : MonoBehaviour
{
    /// <summary>
    /// Layer mask of the Default and Buildable layers, set in Awake; it stays zero until an
    /// AIManager has awoken.
    /// </summary>
    public static int aiCanSeeMask;

    /// <summary>
    /// Counts noise events from characters without myPC and is shared by OnCharacterWalking and
    /// OnCharacterDriving, so walking and driving advance one count together and only every
    /// hundredth such event is processed.
    /// </summary>
    int walkSkipCounter = 0;
    /// <summary>
    /// Same throttle for OnCharacterShoot, kept separate from walking and driving.
    /// </summary>
    int shootSkipCounter = 0;

    private void Awake()
    {
        aiCanSeeMask = LayerMask.GetMask("Default", "Buildable");
        System_AI.aiMgr = this;
    }

    private void OnDestroy()
    {
        System_AI.aiMgr = null;
    }

    /// <summary>
    /// Returns null when spawning is disabled, no CharactersManager exists, or the game is not
    /// offline; otherwise returns the new CharacterAI, whose character sits at the origin of a new
    /// "Agent" object that carries the NavMeshAgent.
    /// </summary>
    public CharacterAI spawnAI(Vector3 pos, AITeam team, ItemType wantedWeapon = ItemType.None,
        CharacterType chType = CharacterType.Knubles, bool para = false)
    {
        if (AIManagerSettings.bNeverSpawnAIs) { return null; }
        if (CharactersManager.instance == null) { return null; }
        if (NetGame.state != NetGameState.Offline) { return null; }

        // Drop-out games put every spawned AI on the zombie team, whatever team argument was
        // passed.
        if (GameMode_Base.aiGameMode == AIGameMode.DropOutGame)
        {
            team = AITeam.Zombies;
        }

        UnityEngine.AI.NavMeshHit hit;

        // Ground spawns snap to the nearest NavMesh point within 64 units. Parachute spawns keep
        // the requested position, and so do ground spawns with no NavMesh point in range.
        if (!para && UnityEngine.AI.NavMesh.SamplePosition(pos, out hit, 64, NavMesh.AllAreas))
        {
            pos = hit.position;
        }

        if (GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer)
        {
            wantedWeapon = ItemType.WP_Sniper;
        }

        GameObject ch_obj = CharactersManager.instance.spawnCharacter(chType, pos, false, false);

        GameObject agentObject = new GameObject("Agent");
        NavMeshAgent agent = (NavMeshAgent)agentObject.AddComponent(typeof(NavMeshAgent));

        // Warp places the agent at pos; the character is then parented under the agent with zero
        // local offset, so both share that position.
        agent.Warp(pos);

        ch_obj.transform.SetParent(agentObject.transform);
        ch_obj.transform.localPosition = Vector3.zero;
        ch_obj.transform.localRotation = Quaternion.identity;

        // CharacterAI and Character are linked both ways below, through ch.myAI and ch_ai.ch.
        CharacterAI ch_ai = (CharacterAI)ch_obj.AddComponent(typeof(CharacterAI));
        ch_ai.wantedWeapon = wantedWeapon;
        ch_ai.agent = agent;
        

        Character ch = ch_obj.GetComponent<Character>();

        if (para)
        {
            ch.enableParachute();
        }

        ch.team = team;
        
        ch.myAI = ch_ai;
        ch_ai.ch = ch;

        // Team colours are applied only in team deathmatch.
        if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch)
        {
            ch.setTeamColors();
        }

        // AI characters keep no CharacterAddons component; its addon objects are cleared before
        // the component itself is removed.
        CharacterAddons ch_addons = ch.GetComponent<CharacterAddons>();
        if (ch_addons != null)
        {
            ch_addons.destroyAllAddonsObject();//in case there are unequipped models still on the skeleton
            
            Object.Destroy(ch_addons);
        }

        // Player counts are refreshed after the team is set, so the new AI is counted on its final
        // team.
        GameMode_Base.Singleton.refreshPlayerCounts();

        return ch_ai;
    }

    /// <summary>
    /// Tells every other character that has an AI that ch became invisible; characters without myAI
    /// are skipped.
    /// </summary>
    internal static void onCharacterBecameInvisible(Character ch)
    {
        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch_that_heard = Character.chars[i];

            if (ch_that_heard == ch)
            {
                continue;
            }

            if (ch_that_heard.myAI != null)
            {
                ch_that_heard.myAI.onCharacterBecameInvisible(ch);
            }
        }
    }

    /// <summary>
    /// Spreads a driving noise with a fixed 100-unit radius, measured eye to eye; otherwise it
    /// follows the same filters as OnCharacterWalking.
    /// </summary>
    public void OnCharacterDriving(Character ch, CharacterAudio.GroundType type, float speed)
    {
        if (ch.isInvisible() == true)
        {
            return;
        }

        // Player characters (myPC set) are never throttled; for others only every hundredth call
        // continues, for example the 100th and the 200th.
        if (ch.myPC == null)
        {
            walkSkipCounter++;

            if (walkSkipCounter % 100 != 0)
            {
                return;
            }
        }

        // In these modes only players make audible noise, so throttled AI calls that got through
        // still return here.
        if (GameMode_Base.aiGameMode == AIGameMode.AllVsPlayer || GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.Arena)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }

        float maxDistNoise = 100;

        float maxDistSQ = maxDistNoise * maxDistNoise;

        Vector3 ear = ch.getEyes();
        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch_that_heard = Character.chars[i];

            if (ch_that_heard == ch)
            {
                continue;
            }
            // An AI with hearingScale zero ignores all noise. Characters with no AI are not
            // skipped here, but they are never notified below.
            if (ch_that_heard.myAI != null)
            {
                if (ch_that_heard.myAI.hearingScale == 0.0f)
                {
                    continue;
                }
            }

            // In these modes teammates do not react to each other's noise.
            if (GameMode_Base.isZombieGame())
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }

            Vector3 dir = ch_that_heard.getEyes() - ear;
            float distSQ = dir.sqrMagnitude;

            if (distSQ < maxDistSQ)
            {
                // An AI does not inspect noise made by its own leader.
                if ((ch_that_heard.myAI != null) && (ch_that_heard.myAI.myLeader != ch))
                {
                    ch_that_heard.myAI.startInspectSound(ear);
                }
            }
        }
    }

    public void OnCharacterWalking(Character ch, CharacterAudio.GroundType type, float speed)
    {
        if (ch.isInvisible() == true)
        {
            return;
        }

        if (ch.myPC == null)
        {
            walkSkipCounter++;

            if (walkSkipCounter % 100 != 0)
            {
                return;
            }
        }

        if (GameMode_Base.aiGameMode == AIGameMode.AllVsPlayer || GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.Arena)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }

        float maxDistNoise;

        // The radius grows with speed: below 4 gives 2 units, below 8 gives 10, and anything else
        // gives 20. For example, speed 5 gives 10, which is compared against a squared distance of
        // 100.
        if (speed < 4)
        {
            maxDistNoise = 2;
        }
        else if (speed < 8)
        {
            maxDistNoise = 10;
        }
        else
        {
            maxDistNoise = 20;
        }

        float maxDistSQ = maxDistNoise * maxDistNoise;

        Vector3 ear = ch.getEyes();
        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch_that_heard = Character.chars[i];

            if (ch_that_heard == ch)
            {
                continue;
            }
            if (ch_that_heard.myAI != null)
            {
                if (ch_that_heard.myAI.hearingScale == 0.0f)
                {
                    continue;
                }
            }

            if (GameMode_Base.isZombieGame())
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }

            Vector3 dir = ch_that_heard.getEyes() - ear;
            float distSQ = dir.sqrMagnitude;

            if (distSQ < maxDistSQ)
            {
                if ((ch_that_heard.myAI != null) && (ch_that_heard.myAI.myLeader != ch))
                {
                    ch_that_heard.myAI.startInspectSound(ear);
                }
            }
        }
    }

    /// <summary>
    /// Spreads a gunshot noise from the shooter's transform position; r and w are not used. Shots
    /// are filtered by team only in DefendBeach and TankAttack, not in zombie or team deathmatch
    /// modes.
    /// </summary>
    public void OnCharacterShoot(Character ch, Ray r, Weapon w)
    {
        if (ch.myPC == null)
        {
            shootSkipCounter++;

            if (shootSkipCounter % 100 != 0)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.AllVsPlayer || GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }
        if (GameMode_Base.aiGameMode == AIGameMode.Arena)
        {
            if (ch.myPC == null)
            {
                return;
            }
        }

        float maxDistNoise;

        // Maze and zombie games use a 30-unit base radius, and all other modes use 100.
        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
        {
            maxDistNoise = 30;
        }
        else if (GameMode_Base.isZombieGame())
        {
            maxDistNoise = 30;
        }
        else
        {
            maxDistNoise = 100;
        }

        float maxDistSQ = maxDistNoise * maxDistNoise;

        List<Character> hearings = new List<Character>();

        Vector3 shootPos = ch.transform.position;

        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch_that_heard = Character.chars[i];

            if (ch_that_heard == ch)
            {
                continue;
            }
            if (ch_that_heard.myAI != null)
            {
                if (ch_that_heard.myAI.hearingScale == 0.0f)
                {
                    continue;
                }
            }

            if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }
            if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
            {
                if (ch_that_heard.team == ch.team)
                {
                    continue;
                }
            }

            Vector3 dir = ch_that_heard.transform.position - shootPos;
            float distSQ = dir.sqrMagnitude;

            if (ch_that_heard.myAI == null)
            {
                continue;
            }

            // hearingScale multiplies the squared radius, so the hearing distance scales by its
            // square root. With a 100 radius and a scale of 0.25, hearingSQ is 2500, which is 50
            // units.
            float hearingSQ = maxDistSQ * ch_that_heard.myAI.hearingScale;
            if (distSQ < hearingSQ)
            {
                if (ch_that_heard.myAI != null)
                {
                    ch_that_heard.myAI.startInspectSound(shootPos);
                }
            }
        }
    }

    /// <summary>
    /// Returns the smallest squared distance from p to any AI character that currently has a
    /// target, measured to the AI's own position; returns float.MaxValue when there is none.
    /// </summary>
    public static float findMinDistFromOtherTargetsSQUARED(Vector3 p)
    {
        float ret = float.MaxValue;

        for (int i = 0; i < Character.chars.Count; i++)
        {
            Character ch = Character.chars[i];

            if (ch.myAI == null)
            {
                continue;
            }

            CharacterAI ch_ai = ch.myAI;

            if (ch_ai.target == null)
            {
                continue;
            }

            Vector3 dir = ch_ai.transform.position - p;
            float distSQ = dir.sqrMagnitude;
            if (distSQ < ret)
            {
                ret = distSQ;
            }
        }

        return ret;
    }

    /// <summary>
    /// Tries five random zone points and keeps the one whose nearest targeting AI is farthest away.
    /// </summary>
    public static Vector3 getRandomAIPosInsideSafeZoneFarFromOthers()
    {
        Vector3 bestp = Vector3.zero;
        int sampleCount = 5;
        float bestMax = 0;
        for (int i = 0; i < sampleCount; i++)
        {
            Vector3 p = System_GameZone.getRandomPointWithinZone(1);
            if (System_GameZone.gameZone != null)
            {
                Vector3 toZoneCentre = System_GameZone.gameZone.transform.position - p;
                toZoneCentre.y = 0;
                float distMag = toZoneCentre.magnitude;
                // Points outside the zone radius or the safe camp radius, measured on the
                // horizontal plane, are discarded; when there is no gameZone, no point is
                // discarded.
                if (distMag > System_GameZone.gameZone.radius || distMag > System_GameZone.gameZone.safeCampSpotRadius)
                {
                    continue;
                }
            }

            float minOther = findMinDistFromOtherTargetsSQUARED(p);
            // Because bestMax starts at 0, a point is taken only if its distance is positive. If
            // every sample is discarded, Vector3.zero is returned.
            if (minOther > bestMax)
            {
                bestMax = minOther;
                bestp = p;
            }
        }
        return bestp;
    }
}

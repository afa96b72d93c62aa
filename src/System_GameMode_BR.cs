/*
 * Loads the battle-royale game mode scene and, once systems are ready, sets up offline AI play,
 * spawns the local player and picks a water level. doCharacterSpawnIfNeeded and respawnPlayer call
 * each other: a missing player is spawned and then respawned, and a respawn first makes sure a
 * player exists. respawnPlayer picks a spawn point by net state and game mode, places the player,
 * and reapplies clothes and addons.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class System_GameMode_BR : ISystem
{
    public static System_GameMode_BR singleton = null;

    public System_GameMode_BR()
    {
    }

    public override void Load()
    {
        base.Load();
        System_GameMode_BR.singleton = this;

        Core.LoadScene("Additive_GameMode_BR", LoadSceneMode.Additive);
    }

    public override void OnReady()
    {
        if (NetGame.state == NetGameState.Offline)
        {
            // create AI game
            GameMode_BR.Singleton.setupAIGame();

            System_GameMode_BR.doCharacterSpawnIfNeeded();
        }

        // A default level is set first, then each matching check below overrides it and the last
        // match wins. For example, a DropOutGame on map Tabs1 ends at -5, not -10.
        System_Water.SetWaterLevel(24.2f);

        if (GameMode_Base.aiGameMode == AIGameMode.DropOutGame)
        {
            System_Water.SetWaterLevel(-10f);
        }

        if (GameMode_Base.aiGameMode == AIGameMode.MazeGame)
        {
            System_Water.SetWaterLevel(40f);
        }

        if (Scene_Play.requestedMapName == "Tabs1")
        {
            System_Water.SetWaterLevel(-5f);
        }

        if (Scene_Play.requestedMapName == "Arena4")
        {
            System_Water.SetWaterLevel(-10f);
        }


        if (Scene_Play.requestedMapName == "TankLand2")
        {
            System_Water.SetWaterLevel(-56.1f);
        }


        if (Scene_Play.requestedMapName == "TankLand3")
        {
            System_Water.SetWaterLevel(51.1f);
        }


        if (Scene_Play.requestedMapName == "FirstIsland")
        {
            System_Water.SetWaterLevel(15.0f);
        }

    }

    public static void doCharacterSpawnIfNeeded()
    {
        if (CharactersManager.instance == null)
            return;

        // This early return ends the mutual recursion: once a player exists, the call that
        // respawnPlayer makes here does nothing.
        if (PlayerCharacter.Singleton != null)
            return;

        // Spawn default player character
        CharacterType characterType = CharacterType.Knubles;

        GameObject go = CharactersManager.instance.spawnCharacter(characterType, Vector3.zero, true, false);

        if (NetGame.Singleton != null)
            NetGame.Singleton.localPlayer = go.GetComponent<Character>();

        System_GameMode_BR.respawnPlayer();
    }

    public static void respawnPlayer()
    {
        doCharacterSpawnIfNeeded();

        GameObject go = PlayerCharacter.Singleton.gameObject;
        go.name = "LocalPlayer";

        Vector3 respawnPos;
        bool bPara = false;

        // Spawn choice, first match wins. Online play uses a point far from others. Offline play
        // prefers parachute zones (bPara true), then mode-specific points, and otherwise the
        // far-from-others point.
        if (NetGame.state != NetGameState.Offline)
        {
            respawnPos = RespawnZone.getRandomSpawnPoint_FarFromOthers(GameMode_Base.playerTeam);
        }
        else if (ParachutingSpawnZone.hasParaZones())
        {
            respawnPos = ParachutingSpawnZone.getRandomSpawnInAnyZone();
            bPara = true;
        }
        else if (GameMode_Base.aiGameMode == AIGameMode.Arena)
        {
            respawnPos = SpawnPoint.GetRandomSpawnPointForTeam(AITeam.None);
        }
        else if (GameMode_Base.aiGameMode == AIGameMode.TankAttack)
        {
            // TankAttack uses the active smart point first. Otherwise it takes the spawn nearest
            // the last death when that position is more than 1 unit from the origin, and otherwise
            // a random red point. A last death at (0, 0, 0.5) is only 0.5 away, so it falls
            // through to a random point.
            if (SmartPlayerRespawnPoint.currentlyActive != null)
                respawnPos = SmartPlayerRespawnPoint.currentlyActive.transform.position;
            else if (Vector3.Distance(PlayerCharacter.lastDeathPosition, Vector3.zero) > 1.0f)
                respawnPos = SpawnPoint.GetNearestSpawnPointForTeam(PlayerCharacter.lastDeathPosition, AITeam.Reds);
            else
                respawnPos = SpawnPoint.GetRandomSpawnPointForTeam(AITeam.Reds);
        }
        else if (GameMode_Base.aiGameMode == AIGameMode.DefendBeach)
        {
            Debug.Log("DEFENDBEACH: player team is " + GameMode_Base.playerTeam);
            respawnPos = SpawnPoint.GetRandomSpawnPointForTeam(GameMode_Base.playerTeam);
        }
        else
        {
            respawnPos = RespawnZone.getRandomSpawnPoint_FarFromOthers(GameMode_Base.playerTeam);
        }


        // The player is placed locally in every state. Only in the Playing state is NetGame also
        // asked to respawn at the same point.
        PlayerCharacter.Singleton.transform.position = respawnPos;

        if (NetGame.state == NetGameState.Playing)
        {
            NetGame.Singleton.requestRespawnAtPos(respawnPos);
        }

        // setup Character
        Character character = go.GetComponent<Character>();

        // These two checks read Scene_Play.prefs_singleplayer_gamemode_id, not the
        // GameMode_Base.aiGameMode used for spawn selection above. The camp-spot teleport happens
        // only when respawnCount is 0.
        if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.DefendBeach)
        {
            if (character.respawnCount == 0)
            {
                PlayerCharacter.Singleton.teleportToCampSpot();
            }
        }

        if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.BaseBuilding)
        {
            var pushing = go.GetComponent<CharacterPushing>();
            // Added only when missing, so repeated respawns never stack CharacterPushing
            // components.
            if (pushing == null)
            {
                pushing = go.AddComponent<CharacterPushing>();
            }
        }



        // Only offline play re-enables the Character and runs its respawn handling, passing
        // whether a parachute spawn was chosen.
        if (NetGame.state == NetGameState.Offline)
        {
            character.enabled = true;
            character.handleRespawn(bPara, false);
        }

        {
            CharacterClothes clothes = go.GetComponent<CharacterClothes>();

            if (clothes != null)
            {
                clothes.setFromPrefs();
            }
        }

        {
            CharacterAddons addons = go.GetComponent<CharacterAddons>();
            if (addons != null)
            {
                addons.setupPlayerAddons();
            }
        }
    }

    public override void Unload()
    {
        base.Unload();
        System_GameMode_BR.singleton = null;
        Core.UnloadScene("Additive_GameMode_BR");
    }

    public static SystemGroup __group = SystemGroup.Game;
}

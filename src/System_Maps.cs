/*
 * Loads at most one map at a time as an additive scene named "Additive_" plus the map name, and
 * remembers which one in loadedMap. ChangeMap unloads the current map and then loads the new one,
 * and Unload removes whatever is still loaded. The static tables convert scene names to display
 * labels and back, and choose the map list, team names and mode label for each AIGameMode. Every
 * list getter hands back one of the shared static lists itself, so a caller that edits the
 * returned list changes it for all later callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/*
	----------------- System_Maps ----------------------
	Loads a map additively and keeps the list of maps and teams for each game mode.
  */

public class System_Maps : ISystem
{
	public static SystemGroup __group = SystemGroup.Game;

	/// <summary>
	/// Set in Load and cleared in Unload, so it is null whenever the system is not loaded.
	/// </summary>
	public static System_Maps singleton;
	/// <summary>
	/// Holds the bare scene name of the loaded map, without the "Additive_" prefix; LoadMap and
	/// UnloadMap treat string.Empty as no map loaded.
	/// </summary>
	private string loadedMap = string.Empty;

	// global map def - to get proper name of maps to display inside game

	class MapDef
	{
		public string sceneName; // just a simple name, scene name
		public string label;

		public MapDef(string sceneName, string label)
		{
			this.sceneName = sceneName;
			this.label = label;
		}
	}


	/// <summary>
	/// Lookup table for both label directions; each lookup scans it in order and returns the first
	/// case-insensitive match.
	/// </summary>
	static MapDef[] maps =
	{
		new MapDef("TurretArena", "Turret Arena"),
		new MapDef("TankArena", "Tank Arena"),

		new MapDef("FirstIsland", "Small Town Island"),
		new MapDef("Arena", "Small Arena"),
		new MapDef("Arena2", "Big Arena"),
		new MapDef("Arena3", "Double Arena"),
		new MapDef("Arena4", "Platform Arena"),
		new MapDef("UgandaDefend3", "Bridges"),
		new MapDef("UgandaBeach", "Beach"),
		new MapDef("UgandaDefend2", "Trenches"),
		new MapDef("Dropout", "Dropout"),
		new MapDef("Maze", "Maze"),
		new MapDef("TankLand3", "Tank Castle"),
		new MapDef("TankLand", "Tank Land"),
		new MapDef("TankLand2", "Sky Road"),
		new MapDef("Frontline", "Frontline"),
		new MapDef("WorldTest", "Big Island"),
		new MapDef("Ugandan", "Pixel World"),
		new MapDef("BuildingLava", "Lava World"),
		new MapDef("BuildingFlat", "Flat World"),

		new MapDef("TeamArena1", "Team Arena 1"),
		new MapDef("TeamArena2", "Team Arena 2"),
		new MapDef("MP_SkyWorld", "Small Sky Road"),
		new MapDef("Tabs1", "Toon World"),
		new MapDef("UK_Dust", "UK_Dust"),
		new MapDef("TurretDefence", "Turret Defence")
	};


	/// <summary>
	/// Returned for ParachutesAttack by getMapSceneNamesForGameMode; each name must appear in maps
	/// or its label comes out empty.
	/// </summary>
	static List<string> parattackMaps = new List<string>() // GameMode.ParatroopersAttack
	{
		"FirstIsland",// must be on at least one map!
			"WorldTest",
		"Ugandan"
	};

	static List<string> arenaMaps = new List<string>() // GameMode.Arena
	{
		"TurretArena",
		"Arena4",
		"TankArena",  // tank/elevation test
		"Arena",
		"Arena2",
		"Arena3"
	};


	/// <summary>
	/// Returned for every mode that getMapSceneNamesForGameMode does not match, for example
	/// Deathmatch or TeamDeathMatch.
	/// </summary>
	static List<string> defaultMaps = new List<string>() // default for the rest
	{
		"Tabs1",
		"UK_Dust",
		"FirstIsland",// must be on at least one map!
			"WorldTest",
		"Ugandan",
		"TeamArena2"
	};


	static List<string> beachMaps = new List<string>() // GameMode.DefendBeach
	{
		"TurretDefence",
		"Frontline",
		"UgandaDefend3",
		"UgandaBeach",
		"UgandaDefend2"
	};

	static List<string> mazeMaps = new List<string>() // GameMode.MazeGame
	{
		"Maze"
	};

	static List<string> dropoutMaps = new List<string>() // GameMode.DropOutGame
	{
		"Dropout"
	};

	static List<string> buildingMaps = new List<string>() // GameMode.BaseBuilding
	{
		"BuildingFlat",
		"BuildingLava"
	};

	static List<string> tankMaps = new List<string>() // GameMode.TankAttack
	{
		"MP_SkyWorld",
		"TankLand3",
		"TankLand",
		"TankLand2"
	};

	static List<string> zombieTeams = new List<string>()
	{
		"Survivor",
		"Zombie"
	};

	/// <summary>
	/// Reverses the order of zombieTeams and uses plural names; getCountTeamsForGameMode returns it
	/// for ZombieTDM.
	/// </summary>
	static List<string> zombieTeamsSwapped = new List<string>()
	{
		"Zombies",
		"Survivors"
	};

	static List<string> warTeams = new List<string>()
	{

		"Red",
		"Blue"
	};
	/// <summary>
	/// Returned only by getCountTeamsForGameMode, for TankAttack.
	/// </summary>
	static List<string> tankTeams = new List<string>()
	{

		"Red (You)",
		"Blue (Enemies)"
	};

	static List<string> defendTeams = new List<string>()
	{
		"Attackers",
		"Defenders"
	};

	/// <summary>
	/// Shared empty list returned for modes that have no named teams.
	/// </summary>
	static List<string> emptyStrings = new List<string>();
	/// <summary>
	/// Single-entry list that getCountTeamsForGameMode returns for the modes that put the player
	/// against everyone else.
	/// </summary>
	static List<string> enemies = new List<string>() { "Enemies" };

	/// <summary>
	/// Only registers the singleton; no map is loaded until ChangeMap is called.
	/// </summary>
	public override void Load()
	{
		base.Load();

		// Register ourselves
		singleton = this;

	}

	/// <summary>
	/// The unload has to come first, because LoadMap does nothing while loadedMap is still set.
	/// </summary>
	public void ChangeMap(string mapName)
	{
		// Unload the old map

		UnloadMap();

		// Load the new one
		LoadMap(mapName);
	}


	void LoadMap(string mapName)
	{

		// A map is still loaded, so the request is dropped and the old map stays in place.
		if (loadedMap != string.Empty)
		{
			// Previous map is still loaded, should not happen
			return;
		}

		// Recorded before the scene load so that UnloadMap later knows which scene to remove.
		loadedMap = mapName;

		// For example, "Arena2" loads the scene "Additive_Arena2".
		Core.LoadScene("Additive_" + mapName, LoadSceneMode.Additive);
	}

	void UnloadMap()
	{

		// Nothing is loaded, so a second call to UnloadMap has no effect.
		if (loadedMap == string.Empty)
		{
			return;
		}

		Core.UnloadScene("Additive_" + loadedMap);
		// Clearing this lets the next LoadMap go ahead.
		loadedMap = string.Empty;
	}

	/// <summary>
	/// Scans the scenes in the build settings and accepts mapName if it matches a scene file name
	/// either as given or with the "Additive_" prefix. The comparison is case-sensitive.
	/// </summary>
	public static bool isMapKnown(string mapName)
	{
		int scenesCount = SceneManager.sceneCountInBuildSettings;
		string[] scenes = new string[scenesCount];
		for (int i = 0; i < scenes.Length; i++)
		{
			// Keeps only the file name, with no folders and no extension, so it can be compared
			// with bare map names.
			scenes[i] = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
		}

		for(int i=0;i<scenes.Length;i++)
      {

			if (mapName.CompareTo(scenes[i]) == 0) return true;


			string additiveName = "Additive_" + mapName;
			if (additiveName.CompareTo(scenes[i]) == 0) return true;
		}
		// No build scene matched, which also happens when the build settings list no scenes.
		return false;
	}

	/// <summary>
	/// Case-insensitive linear search over maps; returns string.Empty for an unknown scene, and
	/// callers such as UI_ServerItem then fall back to the raw name.
	/// </summary>
	public static string getLabelNameForSceneName(string scene)
	{
		for (int i = 0; i < maps.Length; i++)
		{
			MapDef md = maps[i];
			if (string.Compare(md.sceneName, scene, true) == 0) return md.label;
		}

		return string.Empty;
	}


	/// <summary>
	/// Reverse of getLabelNameForSceneName: case-insensitive label match, with string.Empty when
	/// nothing matches.
	/// </summary>
	public static string getSceneNameForLabel(string label)
	{
		for (int i = 0; i < maps.Length; i++)
		{
			MapDef md = maps[i];
			if (string.Compare(md.label, label, true) == 0) return md.sceneName;
		}

		return string.Empty;
	}


	/// <summary>
	/// False only for SnipersAllVsPlayer; every other mode allows the setting.
	/// </summary>
	internal static bool canChangeSettingFlamersFor(AIGameMode gm)
	{
		if (gm == AIGameMode.SnipersAllVsPlayer) return false;
		return true;
	}

	internal static bool canChangeSettingBazookasFor(AIGameMode gm)
	{
		if (gm == AIGameMode.SnipersAllVsPlayer) return false;
		return true;
	}

	public static string getGameModeLabel(AIGameMode gm)
	{

		if (UI_MainMenu.bIsReleased == false && System_Main.targetGame == TargetGame.TABG)
		{

			// old names
			if (gm == AIGameMode.AllVsPlayer) return "1 vs All";
			if (gm == AIGameMode.SnipersAllVsPlayer) return "Snipers 1 vs All";
			if (gm == AIGameMode.Deathmatch) return "Deathmatch";
			if (gm == AIGameMode.DefendBeach) return "Attack and Defend";
			if (gm == AIGameMode.DropOutGame) return "Dropout";
			if (gm == AIGameMode.MazeGame) return "Maze";
			if (gm == AIGameMode.TankAttack) return "Tanks";
			if (gm == AIGameMode.TeamDeathMatch) return "Team Deathmatch";
			if (gm == AIGameMode.Zombie1vsAll) return "Zombie 1 vs All";
			if (gm == AIGameMode.ZombieTDM) return "Zombie Team Deathmatch";
			if (gm == AIGameMode.Arena) return "Arena";
			if (gm == AIGameMode.ParachutesAttack) return "Paratroopers";
			if (gm == AIGameMode.BaseBuilding) return "Base Building";
			return "TODO";
		}
		else
		{

			if (gm == AIGameMode.AllVsPlayer) return "Battle Royale 1 vs All";
			if (gm == AIGameMode.SnipersAllVsPlayer) return "Sniper Only 1 vs All";
			if (gm == AIGameMode.Deathmatch) return "Battle Royale DM";
			if (gm == AIGameMode.DefendBeach) return "Attack vs Defend";
			if (gm == AIGameMode.DropOutGame) return "Dropout";
			if (gm == AIGameMode.MazeGame) return "Maze";
			if (gm == AIGameMode.TankAttack) return "Tank Battle";
			if (gm == AIGameMode.TeamDeathMatch) return "Battle Royale TDM";
			if (gm == AIGameMode.Zombie1vsAll) return "Zombie Battle Royale 1 vs All";
			if (gm == AIGameMode.ZombieTDM) return "Zombie Battle Royale TDM";
			if (gm == AIGameMode.Arena) return "Battle Arena";
			if (gm == AIGameMode.ParachutesAttack) return "Paratroopers Attack";
			if (gm == AIGameMode.BaseBuilding) return "Base Building";
			return "TODO";
		}
	}

	/// <summary>
	/// DefendBeach and both zombie modes have their own teams, the modes listed next get the empty
	/// list, and anything else, such as TeamDeathMatch, falls through to warTeams.
	/// </summary>
	public static List<string> getPlayerTeamsForGameMode(AIGameMode gm)
	{
		if (gm == AIGameMode.DefendBeach) return defendTeams;
		if (gm == AIGameMode.Zombie1vsAll) return zombieTeams;
		if (gm == AIGameMode.ZombieTDM) return zombieTeams;
		if (gm == AIGameMode.Arena) return emptyStrings;
		if (gm == AIGameMode.TankAttack) return emptyStrings;
		if (gm == AIGameMode.DropOutGame) return emptyStrings;
		if (gm == AIGameMode.MazeGame) return emptyStrings;
		if (gm == AIGameMode.Deathmatch) return emptyStrings;
		if (gm == AIGameMode.AllVsPlayer) return emptyStrings;
		if (gm == AIGameMode.SnipersAllVsPlayer) return emptyStrings;
		if (gm == AIGameMode.BaseBuilding) return emptyStrings;
		if (gm == AIGameMode.ParachutesAttack) return emptyStrings;

		return warTeams;
	}

	/// <summary>
	/// Unlike getPlayerTeamsForGameMode, Zombie1vsAll, MazeGame, Deathmatch and both AllVsPlayer
	/// modes return enemies, ZombieTDM returns zombieTeamsSwapped and TankAttack returns tankTeams.
	/// </summary>
	public static List<string> getCountTeamsForGameMode(AIGameMode gm)
	{

		if (gm == AIGameMode.DefendBeach) return defendTeams;
		if (gm == AIGameMode.Zombie1vsAll) return enemies;
		if (gm == AIGameMode.ZombieTDM) return zombieTeamsSwapped;
		if (gm == AIGameMode.Arena) return emptyStrings;
		if (gm == AIGameMode.TankAttack) return tankTeams;
		if (gm == AIGameMode.DropOutGame) return emptyStrings;
		if (gm == AIGameMode.BaseBuilding) return emptyStrings;
		if (gm == AIGameMode.ParachutesAttack) return emptyStrings;
		if (gm == AIGameMode.MazeGame) return enemies;
		if (gm == AIGameMode.Deathmatch) return enemies;
		if (gm == AIGameMode.AllVsPlayer) return enemies;
		if (gm == AIGameMode.SnipersAllVsPlayer) return enemies;
		return warTeams;
	}

	/// <summary>
	/// For example, Arena yields six labels in the order of arenaMaps, from "Turret Arena" to
	/// "Double Arena".
	/// </summary>
	public static List<string> getMapLabelNamesForGameMode(AIGameMode gm)
	{
		List<string> scenes = getMapSceneNamesForGameMode(gm);
		return getLabelNamesForSceneNames(scenes);
	}

	// converts scene names to labels
	static List<string> getLabelNamesForSceneNames(List<string> scenes)
	{
		List<string> labels = new List<string>();
		for (int i = 0; i < scenes.Count; i++)
		{
			// An unknown scene still adds an empty label, so label i stays matched with scene i as
			// returned by getMapSceneNameForGameModeByIndex.
			string label = getLabelNameForSceneName(scenes[i]);
			labels.Add(label);
		}
		return labels;
	}

	/// <summary>
	/// MazeGame has one map, so index 0 returns "Maze" and index 1 or -1 returns string.Empty.
	/// </summary>
	public static string getMapSceneNameForGameModeByIndex(AIGameMode gm, int index)
	{
		List<string> scenes = getMapSceneNamesForGameMode(gm);

		// index out of range?
		if (scenes.Count <= index) return string.Empty;
		if (index < 0) return string.Empty;

		return scenes[index];
	}

	public static List<string> getMapSceneNamesForGameMode(AIGameMode gm)
	{
		if (gm == AIGameMode.BaseBuilding) return buildingMaps;
		if (gm == AIGameMode.ParachutesAttack) return parattackMaps;
		if (gm == AIGameMode.Arena) return arenaMaps;
		if (gm == AIGameMode.DefendBeach) return beachMaps;
		if (gm == AIGameMode.DropOutGame) return dropoutMaps;
		if (gm == AIGameMode.MazeGame) return mazeMaps;
		if (gm == AIGameMode.TankAttack) return tankMaps;
		return defaultMaps;
	}


	/// <summary>
	/// Removes the loaded map scene before dropping the singleton.
	/// </summary>
	public override void Unload()
	{
		base.Unload();

		UnloadMap();

		singleton = null;
	}
}

using UnityEngine;

/// <summary>
/// Base of the game modes. The mode is the match setting that Scene_Play holds; the teams are set
/// by the mode's setup from the same settings, or by NetGame online.
/// </summary>
public class GameMode_Base : MonoBehaviour
{
	public static GameMode_Base Singleton;

	public static AIGameMode aiGameMode
	{
		get { return Scene_Play.prefs_singleplayer_gamemode_id; }
		set { Scene_Play.prefs_singleplayer_gamemode_id = value; }
	}

	public static AITeam playerTeam = AITeam.None;
	public static AITeam otherTeam = AITeam.None;

	public static bool isZombieGame()
	{
		return aiGameMode == AIGameMode.Zombie1vsAll || aiGameMode == AIGameMode.ZombieTDM;
	}

	/// <summary>
	/// The modes where every bot fights the player and spares the other bots.
	/// </summary>
	public static bool isEveryoneUnitedAgainstPlayer()
	{
		return aiGameMode == AIGameMode.AllVsPlayer || aiGameMode == AIGameMode.SnipersAllVsPlayer;
	}

	public virtual void refreshPlayerCounts()
	{
	}
}

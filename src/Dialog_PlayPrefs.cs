/*
 * A single-player setup dialog. Show resets the opponent slider and the game mode dropdown.
 * OnDropdownGameModeChanged fills and reveals the team dropdown for modes that have teams. Play
 * copies the chosen mode, team and bazooka setting into static Scene_Play fields, picks a map name
 * for the mode and loads the "Play" scene. The mode dropdown index is the only link between these
 * methods, so the dropdown's order must match the index checks in both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dialog_PlayPrefs : MonoBehaviour
{
	
	public Slider sliderOpponents;
	public Dropdown dropdownGamemode;
	public Text txt_opponents;
	public Dropdown dropdownTeam;
	public Text txt_titleTeam;
	public Dropdown dropdownBazookas;
	private int minOpponents=1;
	/// <summary>
	/// The slider range maps onto 1 to 64 opponents.
	/// </summary>
	private int maxOpponents=64;

	public void Show()
	{
		this.gameObject.SetActive(true);

		// The midpoint of the slider, shown as 32 opponents.
		sliderOpponents.value=0.5f;
		UpdateOpponents(sliderOpponents.value);

		dropdownGamemode.value=0;
		txt_titleTeam.gameObject.SetActive(false);
		dropdownTeam.gameObject.SetActive(false);
		OnDropdownGameModeChanged(0);

	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void UpdateOpponents(float frac)
	{
		// The cast truncates: frac 0.5 gives 1 + 0.5 * 63 = 32.5, shown as 32, and frac 1 gives
		// 64.
		txt_opponents.text=(( int)(minOpponents+(frac*(maxOpponents-minOpponents)))).ToString();
	}

	public void	OnDropdownGameModeChanged(int modeIndex)
	{
		txt_titleTeam.gameObject.SetActive(false);
		dropdownTeam.gameObject.SetActive(false);

		bool bTeamSelectionNeeded=false;

		List<String> options=new List<string>();

		dropdownTeam.ClearOptions();

		// Maze, dropout and tank attack return with the team controls hidden and no options added.
		if (modeIndex==6) {//maze

			return;
		}
		if (modeIndex==7) {//dropout

			return;
		}
		if (modeIndex==8) {//tank attack

			return;
		}
		
		if (modeIndex==2)//tdm
		{
			dropdownTeam.ClearOptions();
			
			options.Clear();
			options.Add("RED");
			options.Add("BLUE");
			bTeamSelectionNeeded=true;
		}

		// Mode 5 also passes this test; the next block then replaces these options with attacker
		// and defender names.
		if (modeIndex>2)//3=zombie1vsall,4=zombietdm
		{
			dropdownTeam.ClearOptions();
			
			options.Clear();
			options.Add("SURVIVOR");
			options.Add("ZOMBIE");
			bTeamSelectionNeeded=true;
		}

		if (modeIndex == 5) {//defendbeach
			dropdownTeam.ClearOptions();
			options.Clear();
			options.Add("ATTACKERS");
			options.Add("DEFENDERS");
			bTeamSelectionNeeded=true;
		}

		if (bTeamSelectionNeeded)
		{
			txt_titleTeam.gameObject.SetActive(true);
			dropdownTeam.gameObject.SetActive(true);
			dropdownTeam.AddOptions(options);
		}

		if (!bTeamSelectionNeeded)
		{
			txt_titleTeam.gameObject.SetActive(false);
			dropdownTeam.gameObject.SetActive(false);
		}
	}

	public void Play()
	{

		int modeIndex = dropdownGamemode.value;

		if (modeIndex == 0) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.Deathmatch;
		}
		if (modeIndex == 1) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.AllVsPlayer;
		}
		if (modeIndex == 2) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.TeamDeathMatch;
		}
		if (modeIndex == 3) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.Zombie1vsAll;
		}
		if (modeIndex == 4) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.ZombieTDM;
		}
		if (modeIndex == 5) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.DefendBeach;
		}
		if (modeIndex == 6) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.MazeGame;

		}
		if (modeIndex == 7) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.DropOutGame;

		}
		if (modeIndex == 8) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.TankAttack;

		}
		if (modeIndex == 9) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.Arena;

		}
		if (modeIndex == 10) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.ParachutesAttack;

		}
		if (modeIndex == 11) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.SnipersAllVsPlayer;

		}
		if (modeIndex == 12) {
			Scene_Play.prefs_singleplayer_gamemode_id=AIGameMode.BaseBuilding;

		}
		

		// An index into whichever two-option team list is shown, so 0 is the first team listed.
		Scene_Play.prefs_singleplayer_gamemode_team_id=dropdownTeam.value;

		//show animated loadingSCreen
		System_LoadScreen.singleton.ShowLoadScreen();
		// The default map for every mode not overridden below.
		Scene_Play.requestedMapName="Ugandan";


		Scene_Play.prefs_singleplayer_gamemode_allow_bazookas=dropdownBazookas.value;

		if (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.DefendBeach) {
			Scene_Play.requestedMapName="UgandaBeach";
		}




		if (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.MazeGame) {
			Scene_Play.requestedMapName="Maze";
		}
		
		
		
		
		if (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.DropOutGame) {
			Scene_Play.requestedMapName="Dropout";
		}
		
		
		
		
		if (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.TankAttack) {
			Scene_Play.requestedMapName="TankLand";
		}

		if (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.Arena) {
			Scene_Play.requestedMapName="Arena";
		}
		
		
		
		// The Scene_Play fields are static, so the choices made here survive this scene load.
		SceneManager.LoadScene("Play");



	}
}

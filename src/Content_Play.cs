/*
 * Offline game setup page. Dropdowns choose game mode, map, team, two weapon settings and
 * difficulty, and two sliders set player counts for up to two teams. RefreshTeams and RefreshMap
 * rebuild the team and map choices and decide which controls are visible, using System_Maps
 * queries for the selected mode. Play reads the visible controls, writes them into static
 * Scene_Play preferences and loads the Play scene behind the load screen. The game mode dropdown
 * index is cast straight to AIGameMode throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Content_Play : IContent {
    public Dropdown dropdownGamemode;
    public Dropdown dropdownMap;
    public Dropdown dropdownTeam;
    public Dropdown dropdownBazookas;
    public Dropdown dropdownFlamers;
    public Dropdown dropdownDiffLvl;
    /// <summary>
    /// Team size limits used by the slider clamps; UpdateTotalPlayers replaces them.
    /// </summary>
    int curMinPlayersInTeam = 1;
    int curMaxPlayersInTeam = 64;

    public Slider sliderTeamACount;
    public Slider sliderTeamBCount;
    public Text txtTeamACount;
    public Text txtTeamBCount;

    public Text txtTeamAName;
    public Text txtTeamBName;

    public Text txtBazookas;
    public Text txtFlamers;

    /// <summary>
    /// Each slider ranges from min to max - min, while curMaxPlayersInTeam keeps the full max as
    /// the combined cap for both teams. With (1, 64), each slider spans 1..63 and A + B is later
    /// clamped to at most 64.
    /// </summary>
    void UpdateTotalPlayers(int min, int max) {
        sliderTeamACount.minValue = min;
        sliderTeamACount.maxValue = max - min;

        sliderTeamBCount.minValue = min;
        sliderTeamBCount.maxValue = max - min;

        curMinPlayersInTeam = min;
        curMaxPlayersInTeam = max;
    }

    void Awake() {
        var items = new List<string>();

        int level = 0;
        /// Add AI modes
        foreach (AIGameMode item in Enum.GetValues(typeof(AIGameMode))) {
            if (item == AIGameMode.MaxGameModes)
                continue;
            if (item == AIGameMode.BaseBuilding)
                continue;

            var label = System_Maps.getGameModeLabel(item).ToUpper();
            if (label == "TODO")
                break;
            // Before release, TABG builds number the labels, so the first kept mode becomes Level
            // 1 - <LABEL>.
            if (!UI_MainMenu.bIsReleased) {
                if (System_Main.targetGame == TargetGame.TABG) {
                    level++;
                    label = $"Level {level} - {label}";
                }
            }
            items.Add(label);
        }

        dropdownGamemode.AddOptions(items);
        UpdateTotalPlayers(1, 64);

        // Option order maps to difficulty 1, 2 and 3 in Play, which adds one to the index.
        var diffLvlNames = new List<string>();
        diffLvlNames.Add("EASY");
        diffLvlNames.Add("NORMAL");
        diffLvlNames.Add("SURVIVAL");
        dropdownDiffLvl.AddOptions(diffLvlNames);
    }
    public override void OnShow() {
        gameObject.SetActive(true);

        // Runs both clamps once so the count texts match the slider values.
        OnSliderTeamAChanged();
        OnSliderTeamBChanged();

        dropdownGamemode.value = 0;
        dropdownMap.value = 0;
        dropdownTeam.value = 0;
        // Index 1 makes NORMAL the default difficulty.
        dropdownDiffLvl.value = 1;
        dropdownBazookas.value = 0;

        sliderTeamACount.gameObject.SetActive(false);
        sliderTeamBCount.gameObject.SetActive(false);

        // RefreshTeams reads dropdownMap.value, which was reset to 0 above, so it runs against the
        // first map before RefreshMap rebuilds the map list.
        RefreshTeams();
        RefreshMap();
    }

    public override void OnHide() {

    }



    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the pair consistent: when this dropdown is 2, the other drops to 0, and when this one
    /// is 1, an other at 2 is lowered to 1, so the two are never both 2.
    /// </summary>
    void UpdateWeaponDDs(Dropdown that, Dropdown other) {
        if (that.value == 2)
            other.value = 0;

        if (that.value == 1 && other.value == 2)
            other.value = 1;
    }
    public void OnDropdownBazookasChanged(int to) {
        UpdateWeaponDDs(dropdownBazookas, dropdownFlamers);
    }
    public void OnDropdownFlamersChanged(int to) {
        UpdateWeaponDDs(dropdownFlamers, dropdownBazookas);
    }
    /// <summary>
    /// Clamps team A so that A + B stays within curMaxPlayersInTeam, then raises A to the minimum
    /// if needed; the minimum wins when both apply. Example with max 64: B = 50 and A = 20 gives A
    /// = 14.
    /// </summary>
    public void OnSliderTeamBChanged() {
        int valA = (int)sliderTeamACount.value;
        int valB = (int)sliderTeamBCount.value;
        int diff = curMaxPlayersInTeam - valB;
        if (valA > diff)
            valA = diff;

        if (valA < curMinPlayersInTeam)
            valA = curMinPlayersInTeam;

        sliderTeamACount.value = valA;

        txtTeamACount.text = valA.ToString();
        txtTeamBCount.text = valB.ToString();
    }
    /// <summary>
    /// Mirror of OnSliderTeamBChanged: team B is clamped to max - A and to at least the minimum,
    /// and team A is left as it is.
    /// </summary>
    public void OnSliderTeamAChanged() {
        int valA = (int)sliderTeamACount.value;
        int valB = (int)sliderTeamBCount.value;
        int diff = curMaxPlayersInTeam - valA;
        if (valB > diff)
            valB = diff;

        if (valB < curMinPlayersInTeam)
            valB = curMinPlayersInTeam;

        sliderTeamBCount.value = valB;

        txtTeamACount.text = valA.ToString();
        txtTeamBCount.text = valB.ToString();
    }


    /// <summary>
    /// Map options are replaced only when the mode has at least one map; otherwise the previous
    /// options stay. Each name is censored and upper-cased.
    /// </summary>
    public void RefreshMap() {
        int value = dropdownGamemode.value;

        var maps = System_Maps.getMapLabelNamesForGameMode((AIGameMode)value);
        if (maps.Count > 0) {
            var items = new List<string>();
            foreach (var item in maps) {

                var censored = Censorship.censorText(item);
                items.Add(censored.ToUpper());
            }
            dropdownMap.value = 0;
            dropdownMap.ClearOptions();
            dropdownMap.AddOptions(items);
        }
    }
    public void RefreshTeams() {
        int value = dropdownGamemode.value;

        // Each weapon dropdown and its label are shown only when System_Maps allows that setting
        // for the mode.
        bool Allow_BazookasDropdown = System_Maps.canChangeSettingBazookasFor((AIGameMode)dropdownGamemode.value);
        dropdownBazookas.gameObject.active = Allow_BazookasDropdown;
        txtBazookas.gameObject.active = Allow_BazookasDropdown;

        bool Allow_FlamersDropdown = System_Maps.canChangeSettingFlamersFor((AIGameMode)dropdownGamemode.value);
        dropdownFlamers.gameObject.active = Allow_FlamersDropdown;
        txtFlamers.gameObject.active = Allow_FlamersDropdown;


        var teams = System_Maps.getPlayerTeamsForGameMode((AIGameMode)value);

        dropdownTeam.gameObject.SetActive(false);

        // Mode index 8 with map index 0 caps the total at 32 players; every other combination uses
        // 64.
        if (dropdownGamemode.value == 8 && dropdownMap.value == 0) {
            UpdateTotalPlayers(1, 32);
        } else {
            UpdateTotalPlayers(1, 64);
        }


        // The team dropdown stays hidden when the mode has no player teams, and also for mode 8 on
        // map 1.
        if (teams.Count == 0 || (dropdownGamemode.value == 8 && dropdownMap.value == 1)) {

        } else {
            dropdownTeam.gameObject.SetActive(true);

            var items = new List<string>();
            foreach (var item in teams) {
                items.Add(item.ToUpper());
            }
            dropdownTeam.value = 0;
            dropdownTeam.ClearOptions();
            dropdownTeam.AddOptions(items);


            // Team names are taken from the player team list here; the optional team list below
            // overwrites them when it has entries.
            if (teams.Count == 1)
                txtTeamAName.text = teams[0];
            if (teams.Count == 2) {
                txtTeamAName.text = teams[0];
                txtTeamBName.text = teams[1];
            }
        }

        var optTeams = System_Maps.getCountTeamsForGameMode((AIGameMode)value);

        sliderTeamACount.gameObject.SetActive(false);
        sliderTeamBCount.gameObject.SetActive(false);
        // The default counts are a quarter of the cap (16 for 64, 8 for 32) and stay in effect
        // only when no team slider is shown.
        sliderTeamACount.value = curMaxPlayersInTeam / 2 / 2;
        sliderTeamBCount.value = curMaxPlayersInTeam / 2 / 2;
        if (optTeams.Count == 0 || (dropdownGamemode.value == 8 && dropdownMap.value == 1)) {

        } else {

            // One optional team shows only slider A, preset to 24; two optional teams show both
            // sliders at 12 each.
            if (optTeams.Count == 1) {
                sliderTeamACount.gameObject.SetActive(true);
                txtTeamAName.text = optTeams[0].ToUpper();
                sliderTeamACount.value = 24;
            }
            if (optTeams.Count == 2) {
                sliderTeamACount.gameObject.SetActive(true);
                sliderTeamBCount.gameObject.SetActive(true);

                txtTeamAName.text = optTeams[0].ToUpper();
                txtTeamBName.text = optTeams[1].ToUpper();
                sliderTeamACount.value = 12;
                sliderTeamBCount.value = 12;
            }
        }
    }

    /// <summary>
    /// Hidden sliders count as zero opponents.
    /// </summary>
    public void Play() {
        Scene_Play.prefs_singleplayer_gamemode_id = (AIGameMode)dropdownGamemode.value;
        Scene_Play.requestedMapName = System_Maps.getMapSceneNameForGameModeByIndex((AIGameMode)dropdownGamemode.value, dropdownMap.value);

        Scene_Play.prefs_singleplayer_opponents_team_a = 0;
        Scene_Play.prefs_singleplayer_opponents_team_b = 0;

        if (sliderTeamACount.gameObject.active)
            Scene_Play.prefs_singleplayer_opponents_team_a = (int)sliderTeamACount.value;
        else
            Scene_Play.prefs_singleplayer_opponents_team_a = 0;

        if (sliderTeamBCount.gameObject.active)
            Scene_Play.prefs_singleplayer_opponents_team_b = (int)sliderTeamBCount.value;
        else
            Scene_Play.prefs_singleplayer_opponents_team_b = 0;


        // The player takes one slot on their chosen team, so that team's opponent count drops by
        // one. Normal modes map team 0 to A and team 1 to B, ZombieTDM maps them the other way
        // round, and Zombie1vsAll leaves both counts unchanged. Example: sliders 12 and 12 with
        // team 0 in a normal mode give A = 11 and B = 12.
        if (dropdownTeam.gameObject.active) {
            /// Zombie modes
            if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.ZombieTDM) {
                if (dropdownTeam.value == 1)
                    Scene_Play.prefs_singleplayer_opponents_team_a -= 1;
                else if (dropdownTeam.value == 0)
                    Scene_Play.prefs_singleplayer_opponents_team_b -= 1;
            }
            else if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.Zombie1vsAll) {
            }
            else {
                if (dropdownTeam.value == 0)
                    Scene_Play.prefs_singleplayer_opponents_team_a -= 1;
                else if (dropdownTeam.value == 1)
                    Scene_Play.prefs_singleplayer_opponents_team_b -= 1;
            }
        }
        else {
            // With no team choice but two visible sliders, the player's slot is taken from team A.
            if (sliderTeamACount.gameObject.active && sliderTeamBCount.gameObject.active) {
                Scene_Play.prefs_singleplayer_opponents_team_a -= 1;
            }
        }


        if (dropdownTeam.gameObject.active)
            Scene_Play.prefs_singleplayer_gamemode_team_id = dropdownTeam.value;
        else
            Scene_Play.prefs_singleplayer_gamemode_team_id = 0;

        Scene_Play.prefs_singleplayer_gamemode_allow_bazookas = dropdownBazookas.value;
        Scene_Play.prefs_singleplayer_gamemode_allow_flamers = dropdownFlamers.value;

        // Stored as 1 to 3 rather than as the 0-based index.
        Scene_Play.prefs_singleplayer_difficulity = dropdownDiffLvl.value + 1;

        Scene_Play.prefs_singleplayer_bRandomGame = false;
        System_LoadScreen.singleton.ShowLoadScreen();
        SceneManager.LoadScene("Play");
    }
}

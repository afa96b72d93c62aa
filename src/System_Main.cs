/*
 * Holds global game state and helpers: a 16-entry cloth palette with converters, a byte packing of
 * two palette ids, skin colours, ad throttling, and PlayerPrefs-backed flags, reward days and
 * stats. Load resets game speed and time scale, stores a default player name, initializes Unity
 * Ads for the current project type and target game, and publishes Singleton. OnReady registers
 * five upgrade tabs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

/// <summary>
/// A plain 0–255 RGB triple; the converters divide each channel by 255 to get Unity Color
/// components.
/// </summary>
public struct FastColor
{
    public FastColor(byte red, byte green, byte blue)
    {
        r = red;
        g = green;
        b = blue;
    }

    public byte r;
    public byte g;
    public byte b;
}

public class System_Main : ISystem
{
    public static SystemGroup __group = SystemGroup.Engine;
    public static System_Main Singleton;

    /// <summary>
    /// Matches the length of clothColorId, and ClothColorPicker reverses indices as
    /// clothColorNum-1-id. Ids 0..15 also fit the 4-bit fields used by GetTorsoAndLegsClothIdByte.
    /// </summary>
    public static int clothColorNum = 16;
    public static FastColor[] clothColorId = new FastColor[] {
            new FastColor (19,19,19), //dark black
			new FastColor (173,173,173), //white
			new FastColor (71,71,71),	//gray
			new FastColor (52,52,48),//black gray
			new FastColor (79,34,34),//brown
			new FastColor (44,52,66), //blue
			new FastColor (30,104,255), //blue
			new FastColor (65,141,22), //green
			new FastColor (84,45,83), //violet
			new FastColor (188,151,0), //golden
			new FastColor (218,122,0), //orange
			new FastColor (174,28,102), //pink
			new FastColor (158,13,8),  //red
			new FastColor (26,23,73), //dark blue
			new FastColor (167,161,113), //light brown
			new FastColor (41,28,3) //dark brown
		};

    public static float gameSpeed = 1.0f;

    public static string gameIdAppstore = "YOUR_APPSTORE_APP_ID";
    public static string curGameVersion = "1.7";
    public static TargetGame targetGame = TargetGame.SBR;

    public override void Load()
    {
        ResetGameSpeed();

        Time.timeScale = 1.0f;

        string playerName = System_SimplyData.GetString("playername");
        // An empty stored name is replaced by a default, so later readers get a non-empty name.
        if (playerName == string.Empty)
        {
            System_SimplyData.SetString("playername", "Unknown Player");
        }

        // At most one Initialize call runs for a given project type, and for TABSBattleRoyale the
        // targetGame picks between two ids. Any other project type skips initialization.
        if (!Advertisement.isInitialized)
        {
            bool debug_mode_for_ads = false;
            if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_1", debug_mode_for_ads);
            if (CurrentProjectType.type == ProjectType.SurvivalBattleRoyale)
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_2", debug_mode_for_ads);
            if (CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_3", debug_mode_for_ads);
            if (CurrentProjectType.type == ProjectType.TABSBattleRoyale)
            {
                if (System_Main.targetGame == TargetGame.SBR)
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_4", debug_mode_for_ads);
                if (System_Main.targetGame == TargetGame.TABG)
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID_5", debug_mode_for_ads);
            }
        }

        // A value of -1 asks Unity to use the platform's default frame rate.
        Application.targetFrameRate = -1;

        Singleton = this;
    }

    public override void OnReady()
    {
        System_Upgrades.singleton.uiUpgrades.AddTabItem("Health", "extrahealth", 0, 100, 1);
        System_Upgrades.singleton.uiUpgrades.AddTabItem("Stamina", "extrastamina", 0, 100, 1);
        System_Upgrades.singleton.uiUpgrades.AddTabItem("Health Regen Speed", "extrahealthregenspeed", 0, 100, 1);
        System_Upgrades.singleton.uiUpgrades.AddTabItem("Jump Force", "extrajumpforce", 0, 100, 1);
        System_Upgrades.singleton.uiUpgrades.AddTabItem("Run Speed", "extrarunspeed", 0, 100, 1);
    }

    public override void Unload()
    {
        ResetGameSpeed();

        Singleton = null;
    }

    public static bool WasNotifsRegistered = false;

	/// <summary>
	/// The flag turns every call after the first into a no-op.
	/// </summary>
	public static void RegisterForLocalNotifsAndUpdateNotifs()
    {
        if (WasNotifsRegistered)
            return;

        updateLocalNotificationsSystem();

        WasNotifsRegistered = true;
    }

    public static void updateLocalNotificationsSystem()
    {
    }

    public static void OpenRate()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    /// <summary>
    /// Packs the shirt id into the low 4 bits and the legs id into the high 4 bits; for example,
    /// shirt 5 and legs 12 give 0xC5 = 197. Both ids must stay within 0..15, or they spill into the
    /// other field or out of the byte.
    /// </summary>
    public static byte GetTorsoAndLegsClothIdByte()
    {
        byte legsClothId = (byte)System_SimplyData.GetInt("cloth_legs_colorId");
        byte shirtClothId = (byte)System_SimplyData.GetInt("cloth_shirt_colorId");

        return (byte)(shirtClothId | (legsClothId << 4));
    }

    public static int GetTorsoClothColorIdFromTorsoAndLegsClothIdByte(byte torsoAndLegsClothIdByte)
    {
        // Decoding 197 gives 197 & 0x0F = 5 for the torso, and the legs helper gives (197 >> 4) &
        // 0x0F = 12.
        int torsoClothColorId = (torsoAndLegsClothIdByte) & 0x0F;

        return torsoClothColorId;
    }

    public static int GetLegsClothColorIdFromTorsoAndLegsClothIdByte(byte torsoAndLegsClothIdByte)
    {
        int legsClothColorId = (torsoAndLegsClothIdByte >> 4) & 0x0F;

        return legsClothColorId;
    }

    /// <summary>
    /// Scales each channel by 255, truncates it to a byte and requires an exact match on all three
    /// channels. The first matching index wins, and a colour with no match returns 0, the same as
    /// palette entry 0.
    /// </summary>
    public static int ColorToClothColorId(Color fromCol)
    {
        int ret = 0;
        int i = 0;
        foreach (FastColor col in clothColorId)
        {
            if (col.r == (byte)(fromCol.r * 255.0f) && col.g == (byte)(fromCol.g * 255.0f) && col.b == (byte)(fromCol.b * 255.0f))
            {
                ret = i;
                break;
            }

            i++;
        }

        return ret;
    }

    public static Color SkinColorIdToColor(int id)
    {
        // Ids 0 and 3 share one colour, which is also returned for any id outside 0..15.
        switch (id)
        {
            case 1:
                return new Color(1.0f, 0.9372549f, 0.8666667f);
            case 2:
                return new Color(1.0f, 0.9490196f, 0.7411765f);
            case 0:
            case 3:
                return new Color(0.7764706f, 0.6156863f, 0.49803922f);
            case 4:
                return new Color(0.57254905f, 0.47058824f, 0.38039216f);
            case 5:
                return new Color(0.44313726f, 0.3647059f, 0.2901961f);
            case 6:
                return new Color(0.3882353f, 0.3882353f, 0.3882353f);
            case 7:
                return new Color(0.3254902f, 0.27450982f, 0.23137255f);
            case 8:
                return new Color(0.68235296f, 0.003921569f, 0.003921569f);
            case 9:
                return new Color(0.0f, 0.38431373f, 0.83137256f);
            case 10:
                return new Color(0.16078432f, 0.16078432f, 0.16078432f);
            case 11:
                return new Color(0.0f, 0.5058824f, 0.10980392f);
            case 12:
                return new Color(0.4f, 0.05490196f, 0.5803922f);
            case 13:
                return new Color(0.0f, 0.38431373f, 0.83137256f);
            case 14:
                return new Color(0.7647059f, 0.6784314f, 0.0f);
            case 15:
                return new Color(0.8980392f, 0.5019608f, 0.0f);
        }

        return new Color(0.7764706f, 0.6156863f, 0.49803922f);
    }

    /// <summary>
    /// A null palette returns red and an empty one returns green. Otherwise the id is clamped into
    /// range, so with 16 colours -3 maps to entry 0 and 20 maps to entry 15.
    /// </summary>
    public static Color ClothColorIdToColor(int clothColId)
    {
        if (clothColorId == null)
        {
            return Color.red;
        }
        else if (clothColorId.Length == 0)
        {
            return Color.green;
        }

        int newClothColorId = 0;

        if (clothColId >= clothColorId.Length)
        {
            newClothColorId = clothColorId.Length - 1;
        }
        else if (clothColId < 0)
        {
            newClothColorId = 0;
        }
        else
            newClothColorId = clothColId;

        return new Color(clothColorId[newClothColorId].r / 255.0f, clothColorId[newClothColorId].g / 255.0f, clothColorId[newClothColorId].b / 255.0f);
    }

    public static bool IsFullVer()
    {
        // PlayerPrefs returns 0 for a missing key, so the full version counts as locked until
        // UnlockFullVer stores 1.
        return PlayerPrefs.GetInt("full_ver") == 1 ? true : false;
    }

    /// <summary>
    /// A LastAdTime of 0 means no ad has finished or been skipped yet, so the first request passes.
    /// The check uses realtime since startup, which ignores Time.timeScale, so slowing the game
    /// does not stretch the 180-second interval.
    /// </summary>
    public static float LastAdTime;
    public static float AdInterval = 180.0f;
    public static bool CanShowNormalAd()
    {
        if (!UI_MainMenu.bIsReleased)
            AdInterval *= 2.0f;

        if (IsFullVer())
            return false;

        if (Time.realtimeSinceStartup - LastAdTime >= AdInterval || LastAdTime == 0.0f)
            return true;

        return false;
    }

    static Action<ShowResult> cp;
    /// <summary>
    /// Finished and skipped ads restart the interval. A failed ad leaves LastAdTime unchanged, so
    /// the next request can try again at once.
    /// </summary>
    public static void UnityAd_Callback_Normal(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Failed:
                {
                    break;
                }
            case ShowResult.Finished:
                {
                    LastAdTime = Time.realtimeSinceStartup;
                    break;
                }
            case ShowResult.Skipped:
                {
                    LastAdTime = Time.realtimeSinceStartup;
                    break;
                }
        }
    }

    /// <summary>
    /// Only the "video" zone is throttled and given the default callback; any other zone is shown
    /// straight away with whatever callback was passed, possibly null.
    /// </summary>
    public static void ShowAd(string zone, Action<ShowResult> callback = null, bool pauseGameDuringAd = true)
    {
        if (zone == "video")
        {
            if (!CanShowNormalAd())
                return;

            if (!UI_MainMenu.bIsReleased && targetGame == TargetGame.TABG)
                return;

            if (callback == null)
            {
                // The delegate is created once and cached in cp, so later calls reuse it.
                if (cp == null)
                {
                    cp = new Action<ShowResult>(UnityAd_Callback_Normal);
                }

                callback = cp;
            }
        }

        if (string.IsNullOrEmpty(zone))
            zone = null;

        ShowOptions options = new ShowOptions();
        options.resultCallback = callback;

        Advertisement.Show(zone, options);
    }

	public static bool IsSinglePlayer()
	 	{
		if (NetGame.state == NetGameState.Offline)
		{
	      return true;
		}
	   return false;
	}

	/// <summary>
	/// Both reward values read as 0 when never stored. SetRewardDayNum adds one to the stored count
	/// on each call, while SetRewardMonthDay overwrites the stored day.
	/// </summary>
	public static int GetLastRewardDayNum()
	{
		return PlayerPrefs.GetInt("last_reward_day");
	}

	 public static int GetLastRewardMonthDay()
	 {
		 return PlayerPrefs.GetInt("last_reward_day_month");
	 }

	 public static void SetRewardMonthDay(int day)
	 {
		 PlayerPrefs.SetInt("last_reward_day_month", day);
	 }

	 public static void SetRewardDayNum()
	 {
		 PlayerPrefs.SetInt("last_reward_day", GetLastRewardDayNum() + 1);
	 }

    public static void UnlockFullVer()
    {
        PlayerPrefs.SetInt("full_ver", 1);
    }

    /// <summary>
    /// The key is "stat_" plus the enum member's name, so renaming a StatCode member loses its
    /// saved value.
    /// </summary>
    public static void SetStat(StatCode key, int newVal)
    {
        PlayerPrefs.SetInt("stat_" + key.ToString(), newVal);
    }

    public static int GetStat(StatCode key)
    {
        return PlayerPrefs.GetInt("stat_" + key.ToString());
    }

    /// <summary>
    /// This is a read-modify-write through PlayerPrefs, so a negative val lowers the stat.
    /// </summary>
    public static void IncreaseStat(StatCode key, int val)
    {
        SetStat(key, GetStat(key) + val);
    }

    /// <summary>
    /// Only stores the value and does not touch Time.timeScale; Load sets the time scale
    /// separately.
    /// </summary>
    public static void SetGameSpeed(float newScale)
    {
        gameSpeed = newScale;
    }

    public static void ResetGameSpeed()
    {
        SetGameSpeed(1.0f);
    }
}

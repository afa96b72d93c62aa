/*
 * Drives the in-game HUD: weapon and ammo text, health and stamina bars, chat, team counts, the
 * build requirements window, the scope overlay, the touch-control layout and the camera field of
 * view. While enabled it is registered with the character and settings event handlers, and in
 * Awake with System_HUD, so damage, deaths, weapon changes and settings changes arrive here as
 * method calls. A weapon change goes through UpdateWeaponHUD into SetBuildingMode, which swaps the
 * button sets and refreshes the buildable window. Spectator mode and the general hidables share
 * areHidablesHided, so hiding or showing hidables re-applies spec mode afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class UI_HUD : MonoBehaviour, IListener_Character, IListener_Settings
{
    /// <summary>
    /// Seconds between chat messages: CHAT_SAY sets timeUntilNextSay to this value and Update
    /// counts it down.
    /// </summary>
    public static float DELAY_BETWEEN_SAY = 5.0f;
    float timeUntilNextSay = 0.0f;
    public GameObject window;
    bool specMode = false;

    //specmode
    public Transform window_spec;
    public Transform[] specmode_hidables;

    public Transform[] buttonsForWeaponMode;
    public Transform[] buttonsForBuildMode;

    public Text txt_ammo;
    public Text weaponName;

    /// <summary>
    /// Last health percentage drawn; starting at -1 means the first call with a fraction of 0 or
    /// more is never skipped.
    /// </summary>
    private int prevHpVal = -1;
    public Text hp;
    public Image hpFracBar;

    private int prevStamVal = -1;
    public Text stamina;
    public Image staminaFracBar;

    public GameObject el_chat;

    public Text leftScreenLabels;

    public UI_FastKillNotifications fastChatNotifications;

    public GameObject joystickPadLeft;
    public GameObject joystickArrowsLeft;
    public GameObject joystickPadRight;

    public GameObject img_blood;
    public GameObject img_crosshair;

    public Button button_use;
    public Image img_ico_use;

    public Image img_damageIndicator;

    public Text txt_alive;
    public Text txt_playerCountTitle;

    public GameObject[] hidables;
    public bool areHidablesHided = false;
    //mobi buttons
    public Transform alterBigTouchJumpButton;
    public Transform exitVehButton;

    public GameObject keyValueBar;
    public Text keyValueBar_key;
    public Text keyValueBar_value;

    public GameObject[] hidesForAndroid;


    public GameObject scope_background;
    public GameObject scope_cross;
    public GameObject scope_zoom_slider;

    /// <summary>
    /// Static values written by the onTestInput handlers, shared by every instance of this class.
    /// </summary>
    public static float testInput1 = 0.0f;
    public static float testInput2 = 0.0f;
    public static float testInput3 = 0.0f;

    //chat
    public InputField field;

    //buildable window
    public GameObject prefab_buildableWindow;
    public GameObject prefab_buildableWindowContent;
    public GameObject prefab_buildableWindowItem;
    public Text buildableWindowTitle;
    /// <summary>
    /// Items created by UpdateBuildableWindow, kept so the next refresh can destroy them before it
    /// adds new ones.
    /// </summary>
    public List<GameObject> buildableWindowItems = new List<GameObject>();

    //UnityEvent handler events
    public void onTestInput1(string str)
    {
        // Empty or non-numeric text gives 0.
        float.TryParse(str, out testInput1);
    }
    /// <summary>
    /// Parsed the same way as onTestInput1, into testInput2.
    /// </summary>
    public void onTestInput2(string str)
    {
        float.TryParse(str, out testInput2);
    }
    public void onTestInput3(string str)
    {
        float.TryParse(str, out testInput3);
    }

    public bool isVisible
    {
        get { return window.active; }
    }

    /// <summary>
    /// The Text is written only when the string differs, so repeated calls with the same text leave
    /// it untouched.
    /// </summary>
    public void UpdateLeftScreenLabel(string text)
    {
        if (this.leftScreenLabels.text != text)
        {
            this.leftScreenLabels.text = text;
        }
    }

    /// <summary>
    /// The zoom slider is always toggled, while the background and cross are null-checked and
    /// skipped if not assigned.
    /// </summary>
    public void SetScopeVisibility(bool b)
    {
        SetScopeZoomSloderEnabled(b);

        if (this.scope_background != null)
            this.scope_background.active = b;

        if (this.scope_cross != null)
            this.scope_cross.active = b;
    }

    /// <summary>
    /// When hiding, the key and value arguments are ignored and both texts are cleared.
    /// </summary>
    public void SetKeyValueBarVisible(bool state, string key = "", string value = "")
    {
        this.keyValueBar.SetActive(state);
        if (state)
        {
            this.keyValueBar_key.text = key;
            this.keyValueBar_value.text = value;
        }
        else
        {
            this.keyValueBar_key.text = string.Empty;
            this.keyValueBar_value.text = string.Empty;
        }
    }

    public void OnLocalPlayerBecameSpectator()
    {
    }

    public void OnChatTextModified()
    {
        if ((PlayerCharacter.Singleton != null))
            PlayerCharacter.Singleton.onChatTextModified();
    }

    /// <summary>
    /// The color is passed through the static colorHack field, which is set just before the
    /// notification is triggered.
    /// </summary>
    public void CHAT_OUTPUT(string text, Color color, float duration)
    {
        UI_FastKillNotifications.colorHack = color;
        fastChatNotifications.TriggerFastNotification(text, string.Empty, 120.0f, true);
    }

    /// <summary>
    /// Every hit flashes the blood overlay, but only damage that is not from a fall also points the
    /// direction indicator at pos.
    /// </summary>
    public void OnLocalPlayerDamage(Vector3 pos, DamageSource damageSource)
    {
        this.FlashDamageEffect();          

        if (damageSource != DamageSource.Fall)
        {
            this.FlashDamageIndicator(pos);
        }        
    }

    public void OnPlayerDeath(string nicknameVictim, string nicknameAttacker, ItemType weapon)
    {

        // Name fallback: "Fists" by default, "Tank" for ItemType.Tank, and any item info found
        // replaces either one, so a known Tank item shows its info name.
        string weaponName = "Fists";

        if (weapon == ItemType.Tank)
        {
            //Suicide, happens if the player destroys its ride.
            weaponName = "Tank";
        }

        ItemInfo info = System_Items.singleton.GetItemInfo(weapon);
        if (info != null)
        {
            weaponName = info.Name;
        }            

        System_HUD.singleton.TriggerKillNotifcation(nicknameAttacker, nicknameVictim, weaponName);
    }

    public void OnPlayerSpawn(PlayerCharacter character)
    {
    }

    /// <summary>
    /// A message is sent only once the cooldown has run out; sending clears the field and restarts
    /// the cooldown. Update counts the cooldown down only while Camera.main exists.
    /// </summary>
    public void CHAT_SAY()
    {
        if (timeUntilNextSay > 0)
        {
            System_UINotification.SafeShow("Please wait some time between sending messages.");
            return;
        }

        NetGame.OnLocalPlayerChatSay(field.text);
        this.field.text = string.Empty;
        this.timeUntilNextSay = DELAY_BETWEEN_SAY;
    }

    public void UpdateExitVehTouchButtonVis()
    {
        // The checks go in this order so that ch is read only when the singleton exists and
        // isInVehicleOrTurret is called only when ch is set.
        if (PlayerCharacter.Singleton != null && PlayerCharacter.Singleton.ch != null && PlayerCharacter.Singleton.ch.isInVehicleOrTurret())
        {
            this.exitVehButton.gameObject.SetActive(true);
        }
        else
        {
            this.exitVehButton.gameObject.SetActive(false);
        }
    }

    public void OnLocalPlayerFire(SlotType slot)
    {
        this.UpdateWeaponHUD(slot);
    }

    public void CHAT_SET_STATE(bool state)
    {
        el_chat.SetActive(state);
    }

    /// <summary>
    /// Example: a red player with 3 of 5 reds and 2 of 4 blues alive sees "REDS (YOU) 3/5 \t BLUES
    /// 2/4", while a player on neither team gets no (YOU) marker.
    /// </summary>
    internal void UpdatePlayerNumTeam(int redsAlive, int redsTot, int bluesAlive, int bluesTot)
    {
        bool youAreRed = false;
        bool youAreBlue = false;
        if (PlayerCharacter.Singleton != null)
        {
            youAreRed = (PlayerCharacter.Singleton.ch.team == AITeam.Reds);
            youAreBlue = (PlayerCharacter.Singleton.ch.team == AITeam.Blues);
        }

        string colorStrRed = "REDS ";
        string colorStrBlue = "BLUES ";

        if (youAreRed)
        {
            colorStrRed = "REDS (YOU) ";
        }
        else if (youAreBlue)
        {
            colorStrBlue = "BLUES (YOU) ";
        }

        this.txt_playerCountTitle.text = colorStrRed + redsAlive + "/" + redsTot + " \t " + colorStrBlue + bluesAlive + "/" + bluesTot; 
    }

    /// <summary>
    /// Example: a survivor with 4 of 6 zombies and 1 of 3 survivors alive sees "ZOMBIES 4/6 \t
    /// SURVIVORS (YOU) 1/3".
    /// </summary>
    internal void UpdatePlayerNumZombie(int zombiesAlive, int zombiesTot, int survivorsAlive, int survivorsTot)
    {
        bool youAreZombie = false;
        bool youAreSurvivor = false;
        if (PlayerCharacter.Singleton != null)
        {
            youAreZombie = (PlayerCharacter.Singleton.ch.team == AITeam.Zombies);
            youAreSurvivor = (PlayerCharacter.Singleton.ch.team == AITeam.Survivors);
        }

        string colorStrZombie = "ZOMBIES ";
        string colorStrSurvivor = "SURVIVORS ";

        if (youAreZombie)
        {
            colorStrZombie = "ZOMBIES (YOU) ";
        }
        else if (youAreSurvivor)
        {
            colorStrSurvivor = "SURVIVORS (YOU) ";
        }

        this.txt_playerCountTitle.text = colorStrZombie + zombiesAlive + "/" + zombiesTot +" \t " + colorStrSurvivor + survivorsAlive + "/" + survivorsTot;
    }

    /// <summary>
    /// Example: alive 7 and total 12 give "ALIVE 7\tTOTAL 12".
    /// </summary>
    public void UpdatePlayerNum(int alive, int killed, int total, int specs = 0)
    {
        this.txt_playerCountTitle.text = "ALIVE " + alive.ToString() + "\tTOTAL " + total.ToString();
    }

    public void SetPlayerNum(string title)
    {
        this.txt_playerCountTitle.text = title;
    }

    //UI Helper
    public static String HELPER_FormatFixEnumStringToSpaced(String stringToFix)
    {
        // Inserts a space at three kinds of boundary: before an uppercase letter that starts a
        // capitalized word after another capital, before any uppercase letter that follows a
        // non-capital, and between a letter and a non-letter. For example, "WallHTTPDoor2" becomes
        // "Wall HTTP Door 2". IgnorePatternWhitespace lets the pattern span several lines without
        // matching its own spaces.
        Regex reg = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);

        return reg.Replace(stringToFix, " ");
    }

    /// <summary>
    /// Takes the title and requirements from BuildSystem in building mode or from
    /// ConstructingSystem in constructing mode. If neither mode is on, or a system or its active
    /// item is missing, it returns before touching the window, so the old items stay shown.
    /// </summary>
    public void UpdateBuildableWindow()
    {
        if (PlayerCharacter.Singleton == null)
        {
            return;
        }

        string titleStr;

        ItemType[] reqsTypes;
        int[] reqsCnts;

        if (PlayerCharacter.Singleton.isBuildingModeActive())
        {
            if (BuildSystem.Singleton == null)
            {
                return;
            }

            Buildable buildable = BuildSystem.Singleton.getActiveBuildable();
            if (buildable == null)
            {
                return;
            }

            if (buildable.type == BuildableType.Floor_Catcher)
            {
                titleStr = "Items Net";
            }
            else
            {
                // Underscores are stripped before spacing, so "Wood_Wall" becomes "WoodWall" and
                // then "Wood Wall".
                titleStr = HELPER_FormatFixEnumStringToSpaced(buildable.type.ToString().Replace("_", string.Empty));
            }

            // The index is shown counting from 1, so index 0 next to an available value of 4 reads
            // "(1/4)".
            titleStr = titleStr + " (" + (BuildSystem.Singleton.getCurrentBuildableIndex() + 1) + "/" + (BuildSystem.Singleton.getAvailableBuildables()) + ")";

            reqsTypes = buildable.reqTypes;
            reqsCnts = buildable.reqCnts;
        }
        else if (PlayerCharacter.Singleton.isConstructingModeActive())
        {
            if (ConstructingSystem.Singleton == null)
            {
                return;
            }

            Constructable buildable = ConstructingSystem.Singleton.getActiveBuildable();
            if (buildable == null)
            {
                return;
            }

            titleStr = HELPER_FormatFixEnumStringToSpaced(buildable.type.ToString().Replace("_", string.Empty));

            titleStr = titleStr + " (" + (ConstructingSystem.Singleton.getCurrentBuildableIndex() + 1) + "/" + (ConstructingSystem.Singleton.getAvailableBuildables()) + ")";

            reqsTypes = buildable.reqTypes;
            reqsCnts = buildable.reqCnts;
        }
        else
        {
            return;
        }

        // Each old item is detached before Destroy, which Unity carries out only at the end of the
        // frame, so the old item does not stay in the content layout next to the new ones.
        foreach (var item in buildableWindowItems)
        {
            item.transform.SetParent(null);
            Destroy(item.gameObject);
        }
        buildableWindowItems.Clear();

        buildableWindowTitle.text = titleStr;

        // reqsCnts is read at the same index as reqsTypes, so it must be at least as long.
        for (int i = 0; i < reqsTypes.Length; i++)
        {
            UI_ItemBox item = Instantiate(prefab_buildableWindowItem).GetComponent<UI_ItemBox>();
            item.gameObject.SetActive(true);
            // The box is made display-only: its EventTrigger is destroyed and its Button disabled,
            // so clicking it does nothing.
            Destroy(item.GetComponent<UnityEngine.EventSystems.EventTrigger>());
            item.GetComponent<Button>().enabled = false;
            item.transform.SetParent(prefab_buildableWindowContent.transform);
            item.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
            item.itemType = reqsTypes[i];
            item.type = UI_ItemBoxType.CraftingIngredients;
            item.requiredCountToCraft = reqsCnts[i];
            item.UpdateData();

            buildableWindowItems.Add(item.gameObject);
        }
    }

    bool buildingMode = false;
    /// <summary>
    /// A call with the current state returns at once, so the buttons change only on a real switch.
    /// </summary>
    public void SetBuildingMode(bool state)
    {
        if (this.buildingMode == state)
        {
            return;
        }
        this.buildingMode = state;

        // Both button sets are hidden first, then only the set for the new mode is shown.
        foreach (var trans in buttonsForWeaponMode)
        {
            trans.gameObject.SetActive(false);
        }
        foreach (var trans in buttonsForBuildMode)
        {
            trans.gameObject.SetActive(false);
        }

        if (state)
        {
            foreach (var trans in buttonsForBuildMode)
            {
                trans.gameObject.SetActive(true);

                // This runs once for each build-mode button; with an empty array the window keeps
                // its current visibility and is not refreshed.
                this.prefab_buildableWindow.SetActive(true);
                this.UpdateBuildableWindow();
            }
        }
        else
        {
            foreach (var trans in buttonsForWeaponMode)
            {
                trans.gameObject.SetActive(true);
                this.prefab_buildableWindow.SetActive(false);
            }
        }
    }

    public void UpdateWeaponHUD(SlotType slotType)
    {
        // Both texts are cleared first, so any early return below leaves them blank.
        weaponName.text = string.Empty;
        txt_ammo.text = string.Empty;

        if (slotType == SlotType.Fists)
        {
            weaponName.text = "Fists";
            txt_ammo.text = "-";
            this.SetBuildingMode(false);
        }
        else if (slotType == SlotType.Weapon1 || slotType == SlotType.Weapon2 || slotType == SlotType.Weapon3)
        {
            InventorySlot weapon = System_Inventory.singleton.getInventorySlotOfSlotType(slotType);
            if (weapon == null)
            {
                return;
            }

            // Hammer and WP_Wrench switch to build mode; every other weapon type, the sniper
            // included, uses weapon mode.
            if (weapon.type == ItemType.Hammer)
            {
                this.SetBuildingMode(true);
            }
            else if (weapon.type == ItemType.WP_Wrench)
            {
                this.SetBuildingMode(true);
            }
            else if (weapon.type == ItemType.WP_Sniper)
            {
                this.SetBuildingMode(false);
            }
            else
            {
                this.SetBuildingMode(false);
            }

            // The mode is switched before these lookups, so a missing item info or weapon
            // definition still leaves the right buttons shown, with blank texts.
            ItemInfo weaponItemInfo = System_Items.singleton.GetItemInfo(weapon.type);
            if (weaponItemInfo == null)
            {
                return;
            }

            if (WeaponManager.Singleton != null)
            {
                Weapon weaponDef = WeaponManager.Singleton.getWeaponDefForItemType(weapon.type);
                if (weaponDef != null)
                {
                    weaponName.text = weaponItemInfo.Name;
                    // A maxClip of -1 shows "oo"; otherwise the text is count over maxClip, for
                    // example "12/30".
                    if (weaponDef.maxClip == -1)
                        txt_ammo.text = "oo";

                    else
                        txt_ammo.text = weapon.count + "/" + weaponDef.maxClip;
                }
            }
        }
    }
    /// <summary>
    /// After the hidables are hidden, SetSpecMode only updates window_spec, because
    /// specmode_hidables are skipped while areHidablesHided is true.
    /// </summary>
    public void HideHUDHidables()
    {
        for (int i = 0; i < hidables.Length; i++)
        {
            hidables[i].SetActive(false);
        }
        this.areHidablesHided = true;
        this.SetSpecMode(this.specMode);
    }

    /// <summary>
    /// Showing the hidables clears the flag first, so the SetSpecMode call then hides or shows
    /// specmode_hidables to match spec mode.
    /// </summary>
    public void ShowHUDHidables()
    {
        for (int i = 0; i < hidables.Length; i++)
        {
            hidables[i].SetActive(true);
        }
        this.areHidablesHided = false;
        this.SetSpecMode(this.specMode);
    }

    public void SetUse(bool state, Sprite ico)
    {
        this.img_ico_use.sprite = ico;
        this.button_use.gameObject.SetActive(state);
    }    

    public void OnLocalPlayerChangedActiveWeapon(SlotType slotType)
    {
        this.UpdateWeaponHUD(slotType);
    }

    /// <summary>
    /// Counts frames until m_refreshTime seconds have built up, then stores frames per second and
    /// starts again. For example, 6 frames adding up to 0.1 s give 60; the frame that does the
    /// division is not counted.
    /// </summary>
    private void DoFPSTask()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }

    int m_frameCounter = 0;                 // FPS frame counter
    float m_timeCounter = 0.0f;             // FPS time counter
    float m_lastFramerate = 0.0f;           // Most recent FPS measurement
    private float m_refreshTime = 0.1f;     // FPS Refresh rate, in seconds.
    private void UpdateFPS()
    {
        DoFPSTask();
        //debug update
        System_DbgTxt.AddDbgTxt("FPS: " + (int)this.m_lastFramerate);
    }

    /// <summary>
    /// The blood and indicator images are made active but faded to alpha 0 at once, so later
    /// flashes can fade them in without them showing now.
    /// </summary>
    public void Show()
    {
        window.SetActive(true);
        this.img_blood.gameObject.SetActive(true);
        // A duration of 0 applies the alpha at once instead of fading to it.
        this.img_blood.GetComponent<Image>().CrossFadeAlpha(0.0f, 0, true);

        this.img_damageIndicator.gameObject.SetActive(true);
        this.img_damageIndicator.CrossFadeAlpha(0.0f, 0.0f, true);
        //Update states
        this.SetSpecMode(this.specMode);
    }

    public void Hide()
    {
        window.SetActive(false);
    }

    /// <summary>
    /// window_spec always follows state, while specmode_hidables change only when the general
    /// hidables are not hidden.
    /// </summary>
    public void SetSpecMode(bool state)
    {
        this.specMode = state;
        this.window_spec.gameObject.active = state;

        if (!areHidablesHided)
        {
            if (state)
            {
                for (int i = 0; i < this.specmode_hidables.Length; i++)
                {
                    this.specmode_hidables[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < this.specmode_hidables.Length; i++)
                {
                    this.specmode_hidables[i].gameObject.SetActive(true);
                }
            }
        }
    }

    //unity-event
    public void OnSettingsChanged(string name)
    {
        if (name == "controll_mode")
        {
            UpdateControllMode();
        }
    }

    private void Update()
    {

        // The FOV code needs the main camera, and below the chat delay the player character.
        if (Camera.main == null)
            return;

        // The countdown stops once it goes below 0, usually a little under 0, which CHAT_SAY
        // treats as ready.
        if (this.timeUntilNextSay >= 0)
        {
            this.timeUntilNextSay -= Time.deltaTime;
        }

        if (PlayerCharacter.Singleton == null)
            return;

        // Target FOV: the scope uses the slider's currentFOV, sprinting uses 75 and anything else
        // uses 60.
        float currentFov = Camera.main.fieldOfView;

        float wantedFOV = currentFov;
        if (PlayerCharacter.Singleton.ch.isUsingScope())
        {
            wantedFOV = SliderSniperZoom.currentFOV;
        }
        else if (PlayerCharacter.Singleton.ch.isSprinting())
        {
            wantedFOV = 75f;
        }
        else
        {
            wantedFOV = 60;
        }

        // Each frame moves the FOV by fovLerpSpeed of the gap that remains, so going from 60
        // toward 75 at 0.2 gives 63, then 65.4. Once within 0.01 the value is set exactly.
        if (Mathf.Abs(currentFov - wantedFOV) > 0.01f)
        {
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, wantedFOV, this.fovLerpSpeed);
        }
        else
        {
            if (currentFov != wantedFOV)
                Camera.main.fieldOfView = wantedFOV;
        }
    }

    private void UpdateControllMode()
    {
        // Mode 0 shows no touch controls, 1 the left pad, 2 the left arrows and 3 both pads; any
        // other value leaves all three hidden.
        int mode = System_Settings.singleton.GetControllingMode();

        this.joystickPadLeft.SetActive(false);
        this.joystickArrowsLeft.SetActive(false);
        this.joystickPadRight.SetActive(false);

        if (mode == 0)
        {
            //Mouse 
        }
        else if (mode == 1)
        {
            //Screen 
            this.joystickPadLeft.SetActive(true);
        }
        else if (mode == 2)
        {
            //Joystick
            this.joystickArrowsLeft.SetActive(true);
        }
        else if (mode == 3)
        {
            //Mouse and screen
            this.joystickPadLeft.SetActive(true);
            this.joystickPadRight.SetActive(true);
        }
    }

    int prevClampedFracI = -1;

    /// <summary>
    /// Redraws only when the text percentage or the fill, in whole percent, changes; 0.504 and
    /// 0.506 both give 50 and are skipped. The text comes from newFrac and the fill from
    /// clampedFrac.
    /// </summary>
    public void UpdateHpBar(float newFrac, float clampedFrac = 0)
    {
        int newFracI = (int)(clampedFrac * 100);
        int newVal = (int)(newFrac * 100);
        if (newVal == prevHpVal && newFracI == prevClampedFracI)
        {
            return;
        }
        prevHpVal = newVal;
        prevClampedFracI = newFracI;

        hpFracBar.fillAmount = clampedFrac;
        string str = prevHpVal.ToString();
        hp.text = str + "%";
    }

    /// <summary>
    /// Only the text percentage is compared here, so a fill change with the same percentage is not
    /// drawn.
    /// </summary>
    public void UpdateStaminaBar(float newFrac, float clampedFrac = 0)
    {
        int val = (int)(newFrac * 100);
        if (val == prevStamVal)
        {
            return;
        }
        prevStamVal = val;
        staminaFracBar.fillAmount = clampedFrac;

        string str = ((int)(newFrac * 100)).ToString();
        stamina.text = str + "%";
    }



    public float fovLerpSpeed = 0.2f;

    void Awake()
    {
        this.joystickPadLeft.SetActive(false);
        this.joystickArrowsLeft.SetActive(false);
        this.joystickPadRight.SetActive(false);
        this.scope_cross.SetActive(false);
        this.scope_background.SetActive(false);

        // Registration with System_HUD happens only if that singleton already exists when this
        // Awake runs.
        if (System_HUD.singleton != null)
            System_HUD.singleton.uiHud = this;

        UpdateWeaponHUD(SlotType.Fists);
        this.ToggleCrosshair(false);

        UpdateHpBar(1.0f, 1.0f);
        UpdateStaminaBar(1.0f, 1.0f);

        this.SetUse(false, null);

        //Controllmodes
        this.UpdateControllMode();

        this.SetKeyValueBarVisible(false);

        UpdateLeftScreenLabel(string.Empty); //Reset this label on start
        // Calling true then false gets past SetBuildingMode's same-state check, so the weapon
        // buttons end up shown and the buildable window hidden whatever buildingMode was.
        this.SetBuildingMode(true);
        this.SetBuildingMode(false);

        // The same on/off pair leaves the zoom slider disabled.
        this.SetScopeZoomSloderEnabled(true);
        this.SetScopeZoomSloderEnabled(false);

        if (UI_MainMenu.bIsReleased)
        {
            CHAT_SET_STATE(true);
        }
        else
        {
            CHAT_SET_STATE(false);
        }

        // This runs after the release check, so NetGameState.Offline keeps chat off either way.
        if (NetGame.state == NetGameState.Offline)
        {
            this.CHAT_SET_STATE(false);
        }

        // Show runs last so the blood and indicator start invisible and spec mode is applied.
        this.Show();
    }

    //HUD-Events UI Internal

    private void SetScopeZoomSloderEnabled(bool state)
    {
        this.scope_zoom_slider.SetActive(state);
    }

    public void ToggleCrosshair(bool state)
    {
        this.img_crosshair.SetActive(state);
    }

    //[::]Bloody Damage
    public void FlashDamageEffect()
    {
        // The alpha jumps to 1 and then fades to 0 over 0.25 s, so each new hit restarts the
        // flash.
        this.img_blood.GetComponent<Image>().CrossFadeAlpha(1.0f, 0.0f, true);
        this.img_blood.GetComponent<Image>().CrossFadeAlpha(0.0f, 0.25f, true);
    }


    //Dialogs
    public Dialog_DialogFreeGun dialog_freeGun;

    public void Start()
    {
        // Offline games schedule the dialog; the building-mode pair below runs again in case the
        // state changed since Awake.
        if (NetGame.state == NetGameState.Offline)
        {
            WaitAndShowDialogFreeGunAfterWhile();
        }
        this.alterBigTouchJumpButton.gameObject.SetActive(true);
        this.SetBuildingMode(true);
        this.SetBuildingMode(false);
    }

    public void WaitAndShowDialogFreeGunAfterWhile()
    {
        // Invoke finds the method by its name string at run time, so renaming
        // ShowDialogFreeGunAfterWhile stops the dialog without any compile error.
        Invoke("ShowDialogFreeGunAfterWhile", 0.1f);
    }

    public void ShowDialogFreeGunAfterWhile()
    {
        dialog_freeGun.Show();
    }

    /// <summary>
    /// Works on the XZ plane only. directionAngle is the world yaw from the camera toward the
    /// source, with 0 along +Z. Example: a camera facing +Z with the source on +X gives
    /// directionAngle 90 and finalAngle -90. circleAngle is then 0, placing the indicator 100
    /// pixels right of the screen centre, and with the source straight ahead it sits 100 pixels
    /// above.
    /// </summary>
    public void FlashDamageIndicator(Vector3 sourcePos)
    {
        Vector3 cam = Camera.main.transform.position;
        Vector3 enemy = sourcePos;
        Vector3 relative = cam - enemy;
        relative.y = 0;
        Vector3 playerDirToEnemy = relative.normalized;
        Vector3 forwardVectorXZ = Camera.main.transform.forward;
        forwardVectorXZ.y = 0;
        forwardVectorXZ.Normalize();

        //This part will calculate the angle
        //This calculates the angle between enemy, self (camera) and forward camera direction (world position of camera)
        float directionAngle = Mathf.Atan2(-playerDirToEnemy.x, -playerDirToEnemy.z) * Mathf.Rad2Deg; //this is the angle from 0,0     
        Quaternion cameraQ = Camera.main.transform.rotation;
        Vector3 eulerAngle = cameraQ.ToEulerAngles(); //This is the Camera Angle. 
        float cameraAngle = eulerAngle.y * Mathf.Rad2Deg; // Convert the camera's euler angle from radians to degrees                                                          
        float finalAngle = cameraAngle - directionAngle; //This is the angle between      
        //This part is used to place the UI onto the edge of the damage screen.
        float centerX = Screen.width / 2; //This will be on the horizontal center of the screen.
        float radius = 100f; //This will be the radius of the circle (a pixel based radius), since were using circle positions.
        float centerY = Screen.height / 2; //This will be on the vertical center of the screen.
        float rotationZ = 180 + finalAngle;
        float circleAngle = (finalAngle) + 90;
        float sin = Mathf.Sin(circleAngle * Mathf.Deg2Rad) * radius;
        float cos = Mathf.Cos(circleAngle * Mathf.Deg2Rad) * radius;
        RectTransform rt = this.img_damageIndicator.GetComponent<RectTransform>();
        rt.rotation = Quaternion.Euler(0, 0, rotationZ + 180);
        rt.position = new Vector3(centerX + cos, centerY + sin, 0);

        // As with the blood, the alpha jumps to 1 and then fades out over 0.5 s.
        this.img_damageIndicator.CrossFadeAlpha(1, 0, true); //Adjust the alpha
        this.img_damageIndicator.CrossFadeAlpha(0, 0.5f, true);
    }

    void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so a disabled HUD gets no character or
        // settings events.
        System_Characters.eventHandlers.AddHandler(this);
        System_Settings.eventHandlers.AddHandler(this);
    }

    void OnDisable()
    {
        System_Characters.eventHandlers.RemoveHandler(this);
        System_Settings.eventHandlers.RemoveHandler(this);
    }
}

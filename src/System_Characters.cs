/*
 * Tracks the local player's weapon selection and relays character events. The static Trigger_
 * methods pass each event to every registered IListener_Character. Load adds a base scene plus one
 * variant scene chosen by project type, and OnReady resets the static selection state and
 * subscribes to inventory events. mySlots mirrors the three weapon inventory slots, and activeItem
 * indexes into it, with -1 meaning fists. The next and previous buttons move activeItem, and
 * onActiveItemChange derives the held type and slot from it and announces the change. The
 * inventory callbacks refresh the mirror, handle dropped or deleted held items, auto-select a sole
 * loaded weapon and apply consumable effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class System_Characters : ISystem, IListener_Inventory
{
    public static SystemGroup __group = SystemGroup.Game;

    public static System_Characters singleton = null;
    // The variant scene that Load chose, so Unload removes it too.
    string variantSceneName;
    /// <summary>
    /// Index into mySlots of the held weapon, or -1 for fists. Cycling with the next and previous
    /// buttons always stops at -1 on its way round.
    /// </summary>
    public static int activeItem = -1;
    /// <summary>
    /// One entry per weapon slot, in the order Weapon1, Weapon2, Weapon3. Entries start null until
    /// OnInventoryModified fills them with its own copies.
    /// </summary>
    public static InventorySlot[] mySlots = new InventorySlot[3];
    /// <summary>
    /// Pushed to the local player every frame by OnUpdate.
    /// </summary>
    private static ItemType activeItemType = ItemType.None;
    /// <summary>
    /// Compared against the inventory in OnInventoryModified and against removed slots in
    /// handleSlotRemoval.
    /// </summary>
    private static SlotType activeItemSlot = SlotType.Any;
    

    public static EventHandlers<IListener_Character> eventHandlers = new EventHandlers<IListener_Character>();

    /// <summary>
    /// Stores the slot before notifying anyone, so a listener that calls getActiveSlotType during
    /// the callback already sees the new slot.
    /// </summary>
    public static void Trigger_OnLocalPlayerChangedActiveWeapon(SlotType slot )
    {
       
        activeItemSlot = slot;
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnLocalPlayerChangedActiveWeapon(slot);
        }
    }

    public static void Trigger_OnPlayerSpawn(PlayerCharacter character)
    {
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnPlayerSpawn(character);
        }
    }

    internal static void Trigger_OnLocalPlayerFire(SlotType activeSlot)
    {
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnLocalPlayerFire(activeSlot);
        }
    }

    internal static void Trigger_OnLocalPlayerBecameSpectator()
    {
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnLocalPlayerBecameSpectator();
        }
    }

    internal static void Trigger_OnLocalPlayerDamage(Vector3 pos, DamageSource damageSource)
    {
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnLocalPlayerDamage(pos, damageSource);
        }
    }

    internal static void Trigger_OnPlayerDeath(string nicknameVictim, string nicknameAttacker, ItemType weapon)
    {
        for (int q = 0; q < eventHandlers.Count; q++)
        {
            eventHandlers[q].OnPlayerDeath(nicknameVictim,nicknameAttacker,weapon);
        }
    }

    /// <summary>
    /// The base scene loads first. The variant depends on the project type, and any type not tested
    /// here falls back to the UK scene. Its name is kept so that Unload can remove the same scene.
    /// </summary>
    public override void Load()
    {
        base.Load();
        singleton = this;
        Core.LoadScene("Additive_CharactersSystem", LoadSceneMode.Additive);
                    if (CurrentProjectType.type == ProjectType.SurvivalBattleRoyale)
                    {
                        variantSceneName = "Additive_CharactersSystem_SBR";
                    }
                    else if (CurrentProjectType.type == ProjectType.TABSBattleRoyale)
                    {
                        variantSceneName = "Additive_CharactersSystem_TABS";
                    }
                    else if (CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
                {
                    variantSceneName = "Additive_CharactersSystem_Blocky";
                }
                else
                    {
                        variantSceneName = "Additive_CharactersSystem_UK";
                    }
        Core.LoadScene(variantSceneName, LoadSceneMode.Additive);

        

    }

    /// <summary>
    /// Static fields keep their values between loads, so selection state from an earlier session is
    /// cleared here. It then subscribes to inventory events and announces fists, which also sets
    /// activeItemSlot to Fists.
    /// </summary>
    public override void OnReady()
    {
        base.OnReady();
        activeItem = -1;
        mySlots = new InventorySlot[3];
        activeItemType = ItemType.None;
        activeItemSlot = SlotType.Any;
        if (System_Inventory.eventHandlers != null)
        {
            System_Inventory.eventHandlers.AddHandler(this);
        }
        Trigger_OnLocalPlayerChangedActiveWeapon(SlotType.Fists);
    }

   /// <summary>
   /// Turns off the HUD spectator display and announces fists. activeItem and activeItemType are
   /// not touched here.
   /// </summary>
   public static void onPlayerSpawn(PlayerCharacter character)
    {
        System_HUD.singleton.uiHud.SetSpecMode(false);
        Trigger_OnLocalPlayerChangedActiveWeapon(SlotType.Fists);
    }

    /// <summary>
    /// Reverses Load: it unloads both scenes and stops receiving inventory events.
    /// </summary>
    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_CharactersSystem");
        Core.UnloadScene(variantSceneName);
        singleton = null;
        if (System_Inventory.eventHandlers != null)
        {
            System_Inventory.eventHandlers.RemoveHandler(this);
        }
    }

    /// <summary>
    /// A slot counts as a weapon when it is non-null and its type is not None; its count is not
    /// checked. This stays false until OnInventoryModified has filled mySlots.
    /// </summary>
    private static bool hasAnyWeapon()
    {
        if (mySlots == null)
        {
            return false;
        }
        for (int i = 0; i < mySlots.Length; i++)
        {
            if (mySlots[i] == null)
            {
                continue;
            }
            if (mySlots[i].type == ItemType.None)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs every frame rather than only on change, so a player character that spawns later still
    /// picks up the current item type.
    /// </summary>
    public override void OnUpdate()
    {
        if (PlayerCharacter.Singleton != null)
        {
            PlayerCharacter.Singleton.onActiveItemChange(activeItemType);
           
        }
    }


    /// <summary>
    /// Refuses to reload when no weapon slot holds an item. Otherwise the request goes straight to
    /// PlayerCharacter.Singleton.
    /// </summary>
    public static void onReloadRequestButton()
    {
        if (hasAnyWeapon() == false)
        {
            Core.DebugLog("onNextWeaponButton: can't reload because there is no weapon");
            return;
        }

        PlayerCharacter.Singleton.requestReload();
    }

    public static void onNextWeaponButton()
    {
        if (hasAnyWeapon() == false)
        {
            Core.DebugLog("onNextWeaponButton: can't change because player has no weapons");
            return;
        }

        // Steps forward, wrapping past the last slot to -1, and stops at fists, at an occupied
        // slot, or on returning to the start. Example: with slots [None, Rifle, None] and
        // activeItem -1, it tries 0 (empty), then 1 (Rifle) and stops. From 1 it tries 2 (empty),
        // wraps to -1 and stops at fists.
        int lastActiveItem = activeItem;
        while (true)
        {
            activeItem += 1;
            if (activeItem >= mySlots.Length)
            {
                activeItem = -1;
            }
            if (activeItem == -1)
            {
                break;
            }
            if (mySlots[activeItem].type != ItemType.None)
            {
                break;
            }

            if (activeItem == lastActiveItem)
            {
                break;
            }
        }
        // Listeners hear nothing when the cycle ends on the same index.
        if (lastActiveItem != activeItem)
        {
            //Trigger anim etc
            onActiveItemChange();
        }
        Core.DebugLog("onNextWeaponButton: prev item: " + lastActiveItem + ", cur item: " + activeItem + "!");
    }

    /// <summary>
    /// Puts fists in hand and announces it, whatever was held before.
    /// </summary>
    public static void clearActiveItem()
    {
        activeItem = -1;
        onActiveItemChange();
    }

    /// <summary>
    /// Derives both held values from activeItem: -1 maps to Fists and None, and any other index
    /// reads that mySlots entry. The triggered event then stores the slot in activeItemSlot.
    /// </summary>
    static void onActiveItemChange()
    {
        SlotType activeSlot;
        if (activeItem < 0)
        {
            activeSlot = SlotType.Fists;
            activeItemType = ItemType.None;
        }
        else
        {
            activeSlot = mySlots[activeItem].slotType;
            activeItemType = mySlots[activeItem].type;
        }
        Trigger_OnLocalPlayerChangedActiveWeapon(activeSlot);

    }

    public static void onPrevWeaponButton()
    {
        if (hasAnyWeapon() == false)
        {
            Core.DebugLog("onNextWeaponButton: can't change because player has no weapons");
            return;
        }

        // Mirror of onNextWeaponButton that steps backward, wrapping from below -1 to the last
        // slot. Example: from -1 with slots [Pistol, None, None], it tries -2, which wraps to 2
        // (empty), then 1 (empty), then 0 (Pistol) and stops.
        int lastActiveItem = activeItem;
        while (true)
        {
            activeItem -= 1;
            if (activeItem < -1)
            {
                activeItem = mySlots.Length - 1;
            }
            if (activeItem == -1)
            {
                break;
            }
            if (mySlots[activeItem].type != ItemType.None)
            {
                break;
            }

            if (activeItem == lastActiveItem)
            {
                break;
            }
        }
        if (lastActiveItem != activeItem)
        {
            //Trigger anim etc
            onActiveItemChange();
        }
        Core.DebugLog("onPrevWeaponButton: prev item: " + lastActiveItem + ", cur item: " + activeItem + "!");
    }

    /// <summary>
    /// First makes the character model's helmet follow the Head slot, using None when it is empty.
    /// This is skipped when the player's ch or ch.ca is missing.
    /// </summary>
    public void OnInventoryModified()
    {
        InventorySlot head = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Head);
        if (PlayerCharacter.Singleton.ch != null)
        {
            if (PlayerCharacter.Singleton.ch.ca != null)
            {
                if (head != null)
                {
                    PlayerCharacter.Singleton.ch.ca.setHelmet(head.type);
                }
                else
                {
                    PlayerCharacter.Singleton.ch.ca.setHelmet(ItemType.None);
                }
            }
        }

        // Looks up the slot that was held before this change, to see what the inventory now holds
        // there.
        InventorySlot actWeapon = System_Inventory.singleton.getInventorySlotOfSlotType(activeItemSlot);

        InventorySlot[] myNewSlots = new InventorySlot[3];
        myNewSlots[0] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1);
        myNewSlots[1] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon2);
        myNewSlots[2] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon3);

        // Copies the field values into this system's own slot objects instead of keeping the
        // inventory's references. An empty weapon slot becomes count 0, slot Any and type None.
        for (int i = 0; i < 3; i++)
        {

            if (mySlots[i] == null)
            {
                mySlots[i] = new InventorySlot();
            }

            if (myNewSlots[i] == null)
            {
                mySlots[i].count = 0;
                mySlots[i].slotType = SlotType.Any;
                mySlots[i].type = ItemType.None;
            }
            else
            {
                mySlots[i].count = myNewSlots[i].count;
                mySlots[i].slotType = myNewSlots[i].slotType;
                mySlots[i].type = myNewSlots[i].type;
            }
        }

        InventorySlot chest = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Chest);

        InventorySlot head2 = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Head);


        //DO SLOT switching/active item logic

        if (actWeapon == null || (actWeapon != null && actWeapon.type != activeItemType))
        {
            //Ok, active weapon changed!!!

            activeItem = -1;
            // Reached when the remembered slot is now empty or holds a different item type.
            // Selection falls back to fists; onActiveItemChange then announces Fists, which
            // replaces the Any set just below.
            activeItemType = ItemType.None;
            activeItemSlot = SlotType.Any;
            onActiveItemChange();
        }

        // A held weapon whose count has dropped to 0 asks the player character to reload.
        if (actWeapon != null && actWeapon.count == 0)
        {
            PlayerCharacter.Singleton.requestReload();
        }
    }

    internal static SlotType getActiveSlotType()
    {
        return activeItemSlot;
    }

    /// <summary>
    /// Auto-selects a weapon only when exactly one weapon slot has both a type and a nonzero count;
    /// the slot argument is not consulted. Example: Weapon1 empty, Weapon2 a rifle with count 30,
    /// Weapon3 None gives one loaded weapon, so activeItem becomes 1. With two loaded weapons the
    /// selection is left unchanged.
    /// </summary>
    public void OnInventorySlotEquipped(InventorySlot slot)
    {
        InventorySlot[] myNewSlots = new InventorySlot[3];
        myNewSlots[0] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1);
        myNewSlots[1] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon2);
        myNewSlots[2] = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon3);

        int loadedWeaponCount = 0;
        int weaponIndex = 0;
        SlotType resultType = SlotType.Any;
        InventorySlot resultSlot = null;
        for (int i = 0; i < myNewSlots.Length; i++)
        {
            InventorySlot s = myNewSlots[i];
            if (s == null)
            {
                continue;
            }
            if (s.count == 0 || s.type == ItemType.None)
            {
                continue;
            }

            resultSlot = s;
            loadedWeaponCount++;
            weaponIndex = i;
            resultType = s.slotType;
        }

        if (loadedWeaponCount == 1)
        {
            if (resultSlot != null)
            {
                activeItem = weaponIndex;
                activeItemSlot = resultType;
                onActiveItemChange();
            }
        }
    }

    /// <summary>
    /// Spawns the dropped item 1 unit in front of the player and 0.5 up. Online, NetGame is asked
    /// to spawn it; offline, a pickup is created locally. In both cases the held weapon is then
    /// cleared if it came from this slot.
    /// </summary>
    public void OnInventorySlotDropped(InventorySlot slot, int amount)
    {

        Core.DebugLog("System_Character::OnInventorySlotDropped: " + slot.type.ToString() + " " + slot.slotType.ToString() + "!");
        Vector3 spawnPos = PlayerCharacter.Singleton.transform.position + PlayerCharacter.Singleton.transform.forward * 1f + Vector3.up * 0.5f;
        PlayerCharacter.Singleton.onItemDropped(slot.type);

        int count = amount;
        if (NetGame.state != NetGameState.Offline)
        {
            NetGame.Singleton.SendItemSpawn(count, slot.type, spawnPos);
        }
        else
        {
            ItemPickup ip = ItemManager.Singleton.instantiateItemPickup(slot.type);
            if (ip == null)
            {
                Core.DebugLog("FAILED TO SPAWN PICKUP FOR " + slot.type.ToString() + " " + slot.slotType.ToString() + "!");
            }
            else
            {
                ip.bDroppedByPlayer = true; //Do not respawn item - its dropped by us
                // The pickup carries the dropped amount, not the slot's full count.
                ip.count = count;
                ip.transform.position = spawnPos;
                ip.enableRigidBody();
            }
        }
        handleSlotRemoval(slot);
    }

    /// <summary>
    /// Acts only when the removed slot is the held one. The weapon model is removed at once and
    /// fists are selected and announced.
    /// </summary>
    void handleSlotRemoval(InventorySlot slot)
    {
        if (slot.slotType == activeItemSlot)
        {
            PlayerCharacter.Singleton.immediatelyRemoveNextOrCurWeapon();
            activeItemSlot = SlotType.Fists;
            activeItem = -1;
            activeItemType = ItemType.None;
            Trigger_OnLocalPlayerChangedActiveWeapon(activeItemSlot);
        }
    }

    public void OnInventorySlotDeleted(InventorySlot slot)
    {
        Core.DebugLog("System_Character::OnInventorySlotDeleted: " + slot.type.ToString() + " " + slot.slotType.ToString() + "!");
        handleSlotRemoval(slot);
    }

    /// <summary>
    /// Sends the heal over NetGame and also applies it to the local character, so NetGame.Singleton
    /// must exist even offline.
    /// </summary>
    void doHealing(int val)
    {
       NetGame.Singleton.sendAddHealth(val);
       PlayerCharacter.Singleton.ch.addHealth(val);
    }
    void addStamina(int val)
    {
        Core.DebugLog("Adding stamina - " + val);
        PlayerCharacter.Singleton.ch.addStamina(val);
    }

    /// <summary>
    /// Effect table, in health and stamina: first aid kit 75/0, bandage 30/0, pills 20/25,
    /// adrenaline 5/90, cola 10/10, water 5/5. Any other type only logs a message and has no
    /// effect.
    /// </summary>
    void useItemCharge(ItemType t)
    {
        if (t == ItemType.FirstAidKit)
        {
            Core.DebugLog("useItemCharge: used FIRST AID KIT!!!");
            doHealing(75);
        }
        else if (t == ItemType.Bandage)
        {
            Core.DebugLog("useItemCharge: used BANDAGE!!!");
            doHealing(30);
        }
        else if (t == ItemType.Pills)
        {
            Core.DebugLog("useItemCharge: used PILLS!!!");
            doHealing(20);
            addStamina(25);
        }
        else if (t == ItemType.Adrenaline)
        {
            Core.DebugLog("useItemCharge: used ADRENALINE!!!");
            doHealing(5);
            addStamina(90);
        }
        else if (t == ItemType.ColaDrink)
        {
            Core.DebugLog("useItemCharge: used ColaDrink!!!");
            doHealing(10);
            addStamina(10);
        }
        else if (t == ItemType.BottleOfWater)
        {
            Core.DebugLog("useItemCharge: used BottleOfWater!!!");
            doHealing(5);
            addStamina(5);
        }
        else
        {
            Core.DebugLog("useItemCharge: unhandled item type " + t + "!!");
        }
    }

    /// <summary>
    /// Needs the system to be loaded, since it calls through singleton. An empty or zero-count
    /// consumable slot only shows a notice. Otherwise it applies the effect, lowers the count on
    /// the inventory's own slot object, and calls onInventoryModified so that listeners, including
    /// this class's OnInventoryModified, see the new count.
    /// </summary>
    public static void useConsumable()
    {
        InventorySlot s = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Consumable);
        if (s == null)
        {
            System_HUD.singleton.TriggerFastNotifcation("YOUR EQUIPMENT CONSUMABLE SLOT IS EMPTY!", string.Empty, System_HUD.DefaultFastNotifDuration);
            return;
        }
        if(s.count==0)
        {
            System_HUD.singleton.TriggerFastNotifcation("YOUR EQUIPMENT CONSUMABLE SLOT IS EMPTY!", string.Empty, System_HUD.DefaultFastNotifDuration);
            return;
        }

        singleton.OnInventorySlotUse(s);
        s.count--;
        // The item info is used only for the message. When it is missing no notice appears, but
        // the charge is still spent.
        ItemInfo ii = System_Items.singleton.GetItemInfo(s.type);
        if(ii!=null)
        {
            string msg = "YOU HAVE USED CONSUMABLE (" + ii.Name + ")";
            System_HUD.singleton.TriggerFastNotifcation(msg, string.Empty, System_HUD.DefaultFastNotifDuration);
        }
        System_Inventory.singleton.onInventoryModified();
    }

    /// <summary>
    /// Applies the effect only; the count is lowered by useConsumable, not here.
    /// </summary>
    public void OnInventorySlotUse(InventorySlot slot)
    {
        ItemType it = slot.type;
        Core.DebugLog("System_Character::OnInventorySlotUse: " + it.ToString() + " " + slot.slotType.ToString() + "!");
        useItemCharge(it);
    }
}

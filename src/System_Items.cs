/*
 * Keeps a static table of item descriptions indexed by the integer value of ItemType. Load fills
 * one slot per registered type and then publishes the instance through singleton, and GetItemInfo
 * reads the table back. Unload clears only singleton, so the static table keeps its entries and a
 * later Load overwrites them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class System_Items : ISystem
{
    public static System_Items singleton;

    /// <summary>
    /// There is one slot per ItemType member, and indexing by (int)item assumes the enum values run
    /// from 0 to n-1 without gaps. Slots for types that Load never registers stay null.
    /// </summary>
    public static ItemInfo[] ItemInfos = new ItemInfo[Enum.GetValues(typeof(ItemType)).Length];

    public System_Items() {

    }

    /// <summary>
    /// Returns the stored description, or null when the type's integer value is past the end of the
    /// table or its slot was never filled.
    /// </summary>
    public ItemInfo GetItemInfo(ItemType item)
    {
        if ((int)item < ItemInfos.Length)
        {
            return ItemInfos[(int)item];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Overwrites any earlier entry, so registering a type twice keeps the last description.
    /// </summary>
    void SetItemDesc(ItemType itemType, ItemInfo desc)
    {
        ItemInfos[(int)itemType] = desc;
    }

    public override void Load()
    {
        base.Load();

        // Guns use the three-argument constructor with an empty description, while entries further
        // down also pass a bool and a count.
        SetItemDesc(ItemType.WP_Makarov, new ItemInfo("Pistol", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Ak47, new ItemInfo("AKM", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Revolver, new ItemInfo("Revolver", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_HeavyMachineGun, new ItemInfo("Machine Gun", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_G36, new ItemInfo("GKM", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Enfield, new ItemInfo("Rifle", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Bazooka, new ItemInfo("Bazooka", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Flamer, new ItemInfo("Flamer", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Shotgun, new ItemInfo("Shotgun", "", ItemClass.Gun));
        SetItemDesc(ItemType.WP_Sniper, new ItemInfo("Sniper", "", ItemClass.Gun));

        SetItemDesc(ItemType.Grenade, new ItemInfo("Grenade", "", ItemClass.Throwable, false, 6));

        SetItemDesc(ItemType.Crowbar, new ItemInfo("Crowbar", "", ItemClass.MeleeWeapon));
        SetItemDesc(ItemType.Axe, new ItemInfo("Axe", "", ItemClass.MeleeWeapon));
        SetItemDesc(ItemType.Hammer, new ItemInfo("Hammer", "", ItemClass.MeleeWeapon));
        SetItemDesc(ItemType.WP_Wrench, new ItemInfo("Wrench", "", ItemClass.MeleeWeapon));

        SetItemDesc(ItemType.Adrenaline, new ItemInfo("Adrenaline", "Use to regenerate health and energy", ItemClass.Consumable, false, 10));
        SetItemDesc(ItemType.Pills, new ItemInfo("Pills", "Use to regenerate health and energy", ItemClass.Consumable, false, 10));
        SetItemDesc(ItemType.Bandage, new ItemInfo("Bandage", "Use to regenerate health", ItemClass.Consumable, false, 5));
        SetItemDesc(ItemType.FirstAidKit, new ItemInfo("FirstAidKit", "Use to regenerate health", ItemClass.Consumable, false, 5));
        SetItemDesc(ItemType.BottleOfWater, new ItemInfo("Bottle of water", "Use to regenerate health and energy", ItemClass.Consumable, false, 5));
        SetItemDesc(ItemType.EnergyDrink, new ItemInfo("Energy Drink", "Use to regenerate health and energy", ItemClass.Consumable, false, 5));
        SetItemDesc(ItemType.ColaDrink, new ItemInfo("Cola Drink", "Use to regenerate health and energy", ItemClass.Consumable, false, 5));

        // Raw food is registered as ItemClass.Standard and its cooked form as Consumable, so only
        // the cooked entries carry the consumable class.
        SetItemDesc(ItemType.Potato, new ItemInfo("Raw Potato", "", ItemClass.Standard, false, 50));
        SetItemDesc(ItemType.Fish, new ItemInfo("Raw Tench Fish", "", ItemClass.Standard, false, 50));
        SetItemDesc(ItemType.Fish_Cooked, new ItemInfo("Cooked Tench Fish", "", ItemClass.Consumable, false, 50));
        SetItemDesc(ItemType.Potato_Cooked, new ItemInfo("Cooked Potato", "", ItemClass.Consumable, false, 50));

        SetItemDesc(ItemType.Fish2, new ItemInfo("Raw Cod Fish", "", ItemClass.Standard, false, 50));
        SetItemDesc(ItemType.Fish2_Cooked, new ItemInfo("Cooked Cod Fish", "", ItemClass.Consumable, false, 50));

        SetItemDesc(ItemType.Plank, new ItemInfo("Wood", "Useful for crafting new items", ItemClass.Standard, false, 200));
        SetItemDesc(ItemType.Scrap, new ItemInfo("Scrap", "Useful for crafting new items", ItemClass.Standard, false, 200));

        SetItemDesc(ItemType.Vest1, new ItemInfo("Vest", "", ItemClass.Vest));

        SetItemDesc(ItemType.Helmet_M88, new ItemInfo("Assault Helmet", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_rx7gp, new ItemInfo("Biker Helmet", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_Stanhelm, new ItemInfo("War Helmet", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_AmericanFootball, new ItemInfo("Helmet American Football", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_Barbute, new ItemInfo("Barbute Helmet", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_Spartan, new ItemInfo("Spartan Helmet", "Protects your head", ItemClass.Helmet));
        SetItemDesc(ItemType.Helmet_Bust, new ItemInfo("Bust Helmet", "Protects your head", ItemClass.Helmet));

        SetItemDesc(ItemType.Ammo_9mm, new ItemInfo("Ammo 9mm", "", ItemClass.Ammo, false, 500));
        SetItemDesc(ItemType.Ammo_Rocket, new ItemInfo("Rocket", "", ItemClass.Ammo, false, 500));
        SetItemDesc(ItemType.Ammo_Flamer, new ItemInfo("Fuel", "", ItemClass.Ammo, false, 5000));

        SetItemDesc(ItemType.GoldBar, new ItemInfo("Gold", "", ItemClass.Standard, false, 500));
        SetItemDesc(ItemType.Ammo_Shotgun, new ItemInfo("Shotgun Shells", "", ItemClass.Ammo, false, 500));

        // The turret and the zone are the only entries that pass true, each with a count of 1.
        SetItemDesc(ItemType.WP_Turret1, new ItemInfo("Turret", "", ItemClass.Standard, true, 1));

        SetItemDesc(ItemType.Zone, new ItemInfo("Zone", "", ItemClass.Standard, true, 1));

        // singleton is assigned only after every slot is written, so code that reaches the table
        // through singleton finds it filled.
        singleton = this;
    }

    public override void Unload()
    {
        base.Unload();
        singleton = null;
    }
}

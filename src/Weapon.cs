/*
 * Per-weapon settings component whose tuning and audio fields are read by other code. A weapon
 * that uses flamer ammo takes its first child as the flame emitter and doubles that child's scale.
 * showFlamerEmitter and hideFlamerEmitter toggle it and do nothing when no emitter was found.
 */
using UnityEngine;


    public class Weapon : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by WeaponManager.Start with this weapon's index in its weapons array.
        /// </summary>
        [HideInInspector]
        public int weaponId;
        public WeaponClass weaponClass;
        public ItemType itemType;
        public bool bSemiAuto;
        public AudioClip soundShoot;
        public AudioClip soundReload;
        public GameObject flamerEmitter;
        public bool bHasScope;
        public string uiName = "Unknown weapon";
        public int damage = 10;
        public int maxClip = 30;
        public ItemType ammoType = ItemType.Ammo_9mm;
        public float fireRate = 0.25f;
        
        public void Start()
        {
            // Runs only when there is at least one child, so GetChild(0) cannot go out of range.
            if(ammoType == ItemType.Ammo_Flamer && transform.childCount>0)
            {
                Transform tr = transform.GetChild(0);
                if(tr!=null)
                {
                    flamerEmitter = tr.gameObject;
                    flamerEmitter.transform.localScale = Vector3.one * 2f;
                }
            }
        }

        internal void showFlamerEmitter()
        {
            if (flamerEmitter == null)
                return;
            flamerEmitter.active = true;

        }

        internal void hideFlamerEmitter()
        {
            if (flamerEmitter == null)
                return;
            flamerEmitter.active = false;

        }
    }

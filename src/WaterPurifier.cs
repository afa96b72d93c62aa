/*
 * Runs a purifier cycle of Empty, then Purifying for 30 seconds, then Ready until the water is
 * taken. setState shows or hides the three child mug objects and the Fire child for each state,
 * and records the state. Update counts timeLeft down while purifying, and OnClicked3DText adds one
 * DrinkableWaterMug to System_Inventory and returns to Empty. writeTo and readFrom store the state
 * as an Int32 followed by timeLeft as a float. setupFireIfNeeded must run before setState reaches
 * Purifying or Ready, because those branches use fire.
 */
using System;
using System.IO;
using UnityEngine;

public class WaterPurifier : MonoBehaviour
{
    [HideInInspector]
    public WaterPurifierState state = WaterPurifierState.Empty;

    [HideInInspector]
    public float timeLeft;

    /// <summary>
    /// Child named Fire, looked up once and hidden by setupFireIfNeeded.
    /// </summary>
    private GameObject fire;

    public void OnDestroy()
    {
        destroyButton();
    }

    private void setupButton(string s, bool isHintOnly = false )
    {
    }

    public void destroyButton()
    {
    }

    /// <summary>
    /// Reacts to the held item only while Empty; in other states it is ignored.
    /// </summary>
    public void onPlayerItemInHand( ItemType t )
    {
        if( state == WaterPurifierState.Empty )
        {
            if (t == ItemType.EmptyMug)
            {
                setupButton("Hint: Fill mug with salt water and use on the purifier.", true);
            }
            else if (t == ItemType.SaltWaterMug)
            {
                setupButton("Hint: Use salt water mug here to purify water.", true);
            }
            else
            {
                destroyButton();
            }
        }
    }

    public void setState( WaterPurifierState s )
    {
        if( s == WaterPurifierState.Empty )
        {
            // The Empty branch leaves fire untouched, so it works before fire is assigned.
            transform.Find("mug_water_src").gameObject.active = false;
            transform.Find("mug_water_dst").gameObject.active = false;
            transform.Find("mug_body_dst").gameObject.active = false;
        }
        else if( s == WaterPurifierState.Purifying )
        {
            fire.active = true;
            transform.Find("mug_water_src").gameObject.active = true;
            transform.Find("mug_water_dst").gameObject.active = false;
            transform.Find("mug_body_dst").gameObject.active = true;
        }
        else if( s == WaterPurifierState.Ready )
        {
            fire.active = false;
            transform.Find("mug_water_src").gameObject.active = false;
            transform.Find("mug_water_dst").gameObject.active = true;
            transform.Find("mug_body_dst").gameObject.active = true;

            setupButton("Pickup drinkable water.");
        }

        state = s;
    }

    public void startPurifier( bool byLocalPlayer )
    {
        // Only an Empty purifier starts; calls while Purifying or Ready return early.
        if( state != WaterPurifierState.Empty )
        {
            return;
        }

        destroyButton();

        timeLeft = 30f;
        setState(WaterPurifierState.Purifying);
    }


    private void setupFireIfNeeded()
    {
        if( fire == null )
        {
            fire = transform.Find("Fire").gameObject;
            fire.active = false;
        }
    }

    private void Start()
    {
        // If readFrom has already set a non-Empty state, this block is skipped and the loaded
        // state stays.
        if (state == WaterPurifierState.Empty)
        {
            setState(WaterPurifierState.Empty);
            setupFireIfNeeded();
        }
    }

    public void OnClicked3DText()
    {
        // Only a Ready purifier gives water, and onWaterTaken then returns it to Empty, so each
        // cycle yields one mug.
        if (state == WaterPurifierState.Ready)
        {
            System_Inventory.singleton.addItem(ItemType.DrinkableWaterMug, 1);
            onWaterTaken();
        }
        
    }

    private void Update()
    {
        if( state == WaterPurifierState.Purifying )
        {
            // At 60 frames per second, timeLeft 30 reaches below zero after about 1800 frames;
            // Ready then stops the countdown.
            timeLeft -= Time.deltaTime;
            if( timeLeft < 0 )
            {
                Debug.Log("PURRREADY!!");
                setState(WaterPurifierState.Ready);
            }
        }
    }

    public void readFrom( BinaryReader br )
    {
        setupFireIfNeeded();

        // Must read in writeTo's order: Int32 state, then float timeLeft.
        state = (WaterPurifierState)br.ReadInt32();
        timeLeft = br.ReadSingle();
        setState(state);
    }

    public void writeTo( BinaryWriter bw )
    {
        bw.Write((Int32)state);
        bw.Write(timeLeft);
    }

    public void onWaterTaken()
    {
        destroyButton();
        setState(WaterPurifierState.Empty);
    }
}

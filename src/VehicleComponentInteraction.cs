/*
 * Lets the local player enter a vehicle through one door object. It registers itself with the
 * interaction system on Start and unregisters when destroyed. GetState decides whether the door
 * can be offered, and OnLocalPlayerInteraction rechecks the conditions and warps the player's
 * character into the owning vehicle at this door's seat.
 */
using UnityEngine;

public class VehicleComponentInteraction : MonoBehaviour, Interactionable
{
    public VehicleComponent vehComponent;
    public int seat = 0;
    
    public GameObject GetTarget()
    {
        return this.vehComponent.ok;
    }
    
    public Vector3 GetInteractionablePosition()
    {
        // The interaction point sits 0.75 units behind the intact part's object along its forward
        // axis.
        return this.vehComponent.ok.transform.position - this.vehComponent.ok.transform.forward * 0.75f;
    }
    
    public string GetHint()
    {
        return "enter the vehicle";
    }
    
    public InteractionIconType GetInteractionIcoType()
    {
        return InteractionIconType.Door;
    }
    
    public bool isEnterBlockedByOtherNetPlayer()
    {
        if(this.vehComponent.owner.netVeh != null)
        {
            NetVehicle nv = this.vehComponent.owner.netVeh;
            // Entry stays blocked until the networked vehicle has been without a driver for at
            // least 2 seconds.
            if(nv.timeSinceHasNoDriver < 2.0f)
            {
                return true;
            }
        }
        return false;
    }
    
    public void OnLocalPlayerInteraction()
    {
        if(vehComponent.owner == null)
        {
            return;
        }
        
        if( vehComponent.owner.vehAI != null)
        {
            return;
        }
        
        if( this.isEnterBlockedByOtherNetPlayer())
        {
            return;
        }

        // Destroyed vehicles refuse entry with a message; armed ones get the longer repair hint.
        if(vehComponent.owner.isDestroyed())
        {
            if(!vehComponent.owner.isArmed())
            {
                System_UINotification.SafeShow("This vehicle is destroyed.");
            }
            else
            {
                System_UINotification.SafeShow("This tank is destroyed. You should repair it before using. Go to Extras menu (GREEN ICON at the bottom of the screen)");
            }
            return;
        }
        
        PlayerCharacter.Singleton.ch.warpToVehicle(vehComponent.owner, seat);
    }


    public bool GetState()
    {
        // Unlike OnLocalPlayerInteraction, this also hides the door while the player already sits
        // in a vehicle. It does not check for destruction, so a destroyed vehicle is still offered
        // and then refused with a message.
        if(PlayerCharacter.Singleton.ch.isInVehicle())
        {
            return false;
        }

        if( this.isEnterBlockedByOtherNetPlayer())
        {
            return false;
        }

        if (vehComponent.owner != null && vehComponent.owner.vehAI != null)
        {
            return false;
        }
        
        return true;
    }

    void OnDestroy()
    {
        if(System_Interaction.singleton != null)
        {
            System_Interaction.singleton.UnregisterInteraction(this);
        }
    }
    // Use this for initialization
    void Start()
    {
        if(System_Interaction.singleton != null)
        {
            System_Interaction.singleton.RegisterInteraction(this);
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}

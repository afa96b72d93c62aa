/*
 * Registers this zone into System_GameZone.gameZone on Awake and places it by map name. The
 * transform's scale mirrors the radius and height.
 */
using UnityEngine;

public class GameZone : MonoBehaviour
{
    public float safeCampSpotRadius = 90;


    float zoneHeight = 2000;
    public float radius = 1000;

    void Awake()
    {
        System_GameZone.gameZone = this;


        if (Scene_Play.requestedMapName == "WorldTest")
        {
            SetPos(new Vector3(970, 0, 534));
            // zoneHeight must be set before SetRadius, which reads it into the scale.
            zoneHeight = 800;
            SetRadius(GameMode_BR.ZONE_START_RADIUS_OPENWORLD);            
        }
        else
        {
            SetPos(new Vector3(657, 0, 485));
            SetRadius(1000);            
        }
       
    }

    public void SetRadius(float newRadius)
    {
        radius = newRadius;
        // Scale is the diameter on X and Z, so radius 1000 gives (2000, zoneHeight, 2000).
        transform.localScale = new Vector3(radius * 2, zoneHeight, radius * 2);
    }


    public void SetPos(Vector3 v)
    {
        transform.position = v;
    }

}

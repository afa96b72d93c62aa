/*
 * Tints a water material's horizon colour by hour of day. It blends from NightWaterCol to
 * MidDayWaterCol in the morning and back in the evening. The time field is only read here, as
 * hours from 0 to 24.
 */
using UnityEngine;

public class Daytime : MonoBehaviour
{
    public GameObject WaterMat;
    public Color NightWaterCol;
    public Color MidDayWaterCol;
    public float time;

    void Update()
    {
        if (gameObject.active == false) return;

        // Scaling to 0–255 here and dividing by 255f at the end cancel out, so the result equals
        // lerping the raw colour channels.
        Vector3 day = new Vector3(255 * MidDayWaterCol.r, 255 * MidDayWaterCol.g, 255 * MidDayWaterCol.b);
        Vector3 night = new Vector3(255 * NightWaterCol.r, 255 * NightWaterCol.g, 255 * NightWaterCol.b);

        Vector3 c;
        float t;
        if (time < 12) // 00:00 - 11:59
        {
            if (time < 5)
            {
                t = 0; //night
            }
            else if (time > 8)
            {
                t = 1; //day
            }
            else
            {
                // Morning ramp: 6.5 hours gives t = (6.5 - 5) / 3 = 0.5, halfway between night and
                // day, and 8 gives 1.
                t = (time - 5) / 3; // 5 -8
            }
        }
        else // 12 - 23:59
        {
            if(time < 18)
            {
                t = 1; //day
            }
            else
            {
                if(time > 20)
                {
                    t = 0; //night
                }
                else
                {
                    // Evening ramp runs backwards: 18 gives 1, 19 gives 0.5, 20 gives 0.
                    t = (20 - time)/2; //18 - 20
                }
            }
        }
        c = Vector3.Lerp(night, day, t);

        // Alpha is written as 0. Using .material gives this renderer its own material instance
        // rather than changing the shared asset.
        WaterMat.GetComponent<MeshRenderer>().material.SetColor("_horizonColor", new Vector4(c.x /255f, c.y /255f, c.z /255f, 0 )); ;
    }
}

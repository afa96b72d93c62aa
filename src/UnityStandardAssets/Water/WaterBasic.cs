/*
 * Scrolls the water material's wave offset over time, in edit mode and play mode, by writing it
 * into the shared material each frame.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    public class WaterBasic : MonoBehaviour
    {
        void Update()
        {
            Renderer renderer = GetComponent<Renderer>();
            if (!renderer)
                return;

            Material mat = renderer.sharedMaterial;
            if (!mat)
                return;

            Vector4 waveSpeed = mat.GetVector("WaveSpeed");
            float waveScale = mat.GetFloat("_WaveScale");

            // The offset grows with time, WaveSpeed and _WaveScale. Mathf.Repeat wraps each
            // component into [0, 1), so 2.3 becomes 0.3 and the value stays small.
            float t = (Time.time / 20.0f);
            Vector4 offset4 = waveSpeed * (t * waveScale);
            Vector4 offsetClamped = new Vector4(
                    Mathf.Repeat(offset4.x, 1.0f),
                    Mathf.Repeat(offset4.y, 1.0f),
                    Mathf.Repeat(offset4.z, 1.0f),
                    Mathf.Repeat(offset4.w, 1.0f)
                );
            mat.SetVector("_WaveOffset", offsetClamped);
        }
    }
}

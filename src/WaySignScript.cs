/*
 * In every project except UgandanKnucklesBattleRoyale, disables the sign's mesh renderer and
 * collider while leaving the GameObject active.
 */
using UnityEngine;

public class WaySignScript : MonoBehaviour
{
    private void Start()
    {
        if (CurrentProjectType.type != ProjectType.UgandanKnucklesBattleRoyale)
        {
            MeshRenderer rend = base.GetComponent<MeshRenderer>();
            if (rend != null)
            {
                rend.enabled = false;
            }
            Collider col = base.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Adds LOD culling to the tread pieces and drops the root mesh renderer.
/// </summary>
public class TankDef : MonoBehaviour
{
    public Material mat_working;
    public Material mat_damaged;

    void Start()
    {
        // Child names must match exactly. A missing child is skipped silently.
        addLodGroups("right_chai");
        addLodGroups("left_chain");

        removeTankAddon();
    }

    private void removeTankAddon()
    {
        MeshRenderer ms = GetComponent<MeshRenderer>();
        if (ms != null)
        {
            ms.enabled = false;
            UnityEngine.Object.Destroy(ms);
        }
    }

    private void addLodGroups(string s)
    {
        Transform me = transform.FindDeepChild(s);
        if (me == null)
        {
            return;
        }
        for (int j = 0; j < me.childCount; j++)
        {
            GameObject go = me.GetChild(j).gameObject;
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                continue;
            }
            LODGroup lgr = go.GetComponent<LODGroup>();
            
            // Pieces that already have an LODGroup are left unchanged.
            if (lgr == null)
            {
                lgr = go.AddComponent<LODGroup>();
                // With a single LOD level, the renderers are culled once the piece falls below
                // 0.5% of screen height.
                LOD[] lods = new LOD[1];
                lods[0].renderers = go.GetComponentsInChildren<Renderer>();
                lods[0].screenRelativeTransitionHeight = 0.005f;
                lgr.SetLODs(lods);
            }                
        }
        
    }
}

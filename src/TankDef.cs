/*
 * Prepares a tank model at start: each direct child with a MeshRenderer under the two named chain
 * transforms gets a single-level LOD group, and the root's own renderer is disabled and destroyed.
 */
using UnityEngine;

public class TankDef : MonoBehaviour
{
    public Material mat_working;
    public Material mat_damaged;

    void Start()
    {
        addLodGroups("right_chai");
        addLodGroups("left_chain");

        removeTankAddon();
    }

    private void removeTankAddon()
    {
        MeshRenderer rootRenderer = GetComponent<MeshRenderer>();
        if (rootRenderer != null)
        {
            rootRenderer.enabled = false;
            UnityEngine.Object.Destroy(rootRenderer);
        }
    }

    private void addLodGroups(string chainName)
    {
        Transform chain = transform.FindDeepChild(chainName);
        if (chain == null)
        {
            return;
        }
        for (int j = 0; j < chain.childCount; j++)
        {
            GameObject go = chain.GetChild(j).gameObject;
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                continue;
            }
            LODGroup lodGroup = go.GetComponent<LODGroup>();
            
            // Children that already have an LOD group are left unchanged.
            if (lodGroup == null)
            {
                lodGroup = go.AddComponent<LODGroup>();
                // One LOD level covering all renderers below the child means the piece is culled
                // once it fills less than 0.5% of the screen height.
                LOD[] lods = new LOD[1];
                lods[0].renderers = go.GetComponentsInChildren<Renderer>();
                lods[0].screenRelativeTransitionHeight = 0.005f;
                lodGroup.SetLODs(lods);
            }                
        }
        
    }
}

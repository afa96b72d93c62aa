using UnityEngine;

/// <summary>
/// Wearable addons (hats, glasses, ...) sitting on the character's skeleton, grouped in
/// categories. Each category shows at most one addon at a time; slot 0 of every list stands for
/// "none". Category 0 holds the hats, which a worn helmet replaces.
/// </summary>
public class CharacterAddons : MonoBehaviour
{
    [System.Serializable]
    public class AddonCategory
    {
        public string name = "";
        public GameObject[] list = new GameObject[0];
    }

    public AddonCategory[] cats = new AddonCategory[0];

    int[] current = new int[0];

    /// <summary>
    /// Shows addon idx of category cat in colour c and hides the others of that category; an index
    /// outside the list shows none.
    /// </summary>
    public void setAddon(int cat, int idx, Color c)
    {
        if (current.Length != cats.Length)
            current = new int[cats.Length];

        GameObject[] list = cats[cat].list;
        if (idx < 0 || idx >= list.Length)
            idx = 0;
        current[cat] = idx;

        for (int a = 0; a < list.Length; a++)
        {
            if (list[a] != null)
                list[a].SetActive(a == idx && a != 0);
        }

        if (idx == 0 || list[idx] == null)
            return;

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        foreach (Renderer r in list[idx].GetComponentsInChildren<Renderer>())
        {
            r.GetPropertyBlock(block);
            block.SetColor("_Color", c);
            r.SetPropertyBlock(block);
        }
    }

    /// <summary>
    /// Applies the saved choice of every category ("addon_i", "addon_color_i").
    /// </summary>
    public void setupPlayerAddons()
    {
        for (int i = 0; i < cats.Length; i++)
        {
            setAddon(i, System_SimplyData.GetInt("addon_" + i),
                System_Main.ClothColorIdToColor(System_SimplyData.GetInt("addon_color_" + i)));
        }
    }

    /// <summary>
    /// Only a real addon with something to draw can take a colour; "none" cannot.
    /// </summary>
    public bool isAddonSupportingColors(int cat, int idx)
    {
        GameObject go = cats[cat].list[idx];
        return idx != 0 && go != null && go.GetComponentInChildren<Renderer>() != null;
    }

    public int getCurrentAddon(int cat)
    {
        if (cat >= current.Length)
            return 0;
        return current[cat];
    }

    /// <summary>
    /// A worn helmet takes the hat's place; setupPlayerAddons puts the hat back.
    /// </summary>
    public void clearHelmetAddon()
    {
        if (cats.Length > 0)
            setAddon(0, 0, Color.white);
    }

    public void destroyAllAddonsObject()
    {
        for (int i = 0; i < cats.Length; i++)
        {
            for (int a = 0; a < cats[i].list.Length; a++)
            {
                if (cats[i].list[a] != null)
                    Destroy(cats[i].list[a]);
            }
        }
    }
}

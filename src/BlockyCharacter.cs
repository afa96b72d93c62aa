using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A blocky character with several whole models (skins) of which one is shown, tinted with a skin
/// colour and a clothes colour. A zombie shows green skin until the state is cleared.
/// </summary>
public class BlockyCharacter : MonoBehaviour
{
    public List<GameObject> skins = new List<GameObject>();

    int curModel = 0;
    Color skinColor = Color.white;
    Color clothesColor = Color.white;
    bool bZombie = false;

    /// <summary>
    /// An index outside the list shows the first model.
    /// </summary>
    public void SetModel(int idx)
    {
        if (idx < 0 || idx >= skins.Count)
            idx = 0;
        curModel = idx;

        for (int a = 0; a < skins.Count; a++)
        {
            skins[a].SetActive(a == idx);
        }
        applyColors();
    }

    public void SetRandomModel()
    {
        SetModel(Random.Range(0, skins.Count));
    }

    public void SetSkinColor(Color c)
    {
        skinColor = c;
        applyColors();
    }

    public void setClothesColor(Color c)
    {
        clothesColor = c;
        applyColors();
    }

    public void setZombieState(bool b)
    {
        bZombie = b;
        applyColors();
    }

    /// <summary>
    /// Shows the saved model ("cloth_model") in the saved skin colour ("skin_color_id").
    /// </summary>
    public void setModelAndSkinColorFromPrefs()
    {
        SetModel(System_SimplyData.GetInt("cloth_model"));
        SetSkinColor(System_Main.SkinColorIdToColor(System_SimplyData.GetInt("skin_color_id")));
    }

    void applyColors()
    {
        if (curModel >= skins.Count)
            return;

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        foreach (Renderer r in skins[curModel].GetComponentsInChildren<Renderer>())
        {
            r.GetPropertyBlock(block);
            block.SetColor("_SkinColor", bZombie ? System_Main.SkinColorIdToColor(11) : skinColor);
            block.SetColor("_Color", clothesColor);
            r.SetPropertyBlock(block);
        }
    }
}

using UnityEngine;

/// <summary>
/// Inspector data of CharacterClothes: one wearable variant, its high and low detail objects and
/// its shop entry. owner and varID are filled in by CharacterClothes.getVariationsForClothType.
/// </summary>
[System.Serializable]
public class CharacterClothVariation
{
    public string name = "";
    public string description = "";
    public int price;
    public bool supportColors;
    public GameObject highPoly;
    public GameObject lowPoly;

    [System.NonSerialized]
    public CharacterSubmesh owner;
    [System.NonSerialized]
    public int varID;
    [System.NonSerialized]
    public bool bVisible;

    /// <summary>
    /// Only the object of the given detail level is shown while the variant is worn.
    /// </summary>
    internal void setVisible(bool b, CharDetailLevel lod)
    {
        bVisible = b;
        if (highPoly != null)
            highPoly.SetActive(b && lod == CharDetailLevel.High);
        if (lowPoly != null)
            lowPoly.SetActive(b && lod == CharDetailLevel.Low);
    }

    /// <summary>
    /// Both detail objects are tinted, so the colour survives a detail switch.
    /// </summary>
    public void SetColor(Color c)
    {
        tint(highPoly, c);
        tint(lowPoly, c);
    }

    static void tint(GameObject go, Color c)
    {
        if (go == null)
            return;
        Renderer r = go.GetComponent<Renderer>();
        if (r == null)
            return;
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        r.GetPropertyBlock(block);
        block.SetColor("_Color", c);
        r.SetPropertyBlock(block);
    }
}

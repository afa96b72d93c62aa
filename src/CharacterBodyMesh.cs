using UnityEngine;

/// <summary>
/// Inspector data of CharacterClothes: the bare body part shown under garments of one sleeve
/// length, in high and low detail.
/// </summary>
[System.Serializable]
public class CharacterBodyMesh
{
    public SleeveMode sleeves;
    public GameObject highPoly;
    public GameObject lowPoly;

    internal void show(CharDetailLevel lod)
    {
        highPoly.SetActive(lod == CharDetailLevel.High);
        lowPoly.SetActive(lod == CharDetailLevel.Low);
    }

    internal void hide()
    {
        highPoly.SetActive(false);
        lowPoly.SetActive(false);
    }
}

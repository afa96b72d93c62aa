using UnityEngine;

/// <summary>
/// Inspector data of CharacterClothes: the head in high and low detail.
/// </summary>
[System.Serializable]
public class CharacterHeadMesh
{
    public GameObject highPoly;
    public GameObject lowPoly;

    internal void show(CharDetailLevel lod)
    {
        highPoly.SetActive(lod == CharDetailLevel.High);
        lowPoly.SetActive(lod == CharDetailLevel.Low);
    }
}

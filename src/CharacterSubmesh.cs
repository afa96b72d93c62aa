using UnityEngine;

/// <summary>
/// Inspector data of CharacterClothes: one garment slot of the model (what it covers and its
/// sleeve length) with the variants that can be worn in it.
/// </summary>
[System.Serializable]
public class CharacterSubmesh
{
    public ClothType clothType;
    public SleeveMode sleeve;
    public CharacterClothVariation[] variations = new CharacterClothVariation[0];
}

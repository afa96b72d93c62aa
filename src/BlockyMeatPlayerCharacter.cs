/// <summary>
/// The player character of the blocky variant; its connect packet carries the model and skin colour.
/// </summary>
public class BlockyMeatPlayerCharacter : PlayerCharacterBase
{
}

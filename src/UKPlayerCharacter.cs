/// <summary>
/// The player character of the addons variant; its connect packet carries the addons and skin.
/// </summary>
public class UKPlayerCharacter : PlayerCharacterBase
{
}

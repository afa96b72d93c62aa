/// <summary>
/// A premium animation as IListener_PremiumAnims receives it; the scripts read nothing from it.
/// </summary>
public class PremiumAnim
{
}

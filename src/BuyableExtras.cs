/// <summary>
/// One extra of the extras window: its label, the id that IListener_Extras matches, and its price
/// in gold.
/// </summary>
public class BuyableExtras
{
	public string label;
	public string id;
	public int price;
}

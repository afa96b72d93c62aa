/// <summary>
/// Clothing and body-part slots, with Bad at zero.
/// </summary>
public enum ClothType
{
	Bad,
	BodyTorso,
	BodyLegs,
	BodyRest,
	Head,
	Shirt,
	Pants,
	Legs,
	Shoes
}

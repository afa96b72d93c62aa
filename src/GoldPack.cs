/// <summary>
/// Eight gold pack identifiers, numbered 0 through 7.
/// </summary>
public enum GoldPack
{
	GOLD_PACK_1,
	GOLD_PACK_2,
	GOLD_PACK_3,
	GOLD_PACK_4,
	GOLD_PACK_5,
	GOLD_PACK_6,
	GOLD_PACK_7,
	GOLD_PACK_8
}

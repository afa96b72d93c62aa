/// <summary>
/// Item classes, with Any at zero before specific classes.
/// </summary>
public enum ItemClass
{
	Any,
	Standard,
	Gun,
	MeleeWeapon,
	Throwable,
	Ammo,
	Helmet,
	Vest,
	Consumable
}

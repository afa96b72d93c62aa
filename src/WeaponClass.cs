/// <summary>
/// Weapon classes, including a RandomWeaponClass member.
/// </summary>
public enum WeaponClass
{
	WP_Pistol,
	Rifle,
	Grenade,
	Bazooka,
	RandomWeaponClass,
	Melee
}

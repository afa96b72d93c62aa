/// <summary>
/// Weapon states of a character, with NoWeapon at zero.
/// </summary>
public enum CharWeaponState
{
	NoWeapon,
	Raise,
	Idle,
	Aim,
	Lower,
	ThrowGrenade,
	Reload,
	Melee,
	MeleeMirrored
}

/// <summary>
/// Player state bits, each a distinct power of two from 0x1 to 0x4000, so several can be combined
/// with bitwise OR in one integer.
/// </summary>
internal enum PlayerFlags
{
	PF_InAir = 0x1,
	PF_Crouched = 0x2,
	PF_Sprinting = 0x4,
	PF_Aiming = 0x8,
	PF_Attack = 0x10,
	PF_Respawned = 0x20,
	PF_Reloading = 0x40,
	PF_Blues = 0x80,
	PF_Reds = 0x100,
	PF_InVehicle = 0x200,
	PF_VehicleHasTurret = 0x400,
	PF_Survivors = 0x800,
	PF_Zombies = 0x1000,
	PF_InTurret = 0x2000,
	PF_CustomAnim = 0x4000
}

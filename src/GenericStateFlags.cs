/// <summary>
/// Bits of the 16-bit state flags in player updates. 128, 256, 2048 and 4096 are the team bits
/// (see PlayerFlags), so the rest take the free bits.
/// </summary>
public enum GenericStateFlags
{
	IS_IN_AIR = 1,
	IS_CROUCH = 2,
	IS_SPRINT = 4,
	IS_AIMING = 8,
	IS_FIRING = 16,
	IN_VEHICLE = 32,
	IS_RELOADING = 64,
	IN_TURRET = 512,
	TURRET_ON_VEHICLE_ATTACKED = 1024,
	RESPAWN_PINGPONG = 8192,
	IAM_PILOT = 16384
}

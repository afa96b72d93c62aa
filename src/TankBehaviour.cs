/// <summary>
/// Tank behaviours, with DefaultTankBeh at zero.
/// </summary>
public enum TankBehaviour
{
	DefaultTankBeh,
	TankForceForwarDRive
}

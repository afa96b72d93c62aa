/// <summary>
/// Source of damage: Zone, Character, Vehicle or Fall.
/// </summary>
public enum DamageSource
{
	Zone,
	Character,
	Vehicle,
	Fall
}

/// <summary>
/// Selects whether an air drop delivers Items or Enemies.
/// </summary>
public enum AirDropMode
{
	Items,
	Enemies
}

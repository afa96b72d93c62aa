/// <summary>
/// Weather kinds, from ClearSky to VeryFoggy.
/// </summary>
public enum WeatherType
{
	ClearSky,
	MediumFoggy,
	VeryFoggy
}

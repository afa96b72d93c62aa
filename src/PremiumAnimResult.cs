/// <summary>
/// Three-way answer to an animation request: Ignore, Allow or Disallow.
/// </summary>
public enum PremiumAnimResult
{
	Ignore,
	Allow,
	Disallow
}

/// <summary>
/// Difficulty levels, with Error at zero before Easy, Medium and Hard.
/// </summary>
public enum Difficulty
{
	Error,
	Easy,
	Medium,
	Hard
}

/// <summary>
/// Input source kinds, with None at zero.
/// </summary>
public enum InputType
{
	None,
	UnityKey,
	UnityAxis,
	CustomInput
}

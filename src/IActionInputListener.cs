/// <summary>
/// Callback receiving an action input's type, name and float value.
/// </summary>
public interface IActionInputListener
{
	void OnInputAction(TypeActionInput actionInputType, string actionName, float value);
}

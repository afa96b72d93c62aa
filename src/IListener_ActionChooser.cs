/// <summary>
/// Callback receiving the id, code name and label of a chosen action.
/// </summary>
public interface IListener_ActionChooser
{
	void OnActionChoosed(int id, string codeName, string label);
}

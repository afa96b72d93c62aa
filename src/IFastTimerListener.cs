/// <summary>
/// Callback invoked with an integer id from a fast timer.
/// </summary>
public interface IFastTimerListener
{
	void OnFastTimer(int id);
}

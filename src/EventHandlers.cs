using System.Collections.Generic;

/// <summary>
/// Ordered list of listeners; a listener is added once.
/// </summary>
public class EventHandlers<T>
{
	private List<T> handlers = new List<T>();

	public int Count
	{
		get { return handlers.Count; }
	}

	public T this[int index]
	{
		get { return handlers[index]; }
	}

	public void AddHandler(T handler)
	{
		if (!handlers.Contains(handler))
			handlers.Add(handler);
	}

	public void RemoveHandler(T handler)
	{
		handlers.Remove(handler);
	}

	public void Clear()
	{
		handlers.Clear();
	}
}

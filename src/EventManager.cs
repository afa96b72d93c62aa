/*
 * Dispatches named events by reflection: each registration stores an object with its public method
 * of that name. TriggerEvent then invokes every stored method whose name matches, in registration
 * order, with the given arguments.
 */
using System.Collections.Generic;
using System.Reflection;



public class EventManager : ISystem
{
    public static SystemGroup __group = SystemGroup.Engine;
	public static EventManager Singleton;
	List<GameEventHandler> handlers = new List<GameEventHandler>();


	public EventManager()
	{
		Singleton = this;
	}


	public override void Load()
	{
	}


	public void RegisterEventHandler(object obj, string eventName)
	{
		GameEventHandler evh;
		evh.obj = obj;
		evh.methodInfo  = obj.GetType().GetMethod(eventName);
		handlers.Add(evh);
	}



	public void TriggerEvent(string eventName, params object[] args)
	{
		// send to everyone interested
		foreach(GameEventHandler evh in handlers)
		{
			if (evh.methodInfo.Name == eventName)
				evh.methodInfo.Invoke(evh.obj, args);
		}
	} // trigger

}

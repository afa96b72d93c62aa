using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// left counts down in seconds. A repeating timer resets it to intervalSecs each time it fires.
/// </summary>
public class FastTimer
{
	public IFastTimerListener listener;
	public bool repeat;
	public float intervalSecs;
	public float left;
	public int listenerId;
}

public class Module_FastTimer : ISystem
{
    public static SystemGroup __group = SystemGroup.Engine;
	public static Module_FastTimer Singleton;
	List<FastTimer> timers = new List<FastTimer>();
	
	public Module_FastTimer()
	{
		Singleton = this;
	}



	public override void Load()
	{
	}
	
	// your class gets callback OnFastTimer(int id) while id is (optional) integer we supply in this call
	// thanks to this OnFastTimer callback we can use distinct timers on one class instance
	// just pass different number for each timer
	public FastTimer CreateTimer(IFastTimerListener listener, int listenerId, bool repeat, float interval)
	{
		FastTimer timer		= new FastTimer();
		timer.listener 		= listener;
		timer.repeat 		= repeat;
		timer.left 			= interval;
		timer.intervalSecs 	= interval;
		timer.listenerId 	= listenerId;
		timers.Add (timer);
		return timer;
	}
	
	public void DeleteTimer(IFastTimerListener listener, int listenerId)
	{
		for(int i = 0; i < timers.Count; i ++)
		{
			FastTimer timer = timers[i];
			// Removes only the first timer that matches both listener and id.
			if (listener == timer.listener && timer.listenerId == listenerId)
			{
				timers.Remove(timer);
				return;
			}
		}
	}

	public override void OnUpdate()
	{
		// Walks a copy backwards, so a callback that deletes a timer moves no other one out of its
		// turn; a timer deleted earlier in this walk is skipped.
		FastTimer[] current = timers.ToArray();
		for (int i = current.Length -1; i >= 0 ; i --)
		{
			FastTimer timer = current[i];
			if (!timers.Contains(timer))
				continue;
			timer.left -= Time.deltaTime;
			// Fires at most once per frame. Overshoot is dropped on reset, so a repeating timer
			// drifts later by up to one frame per cycle. An interval of zero or less fires every
			// frame.
			if (timer.left <= 0)
			{
				timer.listener.OnFastTimer(timer.listenerId);
				if (timer.repeat)
				{
					timer.left = timer.intervalSecs;
				}else{
					timers.Remove(timer);
				}
			}
		}
	}
}

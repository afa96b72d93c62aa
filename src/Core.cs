using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game's systems. Start sets up the current scene's host object, which calls OnReady
/// once the scenes a system asked for in Load have loaded, and OnUpdate of every loaded system
/// each frame. Systems with __isSupportingSceneChanging stay loaded across scene changes.
/// </summary>
public static class Core
{
	public static int ScriptExecutionOrder_MainScenes = -1000;

	private static List<ISystem> systems = new List<ISystem>();
	private static List<ISystem> notReadySystems = new List<ISystem>();
	private static Dictionary<ISystem, int> loadFrames = new Dictionary<ISystem, int>();
	private static CoreHost host;

	/// <summary>
	/// Script order is the scene's object order in this build, so there is nothing to set.
	/// </summary>
	public static void SetScriptExecutionOrder(MonoBehaviour script, int order)
	{
	}

	public static void Start(GameObject hostObject)
	{
		host = hostObject.AddComponent<CoreHost>();
	}

	/// <summary>
	/// Unloads and drops the systems that don't survive a scene change.
	/// </summary>
	public static void Stop()
	{
		host = null;
		UnloadAllSystems();
	}

	public static ISystem LoadSystem(Type type)
	{
		for (int i = 0; i < systems.Count; i++)
		{
			if (systems[i].GetType() == type)
				return systems[i];
		}

		ISystem system = (ISystem)Activator.CreateInstance(type);
		systems.Add(system);
		notReadySystems.Add(system);
		loadFrames[system] = Time.frameCount;
		system.Load();
		return system;
	}

	public static void LoadAllSystemsByGroup(SystemGroup group)
	{
		List<Type> types = new List<Type>();
		foreach (Type type in typeof(ISystem).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(ISystem)) && !type.IsAbstract && (SystemGroup)GetStatic(type, "__group", SystemGroup.Default) == group)
				types.Add(type);
		}
		types.Sort((a, b) => {
			int order = ((int)GetStatic(a, "__executeOrder", int.MaxValue)).CompareTo((int)GetStatic(b, "__executeOrder", int.MaxValue));
			return order != 0 ? order : string.CompareOrdinal(a.Name, b.Name);
		});

		for (int i = 0; i < types.Count; i++)
			LoadSystem(types[i]);
	}

	/// <summary>
	/// Unloads in reverse load order; scene-changing systems stay.
	/// </summary>
	public static void UnloadAllSystems()
	{
		for (int i = systems.Count - 1; i >= 0; i--)
		{
			ISystem system = systems[i];
			if (IsSupportingSceneChanging(system.GetType()))
				continue;

			systems.RemoveAt(i);
			notReadySystems.Remove(system);
			system.Unload();
		}
	}

	public static void LoadScene(string name, LoadSceneMode mode)
	{
		SceneManager.LoadScene(name, mode);
	}

	public static void UnloadScene(string name)
	{
		SceneManager.UnloadScene(name);
	}

	public static void DebugLog(object message)
	{
		Debug.Log(message);
	}

	public static bool IsMobile()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static void QuitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Called each frame by the host object: OnReady for systems loaded in an earlier frame (their
	/// scenes load at the start of the next frame), then OnUpdate of every ready system.
	/// </summary>
	public static void Update(CoreHost caller)
	{
		if (caller != host)
			return;

		while (notReadySystems.Count > 0 && loadFrames[notReadySystems[0]] < Time.frameCount)
		{
			ISystem system = notReadySystems[0];
			notReadySystems.RemoveAt(0);
			system.OnReady();
		}

		ISystem[] current = systems.ToArray();
		for (int i = 0; i < current.Length; i++)
		{
			if (systems.Contains(current[i]) && !notReadySystems.Contains(current[i]))
				current[i].OnUpdate();
		}
	}

	private static bool IsSupportingSceneChanging(Type type)
	{
		return (bool)GetStatic(type, "__isSupportingSceneChanging", false);
	}

	private static object GetStatic(Type type, string name, object fallback)
	{
		FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
		return field != null ? field.GetValue(null) : fallback;
	}
}

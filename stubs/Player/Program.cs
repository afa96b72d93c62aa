// Stand-in for the Unity player: loads a scene by name, runs frames at a fixed step and prints the
// log (Debug.Log writes to the console). Exits with 1 when a script threw.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "MainMenu";
		int frames = args.Length > 1 ? int.Parse(args[1]) : 300;

		SceneManager.LoadScene(scene);
		for (int i = 0; i < frames && !EngineHost.QuitRequested; i++)
			EngineHost.RunFrame(1f / 30f);

		Console.WriteLine("Ran " + Time.frameCount + " frames of " + scene + "; script exceptions: " + EngineHost.Exceptions.Count);
		return EngineHost.Exceptions.Count == 0 ? 0 : 1;
	}
}

// Stand-in for UnityEngine.SceneManagement: scenes are the blocks of Scenes.txt (see Engine.cs);
// loads and unloads take effect at the start of the next frame.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return Engine.SceneCount; } }

		public static Scene GetActiveScene()
		{
			Engine.SceneData s = Engine.ActiveScene;
			return new Scene { name = s.name };
		}

		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName, false); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName)
		{
			// The old call unloads at once.
			Engine.UnloadNow(sceneName);
			return true;
		}
	}

	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int buildIndex)
		{
			string name = Engine.SceneName(buildIndex);
			return name != null ? "Assets/Scenes/" + name + ".unity" : "";
		}
	}
}

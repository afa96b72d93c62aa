/*
 * Button handler that swaps the running scene for a fixed test scene, loaded by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BugFinder : MonoBehaviour
{
	public BugFinder()
	{ }

	public void Onclick()
	{
		Application.LoadLevel("UnityMemoryLeakTest");
	}

	private void Update()
	{
	}
}

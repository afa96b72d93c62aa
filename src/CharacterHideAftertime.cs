using UnityEngine;

/// <summary>
/// We need this as soon as we have "net-mirror" characters, used to disable dead ones but keep on update.
/// </summary>
public class CharacterHideAftertime : MonoBehaviour
{
	public float timeout = 10;
	
	//========
	void hideCharacter()
	{
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < smrs.Length; i++)
		{
			smrs[i].enabled = false;
			smrs[i].gameObject.active = false;
		}
		
		Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in rbs)
		{
			rb.gameObject.active = false;
		}
		
		enabled = false;
		// The component removes itself so hiding runs only once.
		Destroy(this);
	}

	//======
	void Update () 
	{
		timeout -= Time.deltaTime * System_Main.gameSpeed;

		if (timeout < 0)
		{
			hideCharacter();
		}
	}
}

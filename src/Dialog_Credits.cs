/*
 * A credits dialog whose Close hides its own GameObject.
 */
using UnityEngine;

public class Dialog_Credits : MonoBehaviour
{
	public void Close()
	{
		this.gameObject.SetActive (false);
	}
}

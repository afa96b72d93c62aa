/*
 * A message dialog that registers itself as the static singleton in Awake and then hides itself;
 * callers fill txt_title and txt_content.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dialog_SimplyDialog : MonoBehaviour
{
	public static Dialog_SimplyDialog singleton;
	public Text txt_title;
	public Text txt_content;
	
	// Use this for initialization
	void Awake ()
	{
		singleton = this;
		this.gameObject.SetActive (false);
	}

	public void HIDE_WINDOW()
	{
		this.gameObject.SetActive (false);
	}

}

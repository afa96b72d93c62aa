/*
 * A pooled notification item that fades as its time runs down, then unparents and deactivates
 * itself at zero so its pool can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FastNotif : MonoBehaviour {


	public Text leftText, rightText;

	[HideInInspector]
	public CanvasGroup cnvsGroup;

	public float leftDuration;
	public float secsDuration = 5;

	void Update(){

		//Update left duration
		float percent = leftDuration / secsDuration;
		leftDuration -= Time.deltaTime;
		if (leftDuration <= 0){
			cnvsGroup.alpha = 0;
			gameObject.transform.SetParent(null);
			gameObject.SetActive(false);
		}
		cnvsGroup.alpha = percent;
	}
}

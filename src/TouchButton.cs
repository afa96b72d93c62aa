/*
 * Feeds a custom-input slot as a pressure-sensitive button. While a pointer is held, the slot for
 * keyInputCode is rewritten every frame, and it returns to 0 on pointer up, disable or destroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler {
	public CustomInputCode keyInputCode;

	private bool isDown = false;
	private PointerEventData downEventData = null;

	/// <summary>
	/// Writes 1.0 unless the platform is Android or iOS with pressure support and a touch matching
	/// the pressing pointer's id is found; then it writes that touch's pressure. At a bind
	/// multiplier of 1, a pressure under 0.01 reads as released in System_InputAction's dead zone.
	/// </summary>
	private void UpdateDown() {
		float pressure = 1.0f;
		if(Input.touchPressureSupported && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)) {
			for(int i = 0; i < Input.touchCount; i++) {
				Touch touch = Input.GetTouch(i);
				if(touch.fingerId == downEventData.pointerId)
					pressure = touch.pressure;
			}
		}

		System_InputAction.UpdateCustomInput(keyInputCode,pressure);
	}

	/// <summary>
	/// Refreshing every frame lets pressure changes during a hold reach the input system.
	/// </summary>
	void Update() {
		if(isDown) {
			UpdateDown();

		}
	}

	/// <summary>
	/// Disabling mid-press gets no pointer-up event, so the press ends and the slot is zeroed here.
	/// </summary>
	void OnDisable() {
		isDown = false;
		System_InputAction.UpdateCustomInput(keyInputCode, 0);
	}

	void OnDestroy() {
		System_InputAction.UpdateCustomInput(keyInputCode, 0);
	}
	//-----------------------------
	//IPointerDownHandler implement
	//-----------------------------
	public void OnPointerDown(PointerEventData eventData) {
		isDown = true;
		downEventData = eventData;

		UpdateDown();
	}

	//-----------------------------
	//IPointerUpHandler implement
	//-----------------------------
	public void OnPointerUp(PointerEventData eventData) {
		isDown = false;
		downEventData = null;
		System_InputAction.UpdateCustomInput(keyInputCode,0);	
	

	}

	//-----------------------------
	//IPointerEnterHandler implement
	//-----------------------------
	public void OnPointerEnter(PointerEventData eventData) {



	}

	//-----------------------------
	//IPointerExitHandler implement
	//-----------------------------
	public void OnPointerExit(PointerEventData eventData) {
		


	}
}

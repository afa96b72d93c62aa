/*
 * Drives one slot of the shared custom-input array as a plain on/off button. Pointer down writes 1
 * to the slot for keyInputCode and pointer up writes 0. System_InputAction reads that slot each
 * update for any custom-type bind pointing at it. With supportMouseLook set, the same press also
 * switches Input_Screen.bAllowHackedScreenInput on and off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UnityEngine.UI.Image))]
[RequireComponent(typeof(CanvasGroup))]
public class SimplyTouchButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerEnterHandler,IPointerExitHandler {

	public CustomInputCode keyInputCode;

	public bool supportMouseLook = false;
	
	/// <summary>
	/// A button disabled or destroyed mid-press gets no pointer-up, so both handlers zero the slot
	/// and clear the screen-input flag; otherwise the action would keep reading as held.
	/// </summary>
	void OnDisable() {
		System_InputAction.UpdateCustomInput(keyInputCode, 0);
		if(supportMouseLook)
			Input_Screen.bAllowHackedScreenInput = false;
	}

	void OnDestroy() {
		System_InputAction.UpdateCustomInput(keyInputCode, 0);
		if(supportMouseLook)
			Input_Screen.bAllowHackedScreenInput = false;
	}
	//-----------------------------
	//IPointerDownHandler implement
	//-----------------------------
	public void OnPointerDown(PointerEventData eventData) {
		System_InputAction.UpdateCustomInput(keyInputCode,1);

		if(supportMouseLook)
			Input_Screen.bAllowHackedScreenInput = true;
	}

	//-----------------------------
	//IPointerUpHandler implement
	//-----------------------------
	public void OnPointerUp(PointerEventData eventData) {
		System_InputAction.UpdateCustomInput(keyInputCode,0);	

		if(supportMouseLook)
			Input_Screen.bAllowHackedScreenInput = false;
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

/*
 * A UI joystick: pointer events on the background image set two custom input axes from the
 * pointer's offset inside it and move the knob image to match. Pressing acts as a drag, while
 * releasing, disabling or destroying zeros both axes and recenters the knob.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class RaftJoystick : UnityEngine.MonoBehaviour {
	public CustomInputCode AxisXCode;
	public CustomInputCode AxisYCode;
	public Image imgBg;
	public RawImage joystickImg;
	Vector3 joystickVec = new Vector3 (0, 0, 0);
	public virtual void OnBeginDrag(PointerEventData ped){}

	public void OnDrag (BaseEventData basePed) {
		PointerEventData ped = basePed as PointerEventData;
		Vector2 pos = Vector2.zero;     //  record the position
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(imgBg.rectTransform, ped.position, ped.pressEventCamera, out pos)) {	//convert the position
			float travelRadius;
			// The knob travels 90% of half the background width. A width of 200 gives a radius of
			// 90, so a point at (45,0) gives 0.5. A point at (90,90) has length 1.41, is
			// normalized to (0.71,0.71) and puts the knob at about (64,64).
			travelRadius = imgBg.rectTransform.sizeDelta.x / 2 * (0.9f) ;

			float x =  pos.x / travelRadius;
			float y = pos.y / travelRadius;
			joystickVec.x = x;    joystickVec.y = 0;   joystickVec.z = y;
			joystickVec =  joystickVec.magnitude > 1? joystickVec.normalized : joystickVec;   //to the circle
			System_InputAction.UpdateCustomInput(AxisXCode, joystickVec.x);
			System_InputAction.UpdateCustomInput(AxisYCode, joystickVec.z);


			joystickImg.rectTransform.anchoredPosition = new Vector3(joystickVec.x * travelRadius, joystickVec.z * travelRadius);   //the joystickImg follows the pos
		}

	}

	void OnDisable(){
		ResetJoystick ();
	}
	void OnDestroy(){
		ResetJoystick ();
	}
	public void ResetJoystick(){
		System_InputAction.UpdateCustomInput(AxisXCode, 0);
		System_InputAction.UpdateCustomInput(AxisYCode, 0);
		
		
		joystickImg.rectTransform.anchoredPosition = Vector3.zero;
	}

	public virtual void OnPointerDown(BaseEventData ped){         //  the finger touch Down
		OnDrag (ped);
	}
	public virtual void OnPointerUp(BaseEventData ped){
		ResetJoystick();
	}
	public virtual void OnEndDrag(PointerEventData ped){
	}
	
}

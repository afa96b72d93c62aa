/*
 * Turns screen touches into custom input axes each frame and pushes them to System_InputAction. A
 * touch that begins on the left half becomes the left finger, and its start point becomes a
 * virtual stick center. A touch on the right half becomes the right finger. The first touch to
 * begin while none is tracked also becomes the full-screen finger. Each tracked finger reports its
 * per-frame movement delta, and the left one also gives a clamped stick vector. Touches are read
 * only while mouse button 0 is held and input is allowed; otherwise every ID and axis is reset to
 * zero.
 */
using UnityEngine;

public class Input_Screen : MonoBehaviour {
	private int lFingerID;
	private int rFingerID;
	private int fullScreenFingerID;
	private Vector2 lFingerCenter;
	private Vector2 rFingerCenter;
	private Vector2 lFingerFixedInput;
	private Vector2 rFingerInput;
	private Vector2 lFingerInput;
	private	Vector2 fullScreenFingerInput;
	private Vector2 lFingerDrag = Vector2.zero;
	/// <summary>
	/// Drag distance in pixels at which the left stick vector reaches full length; see the worked
	/// numbers in Update.
	/// </summary>
	private float moveStickDiff = 100;
	private int finger = -1;
	private int downCount = 0;
	/// <summary>
	/// When true, touches are processed even with no OnDown outstanding.
	/// </summary>
	public static bool bAllowHackedScreenInput = false;

	private void ResetFingerInputs() {
		lFingerID = -1;
		lFingerInput = Vector2.zero;
		lFingerCenter = Vector2.zero;
		lFingerFixedInput = Vector2.zero;

		rFingerID = -1;
		rFingerInput = Vector2.zero;

		fullScreenFingerID = -1;
		fullScreenFingerInput = Vector2.zero;

		//Update Inputs
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_X, 0);
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_Y, 0);
				
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_X_fixed, 0);
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_Y_fixed, 0);
				
				
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_rightScreen_X, 0);
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_rightScreen_Y, 0);

				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_fullScreen_X, 0);
				System_InputAction.UpdateCustomInput(CustomInputCode.Touch_fullScreen_Y, 0);

	}

	/// <summary>
	/// OnDown and OnUp keep a count of presses, and any count above zero lets Update read touches.
	/// OnUp clamps at zero so an extra release cannot leave the count negative and block later
	/// presses.
	/// </summary>
	public void OnDown() {
		downCount ++;
	}
	public void OnUp() {
		downCount --;
		if (downCount < 0) {
			downCount = 0;
		}
	}

	/// <summary>
	/// Zeroing here and in OnDisable drops any presses whose matching OnUp was missed while the
	/// object was off.
	/// </summary>
	void OnEnable() {
		//Ignore all ongoing fingers, so when UI is active again, we will take in new input
		downCount = 0;
	}
	void OnDisable() {
		//Ignore all ongoing fingers, so when UI is active again, we will take in new input
		downCount = 0;
	}

	public bool bAllowScreenInput() {
		return (downCount > 0 ) || bAllowHackedScreenInput;
	}


	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButton (0) && bAllowScreenInput()) {
			var touch = Vector2.zero;
			for (int i= 0;i < Input.touchCount; i ++){
				var t = Input.touches[i];
				//Touch-Down
				if (t.phase == TouchPhase.Began) {
					// Only a finger that begins while no full-screen finger is tracked takes that
					// role; later fingers leave it alone until it ends.
					if (fullScreenFingerID == -1) {
						fullScreenFingerID = t.fingerId;
					}
					//If finger is on left,
					if (t.position.x < Screen.width / 2) {
						lFingerID = t.fingerId;
						lFingerCenter = t.position;
					} else {
						rFingerID = t.fingerId;
						rFingerCenter = t.position;
					}
					//Touch-Move
				} else if (t.phase == TouchPhase.Moved) {
					if (fullScreenFingerID == t.fingerId) {
						fullScreenFingerInput = (t.deltaPosition);
					}
					if (lFingerID == t.fingerId) {
						lFingerDrag = t.position - lFingerCenter;
						// Scales drag length so that moveStickDiff pixels gives 100, then caps it
						// at 100. A drag of (30,40) has length 50, giving value 50 and stick input
						// (0.3,0.4). A drag of (60,80) or longer gives a unit-length vector such
						// as (0.6,0.8).
						float diffMagnitude = lFingerDrag.magnitude * 100f / moveStickDiff;
						if (diffMagnitude > 100) {
							diffMagnitude = 100;
						}

						lFingerFixedInput = (lFingerDrag.normalized * diffMagnitude / 100f);
						lFingerInput = (t.deltaPosition);
						//MOVE INPUT LEFT SCREEN
					}
					if (rFingerID == t.fingerId) {
						rFingerInput = (t.deltaPosition);
					}
					//Touch-End or Touch-Cancel
				} else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					if (fullScreenFingerID == t.fingerId) {
						// Freeing the ID lets the next new touch claim the full-screen role.
						fullScreenFingerID = -1;
						fullScreenFingerInput = (Vector2.zero);
					}
					if (t.fingerId == lFingerID) {
						//Reset fingerID
						lFingerID = -1;
						lFingerCenter = Vector2.zero;
						lFingerInput = Vector2.zero;
						lFingerFixedInput = Vector2.zero;
					}
					if (t.fingerId == rFingerID) {
						//Reset fingerID
						rFingerID = -1;
						rFingerInput = Vector2.zero;
					}
					//Touch-Stationary
				} else {
					// A finger held still reports zero delta instead of repeating its last
					// movement.
					if (fullScreenFingerID == t.fingerId) {
						fullScreenFingerInput = Vector2.zero;
					}
					if (t.fingerId == lFingerID) {
						lFingerInput = Vector2.zero;
					}
					if (t.fingerId == rFingerID) {
						rFingerInput = Vector2.zero;
					}
				}
			}
			UpdateInputs();
		}else{
			// Without the button held or input allowed, all IDs and axes go back to zero.
			ResetFingerInputs();
		}
	}
	private Vector2 fullScreenFingerLerp = Vector2.zero;
	private	Vector2 fullScreenFingerVel = Vector2.zero;
	private float fullScreenTraveled = 0;
	private void UpdateInputs(){
		//Update Inputs
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_X, lFingerInput.x);
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_Y, lFingerInput.y);
		
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_X_fixed, lFingerFixedInput.x);
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_leftScreen_Y_fixed, lFingerFixedInput.y);


		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_rightScreen_X, rFingerInput.x);
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_rightScreen_Y, rFingerInput.y);
		
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_fullScreen_X, fullScreenFingerInput.x);
		System_InputAction.UpdateCustomInput(CustomInputCode.Touch_fullScreen_Y, fullScreenFingerInput.y);
	}
}

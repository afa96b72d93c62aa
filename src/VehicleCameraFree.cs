/*
 * Orbits the main camera around this object. While the cursor is locked (left click locks, Escape
 * frees), the mouse steers yaw and pitch, and yaw is added to the object's own heading. The scroll
 * wheel sets a distance of 2 to 32 units back along the camera's view direction.
 */
using UnityEngine;
/*
    Wraps a camera around a gameobject, follows it around as it moves
*/
public class VehicleCameraFree : MonoBehaviour
{
	public UnityEngine.Camera Camera;
	public Vector2 CursorSensitivity = new Vector2(2f, 2f);
    public float CarCameraDistance = 6f;
    public float PlayerCameraDistance = 3f;
    public Vector2 PitchClamp = new Vector2(-89f, 89f);

    private bool _lockedCursor;
    private float _pitch;
    private float _yaw;
	public float Pitch {
		get {
			return this._pitch;
		}
		set {
			// Clamped to PitchClamp; the default ±89 keeps the view short of straight up or down.
			this._pitch = Mathf.Clamp (value, PitchClamp.x, PitchClamp.y);
			Vector3 localEulerAngles = this.Camera.transform.localEulerAngles;
            localEulerAngles.x = this._pitch;
			this.Camera.transform.localEulerAngles = localEulerAngles;
		}
	}
	public float Yaw {
		get {
			return this._yaw;
		}
		set {
			// Wraps negative and large values into range: -30 gives 330 and 370 gives 10.
			this._yaw = value % 360f + (float)((value >= 0f) ? 0 : 360);
			Transform cameraTransform = this.Camera.transform;
			Vector3 localEulerAngles = cameraTransform.localEulerAngles;
            localEulerAngles.y = this._yaw;
			cameraTransform.localEulerAngles = localEulerAngles;
		}
	}
	private void Awake ()
	{
    }
	private void Update ()
	{
        if (this.Camera == null)
        {
            this.Camera = UnityEngine.Camera.main;
        }
        //Change cursorlock on mouse down / esc
        if (!this._lockedCursor && Input.GetMouseButtonDown(0))
        {
            this._lockedCursor = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else if (this._lockedCursor && Input.GetKeyDown(KeyCode.Escape))
        {
            this._lockedCursor = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        //Check cursor lock
        if ( this._lockedCursor )
        {
			Vector2 mouseDelta = new Vector2 (Input.GetAxisRaw ("Mouse X"), Input.GetAxisRaw ("Mouse Y"));
			this.Yaw += mouseDelta.x * this.CursorSensitivity.x;
			// Subtracted so that moving the mouse up raises the view, since a negative x rotation
			// looks up in Unity.
			this.Pitch -= mouseDelta.y * this.CursorSensitivity.y;
		}

        // Remote Camera position
        float rotationY;

        rotationY = base.transform.eulerAngles.y;

        //Change camera yaw/pitch
        this.Camera.transform.rotation = Quaternion.AngleAxis(rotationY + this.Yaw, Vector3.up) * Quaternion.AngleAxis(this.Pitch, Vector3.right);

        //Camera distance
        this.CarCameraDistance = Mathf.Clamp(this.CarCameraDistance - Input.mouseScrollDelta.y, 2, 32);
        var currentCamDist = this.CarCameraDistance;

        //Get camera position
        var currentCamPos = base.gameObject.transform.position;

        //Place camera behind the target at the chosen distance
        var ray = new Ray(currentCamPos, -this.Camera.transform.forward);
        // The camera is placed on the backward ray from the object's origin, so it always faces
        // that origin.
        this.Camera.transform.position = ray.GetPoint(currentCamDist);
    }
}

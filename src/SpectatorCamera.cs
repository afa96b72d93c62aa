/*
 * Free-flying spectator camera. Each frame it reads the move and look axes from
 * System_InputController, turns the transform by accumulated yaw and clamped pitch, and moves
 * through a CharacterController that it adds in Start and removes again in OnDestroy. The static
 * Singleton lets other code ask whether spectating is active.
 */
using UnityEngine;

public class SpectatorCamera : MonoBehaviour
{
    public static SpectatorCamera Singleton;

    private float camYaw = 0;
    private float camPitch = 0;
    public CharacterInput inp;
    private CharacterController cc;

    // Use this for initialization
    void Start()
    {
        cc = gameObject.AddComponent<CharacterController>();
        camYaw = transform.eulerAngles.y;
        camPitch = transform.eulerAngles.x;
        Singleton = this;
    }

    void OnDestroy()
    {
        if (cc != null)
        {
            cc.enabled = false;
            GameObject.Destroy(cc);
        }
        Singleton = null;
    }

    /// <summary>
    /// Spectating counts as active only while an instance exists and its component is enabled.
    /// Disabling the component therefore turns the mode off without destroying the camera.
    /// </summary>
    public static bool isSpectatorModeActive()
    {
        if(Singleton==null){return false;}
        if(Singleton.enabled==false){return false;}
        return true;
    }

    // Update is called once per frame
    void Update()
    {
        if(System_InputController.singleton!=null)
        {
            if(System_InputController.singleton.isAnyGUIBlockingInput())
            {
                return;
            }
        }

        float moveX = System_InputController.actionMoveX.value;
        float moveY = System_InputController.actionMoveY.value;

        camYaw += System_InputController.lookX.value;
        camPitch -= System_InputController.lookY.value;

        // Wraps pitch into -180..180 before clamping. The starting euler x lies in 0..360, so a
        // camera tilted up reads 350; that becomes -10 here instead of being clamped down to 70.
        if(camPitch>180)
        {
            camPitch -= 360;
        }
        if(camPitch<-180)
        {
            camPitch += 360;
        }
        float camPitchLimit = 70;
        if (camPitch > camPitchLimit)
        {
            camPitch = camPitchLimit;
        }
        if (camPitch < -camPitchLimit)
        {
            camPitch = -camPitchLimit;
        }
        transform.eulerAngles = new Vector3(camPitch, camYaw, 0);

        // Normalizing keeps diagonal input as fast as straight input, a fixed 10 units per second.
        // A zero input normalizes to zero, so nothing moves.
        Vector3 Dir = transform.forward*moveY + transform.right*moveX;
        Dir.Normalize();
        float spec_speed = 10;
        float moveDist = Time.deltaTime * spec_speed;
        Dir = Dir * moveDist;

        cc.Move(Dir);
    }
}

/*
 * Raises a door by its collider height once the main camera comes within a ground-plane radius, at
 * a speed scaled by the global game speed. Update runs a small state machine: Closed polls the
 * camera distance, while Opening and Closing add each step to traveled until moveDistance is
 * covered, then switch state and reset the counter.
 */
using UnityEngine;

public class SmartDistanceSensingDoor : MonoBehaviour
{
    float moveSpeed = 10f;
    float moveDistance;
    float traveled = 0;

    public float distanceToAutoOpen = 20f;

    MeshRenderer mr;
    DoorState state;

    // Use this for initialization
    void Start()
    {
        mr = GetComponent<MeshRenderer>();

        Collider c = GetComponent<Collider>();
        if (c == null)
        {
            Debug.Log("SmartDistanceSensingDoor DOOR WITHOUT COLLIDER!!!!");
            moveDistance = 2;
            return;
        }
        // The collider's world-space height is the travel, so the door lifts just far enough to
        // clear its own bounds; without a collider 2 units are used instead.
        moveDistance = c.bounds.size.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Near-zero game speed counts as paused, so neither movement nor the distance check
        // happens.
        if (System_Main.gameSpeed<0.01f)
        {
            return;
        }
        if (state == DoorState.Opening)
        {
            float step = Time.deltaTime * moveSpeed*System_Main.gameSpeed;
            traveled += step;
            if (traveled > moveDistance)
            {
                // Cuts the overshoot so the total movement matches moveDistance, e.g. distance 4
                // with traveled 3.8 and step 0.5 gives 4.3, so only 0.2 is moved.
                step -= traveled - moveDistance;
                state = DoorState.Open;
                traveled = 0;
                
            }
            transform.Translate(0f, step, 0f, Space.World);
        }
        else if (state == DoorState.Closing)
        {
            float step = Time.deltaTime * moveSpeed * System_Main.gameSpeed;
            traveled += step;
            if (traveled > moveDistance)
            {
                step -= traveled - moveDistance;
                state = DoorState.Closed;
                traveled = 0;
            }
            transform.Translate(0f, -step, 0f, Space.World);
        }
        else if (state == DoorState.Closed)
        {
            if (Camera.main != null)
            {
                Vector3 cameraPos = Camera.main.transform.position;
                Vector3 offset = cameraPos - transform.position;
                // Height difference is ignored, and squared lengths are compared so no square root
                // is needed.
                offset.y = 0;
                float sqrDistance = offset.sqrMagnitude;
                if (sqrDistance < distanceToAutoOpen * distanceToAutoOpen)
                {
                    beginOpening();
                }
            }
        }
    }

    void beginOpening()
    {
        state = DoorState.Opening;
        CharacterAudio.OnGateOpen(transform.position);
    }
}

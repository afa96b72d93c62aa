/*
 * Lets a dropped physics object settle, then freezes it. It enables continuous collision at start.
 * Once the object is nearly still after more than a second, it removes this script, its Rigidbody
 * and its Collider, and marks it static.
 */
using UnityEngine;

public class RemoveRigidBodyAfterFall : MonoBehaviour {

    private Rigidbody rb = null;
    private float passedTime = 0.0f;

	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody>();
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
	}
	
	// Update is called once per frame
	void Update () {
        // Both conditions must hold in the same frame; time only accumulates until they do.
        if (rb.velocity.magnitude < 0.1f && passedTime > 1.0f)
        {
            Destroy(this);
            Destroy(rb);
            Destroy(gameObject.GetComponent<Collider>());

            gameObject.isStatic = true; 
        }
        else {
            passedTime += Time.deltaTime;
        }
	}
}

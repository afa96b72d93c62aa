using UnityEngine;

public class DePoolAfterTime : MonoBehaviour {

    public float timeout = 10;
    
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        timeout -= Time.deltaTime;
        // Returns the object to SimplePool after timeout seconds. timeout is not reset here, so a
        // respawned object despawns on its next frame.
        if (timeout < 0)
        {
            SimplePool.Despawn(this.gameObject);
        }
	}
}

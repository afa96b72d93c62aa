using UnityEngine;


    public class RemoveAfterTime : MonoBehaviour
    {

        public float timeout = 10;
    // Use this for initialization
    void Start ()
        {
		
        }
	
        // Update is called once per frame
        void Update()
        {
            // Counts down by frame time; once it drops below zero the object destroys itself, so a
            // zero or negative start removes it on the first frame.
            timeout -= Time.deltaTime;
            if(timeout<0)
            {
                GameObject.Destroy(gameObject);
            }
        }
    }

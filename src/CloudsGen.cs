/*
 * Keeps a fixed pool of cloud objects around the main camera, or around the origin when there is
 * no camera. UpdateStreamDist runs at Start and whenever the draw distance or cloud setting
 * changes. It rebuilds the pool as inactive instances and derives spawn distances from the
 * camera's far clip. Each Update deactivates clouds that are out of range horizontally and drifts
 * the rest with the wind. It then tries to reactivate each inactive cloud at a random spot that is
 * not too close to an active one.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudsGen : MonoBehaviour, IListener_Settings
{
	List<GameObject> clouds = new List<GameObject>();
	/// <summary>
	/// Range for a cloud's uniform scale; maxCloudRadius also pads the stream distances and is the
	/// minimum gap kept between a new spot and any active cloud.
	/// </summary>
	float minCloudRadius = 50;
	float maxCloudRadius = 75;
    float streamInDist;
    float streamOutDist;

	float height = 100;
	Vector3 windDirection = new Vector3(1, 0, 1);
	bool isAnyActiveCloud = false;
	int maxClouds = 15;
	public GameObject prefab_cloud;
	public Transform container;
    bool enableStreamInHack; // for clouds to appear at least one next to player
    bool cloudsEnabled = true;

    void OnEnable()
    {
        System_Settings.eventHandlers.AddHandler(this);
    }


    void OnDisable()
    {
        System_Settings.eventHandlers.RemoveHandler(this);
    }


    public void OnSettingsChanged(string name)
    {
        if (name == "draw_dist" || name == "clouds")
        {
            UpdateStreamDist();
        }
    }


    void Start()
	{
		// These overrides run in this order, so the map check wins: a TankAttack game on WorldTest
		// ends at height 300.
		if (Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.TankAttack)
			height = 150;
		if (Scene_Play.requestedMapName == "WorldTest")
			height = 300;
        UpdateStreamDist();
	}
		

	// for update
	bool IsAnyCloudNearPoint(Vector3 point)
	{
		for(int i = clouds.Count -1; i >= 0; i--)
		{
			GameObject cloud = clouds[i];
			if (!cloud.active)
				continue;
			// Uses full 3D distance, unlike the horizontal range check in Update, so height
			// differences count toward the maxCloudRadius gap.
			float mag = (cloud.transform.position - point).magnitude;
			if (mag < maxCloudRadius)
				return true;
        }
        return false;
    } 


    void UpdateStreamDist()
    {
        // Example: a far clip of 500 gives an inner distance of 575 and an outer one of 575 + 225
        // = 800.
        float inDist = AutoCameraUpdater.getCameraFarClip() * 1 + maxCloudRadius;
        float outDist = inDist + 3 * maxCloudRadius;
        bool cloudsEnabled = System_Settings.singleton.GetCloudsState() > 0;

        // The pool is only rebuilt when the inner distance or the on/off setting changes;
        // streamInDist starts at 0, so the first call normally rebuilds.
        if (inDist != streamInDist || cloudsEnabled != this.cloudsEnabled)
        {
            // disable/destroy everything

            for (int i = clouds.Count - 1; i >= 0; i--)
            {
                GameObject cloud = clouds[i];
                Destroy(cloud);
                clouds.Remove(cloud);
                cloud = null;
            }
            clouds.Clear();
            isAnyActiveCloud = false;

            // Makes the next Update spawn within a disc around the camera, since the fresh pool
            // has no active clouds near the player.
            enableStreamInHack = true;

            if (cloudsEnabled)
            {
                for (int i = maxClouds - 1; i >= 0; i--)
                {
                    GameObject cloud = Instantiate(prefab_cloud);
                    cloud.transform.SetParent(container);
                    cloud.SetActive(false);
                    clouds.Add(cloud);
                }
            }
            streamInDist = inDist;
            streamOutDist = outDist;
            this.cloudsEnabled = cloudsEnabled;
        } 
    }


	void Update()
	{
        if (!cloudsEnabled)
            return;


		// make sure enabled clouds are within range 
		// if not - disable
		for(int i = clouds.Count -1; i >= 0; i--)
		{
			GameObject cloud = clouds[i];
			Vector3 point = Vector3.zero;
			if (Camera.main != null)
				point = Camera.main.transform.position;
			Vector3 vec = cloud.transform.position - point;
			vec.y = 0;
			// y is zeroed above, so altitude never takes a cloud out of range; clouds still in
			// range drift about 2.1 units per second along the x/z diagonal.
			if (vec.magnitude > streamOutDist)
				cloud.SetActive(false);
			else if (cloud.active)
				cloud.transform.position += windDirection * 1.5f * Time.deltaTime;
		}

		// With every cloud gone out of range, the next one spawns freely around the camera again.
		isAnyActiveCloud = clouds.Exists(c => c.active);

		// make sure their replacements are within range too
		for(int i = clouds.Count -1; i >= 0; i--)
		{
			GameObject cloud = clouds[i];
			if (cloud.active)
				continue;
			
			// find any available spot
			float farestmag = 0;
			Vector3 farestspot = Vector3.zero;
			Vector3 currentpoint = Vector3.zero;
			if (Camera.main != null)
				currentpoint = Camera.main.transform.position;
			// A cloud with no acceptable spot after these tries stays inactive and is tried again
			// next frame.
			int max_spot_tries = 10;
			bool found = false;
			for(int j = 0; j < max_spot_tries; j++)
			{
				// randomize spot
				float angle = UnityEngine.Random.Range(0, 360);
                float inDist, outDist;
                if (enableStreamInHack)
                {
                    inDist = 0;
                    outDist = streamOutDist / 2;
                }
                else
                {
                    inDist = streamInDist;
                    outDist = streamOutDist;
                }
				// Normally a ring from streamInDist to 90% of streamOutDist; during the stream-in
				// frame a disc up to 45% of streamOutDist.
				float radius = UnityEngine.Random.Range(inDist, outDist * 0.9f); 
				float rads = 0.0174532925f * (90-angle);
				float offsetX = Mathf.Cos(rads) * radius;
				float offsetZ = Mathf.Sin(rads) * radius; 
				Vector3 spot = new Vector3();
				if (Camera.main != null)
				{
					// relative to player
					spot.x = Camera.main.transform.position.x + offsetX * (UnityEngine.Random.Range(0, 2) * 2 - 1);
					spot.y = UnityEngine.Random.Range(height - 20, height + 20);
					spot.z = Camera.main.transform.position.z + offsetZ * (UnityEngine.Random.Range(0, 2) * 2 - 1);
				}else{
					spot.x = Vector3.zero.x + offsetX * (UnityEngine.Random.Range(0, 2) * 2 - 1);
					spot.y = UnityEngine.Random.Range(height - 20, height + 20);
					spot.z = Vector3.zero.z + offsetZ * (UnityEngine.Random.Range(0, 2) * 2 - 1);
				}

				// enabled clouds cannot be to close to each other. please
				if (isAnyActiveCloud)
				{
					// check distance to every other cloud
					// pick up spot that has the farest spot
					for(int k = clouds.Count -1; k >= 0; k--)
					{
						GameObject otherCloud = clouds[k];
						if (!otherCloud.active)
							continue;
						float otherCloudDist = (otherCloud.transform.position - spot).magnitude;
						// Across all tries, keeps the spot whose distance to some active cloud is
						// the largest seen, provided no active cloud lies within maxCloudRadius of
						// it.
						if (otherCloudDist > farestmag)
						{
							if (!IsAnyCloudNearPoint(spot) )
							{
								farestmag = otherCloudDist;
								farestspot = spot;
								found = true;
							}
						}
					}
				}else{
					// if no enabled clouds at all, spawn as you want
					found = true;
					farestspot = spot;
					break;
				}
			}

			if (found)
			{
				cloud.SetActive(true);

				// change scale
				cloud.transform.localScale = Vector3.one * UnityEngine.Random.Range(minCloudRadius, maxCloudRadius);

				// update position
				cloud.transform.position = farestspot;

				// update angle
				Vector3 angle = cloud.transform.eulerAngles;
				angle.y = UnityEngine.Random.RandomRange(0, 360);
				cloud.transform.eulerAngles = angle;

				// Later clouds placed in this same frame must then keep their distance from this
				// one too.
				isAnyActiveCloud = true;
			}
		}

        // stream in hack finished
        if (enableStreamInHack)
            enableStreamInHack = false;
	}
}

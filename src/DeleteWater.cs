/*
 * Tears down the water manager and its waters at 0.1, 0.25, 0.5 and 1 second after Start; each
 * attempt does nothing unless both the water singleton and its manager exist.
 */
using UnityEngine;

public class DeleteWater : MonoBehaviour
{
	public DeleteWater ()
	{
	}


	// Use this for initialization
	void Start ()
	{
		Invoke ("deleteWater", 0.1f);
		Invoke ("deleteWater", 0.25f);
		Invoke ("deleteWater", 0.5f);
		Invoke ("deleteWater", 1.0f);
	}

	private void deleteWater ()
	{
		if ((System_Water.singleton != null)&&(System_Water.singleton.waterManager!=null))
		{
			System_Water.singleton.waterManager.destroyManagerAndWaters();
		}
	}
	
	
}

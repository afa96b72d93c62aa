using UnityEngine;

/*	This is an example script demonstrating the intended use of looped prefabs.
 * 
 *	"Loopable" prefabs are particle systems set to loop indefinitely; this script stops them after effectDuration seconds.
 */

[RequireComponent (typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	
	private float timeLeft;
	/// <summary>
	/// The countdown restarts on every enable, so a re-enabled effect runs for the full duration
	/// again.
	/// </summary>
	private void OnEnable()
	{
		
		timeLeft = effectDuration;
						
			
	}
					
	
	
	private void Update ()
	{
		if (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
			if (timeLeft<=0)
			{
				// Stop(true) also stops child systems. Any attached translate mover is disabled
				// too.
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate translate  = gameObject.GetComponent<CFX_Demo_Translate>();
				if(translate != null)
					translate.enabled = false;
			}
		}
	}
}

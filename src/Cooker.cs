/*
 * Runs one cooking station as a small state machine. startCooking enters Cooking with a 30-second
 * timer and the fire shown, Update counts the timer down and calls handleCookingFinished to reach
 * Ready and hide the fire, and onFoodTakenFromCooker returns to Empty and removes the displayed
 * food. writeTo and readFrom save and restore the state, cooking type and remaining time, and
 * readFrom reapplies the visuals for the loaded state.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Cooker : MonoBehaviour
{
	[HideInInspector]
	public CookerState state;
	ItemType cookingType;
	private GameObject cookingObj;
	[HideInInspector]
	public float timeLeft = 0.0f;
	/// <summary>
	/// Child object named "Fire", found lazily by setupFireIfNeeded and kept inactive until cooking
	/// starts.
	/// </summary>
	private GameObject fire;
	public void OnDestroy()
	{
		if (cookingObj != null) {
			Destroy(cookingObj);
			cookingObj = null;
		} destroyButton();
	}

	public void setState(CookerState s)
	{
		state = s;
	}

	public void destroyButton()
	{
	}
	public void onFoodTakenFromCooker()
	{
		
		destroyButton();
		setState(CookerState.Empty);
		

		Destroy(cookingObj);
		cookingObj = null;
		
	}
	public void OnClicked3DText()
	{
	}

	public void setupCookingObject(GameObject go)
	{
		destroyButton();

		cookingObj = Instantiate(go);
		cookingObj.active=true;
		// The rotation depends on cookingType, so the type must be set through setCookingType or
		// startCooking before this call; potatoes lie turned 90 degrees about X.
		if (cookingType == ItemType.Potato)
		{
			cookingObj.transform.rotation = Quaternion.Euler(90, 0, 0);
		}
		else
		{
			cookingObj.transform.rotation = Quaternion.Euler(0, 0, 0);
		}
		// The instantiated copy sits 0.4 units above the cooker.
		cookingObj.transform.position=this.transform.position+Vector3.up*0.4f;

	}

	public void startCooking(ItemType t,bool bStartedByLocalPlayer)
	{
		state = CookerState.Cooking;
		fire.active = true;
		timeLeft = 30.0f;
		cookingType = t;

		showCookingObject();

		if (bStartedByLocalPlayer) {
		}
	}

	void setupFireIfNeeded()
	{
		if (fire == null) {
			fire = this.transform.Find ("Fire").gameObject;
			fire.active=false;
		}
	}
	// Use this for initialization
	void Start ()
	{
		setupFireIfNeeded ();
	}


	void setupButton(string s,bool isHintOnly=false)
	{

	}
	void showCookedObject()
	{
		fire.active=false;
		if (cookingObj != null)
		{
			Destroy(cookingObj);
		}

	}

	void showCookingObject()
	{
		fire.active=true;
		if (cookingObj != null)
		{
			Destroy(cookingObj);
		}
	}

	public void setCookingType(ItemType t)
	{
		cookingType = t;
	}
	public void handleCookingFinished()
	{
		state = CookerState.Ready;
		showCookedObject();
		setupButton("Pickup cooked food.");
	}
	// Update is called once per frame
	void Update ()
	{
		if (state == CookerState.Cooking)
		{
			
			timeLeft -= Time.deltaTime;
			// Example: with 0.01 s left, a 0.02 s frame gives -0.01 and the cooker switches to
			// Ready.
			if (timeLeft < 0.0f)
			{
				setState(CookerState.Ready);
				handleCookingFinished();
			}
		}
		else if (state == CookerState.Ready)
		{
		}
	}


	/// <summary>
	/// Reads in the same order writeTo writes: state as int, type as int, then time as float, so
	/// any change to one side needs the same change to the other. The fire lookup runs first
	/// because this can be called before Start.
	/// </summary>
	public void readFrom(BinaryReader br)
	{
		setupFireIfNeeded ();
		state = (CookerState) br.ReadInt32();
		cookingType = (ItemType) br.ReadInt32();
		timeLeft = br.ReadSingle();
		if (state == CookerState.Cooking)
		{
			showCookingObject();
		}
		else if (state == CookerState.Ready)
		{
			handleCookingFinished();
		}
	}

	public void writeTo(BinaryWriter bw)
	{
		bw.Write((int) state);
		bw.Write((int) cookingType);
		bw.Write(timeLeft);
	}
}

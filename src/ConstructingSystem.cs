/*
 * Lets the player place buildables chosen from a prefab list. While the player's constructing mode
 * is active, Update keeps a ghost copy of the selected prefab and moves it each frame to where a
 * ray from the screen centre hits. The spot counts as placeable only on near-horizontal surfaces,
 * and the ghost is tinted green when the spot is placeable and the player can afford it, red
 * otherwise. Placement requests go through placeCurrentBuildable, gated by a cooldown, and leaving
 * the mode destroys the ghost. Singleton is set in Start, so static callers see null before then.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ConstructingSystem :  MonoBehaviour
{
    public static ConstructingSystem Singleton;
	int curBi;

	public List<Buildable> 	constructed		= new List<Buildable>();
	public List<Constructable> 	pfbConstructables			= new List<Constructable>();

	/// <summary>
	/// The ghost instance and the prefab it was made from; the prefab is what spawnConstructible
	/// instantiates.
	/// </summary>
	public GameObject tempObject;
	public GameObject tempObjectPfb;

	bool bCurrentPlaceOK;

    float cooldownLeft = 0;
    public float build_cooldown = 2;

    public void Start()
    {
        Singleton = this;
        removeNullPrefabs();
    }


	// we could destroy them accidentaly in editor, got exception - some null links, fix it first
	public void removeNullPrefabs()
	{
		// Unity's null check also matches destroyed objects; i-- makes the element that slid into
		// slot i get checked too.
		for(int i =0; i < pfbConstructables.Count; i++)
		{
			if (pfbConstructables[i] == null)
			{
				pfbConstructables.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// bi must index pfbConstructables; the wrapping selectors below keep it in range while the
	/// list is non-empty.
	/// </summary>
	public void setupBuildable(int bi)
	{
		curBi = bi;
		setupPlacingObject(pfbConstructables[bi].gameObject);
	}

	public void selectedPrevBuildable()
	{
		curBi --;
		// Wraps around: with three prefabs, going back from 0 selects 2.
		if (curBi < 0)
			curBi = pfbConstructables.Count -1;
        setupBuildable(curBi);
	}
	public void selectedNextBuildable()
	{
		curBi ++;
		if (curBi >= pfbConstructables.Count)
			curBi = 0;
        setupBuildable(curBi);
	}

	public void setMaterialColors(GameObject go, Color c)
	{
		foreach (MeshRenderer mc in go.GetComponentsInChildren<MeshRenderer>())
		{
			// need to do this or material will stay colored even when it's deselected
			for(int i =0; i < mc.sharedMaterials.Length; i ++)
			{
				// Sets the shared material assets, so every object using the same materials takes
				// on the tint, not only the ghost.
				mc.sharedMaterials[i].color = c;
			}
			mc.sharedMaterial.color = c;
		}
	}

	public void setupPlacingObject(GameObject go)
	{
		if (tempObject != null)
		{
			Destroy(tempObject);
		}

		tempObjectPfb 		= go;
		tempObject			= Instantiate(go);
		tempObject.active 	= false;
		// Only colliders on the root object are disabled; with them off, the centre ray cannot hit
		// the ghost itself.
		Collider[] cs = tempObject.GetComponents<Collider>();
		foreach(Collider c in cs)
		{
			c.enabled = false;
		}
		tempObject.layer = LayerMask.NameToLayer("BuildableDisabled");
		BuildSystem.convertMaterialsToSelected(tempObject);
		// Parked far away and inactive until updateBuilding gets its first ray hit.
		tempObject.transform.position = new Vector3(9999, -9999, 99999); // off crosshair please

		updatePlacingObjectColor();

		Buildable b = tempObject.GetComponent<Buildable>();
		if (b != null && b.type == BuildableType.Floor_Catcher)
		{
			tempObject.transform.GetChild(0).gameObject.active = false;
		}

		refreshBuildingHUD();
	}

	public static void refreshBuildingHUD()
	{
		if (System_HUD.singleton != null && System_HUD.singleton.uiHud != null)
		{
			System_HUD.singleton.uiHud.UpdateBuildableWindow();
		}
		if (Singleton != null)
			Singleton.updatePlacingObjectColor();
	}


	public int getAvailableBuildables()
	{
		return pfbConstructables.Count;
	}

	public int getCurrentBuildableIndex()
	{
		return curBi;
	}

	public void updatePlacingObjectColor()
	{
		if (tempObject == null)
			return;

		Constructable con = tempObject.GetComponent<Constructable>();
		bool canBuy;
		// With no player character the ghost is always red.
		canBuy = (PlayerCharacter.Singleton == null)
					? false
					: PlayerCharacter.Singleton.canBuy(con);

		Color c ;
		if (canBuy
		    && bCurrentPlaceOK)
			c = Color.green;
		else
			c = Color.red;

		setMaterialColors(tempObject, c);
	}

	void updateBuilding()
	{
		Constructable con = tempObject.GetComponent<Constructable>();
		// lets set the size and position
		con				= tempObject.GetComponent<Constructable>();
		Ray ray			= Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2));
		RaycastHit hit;

		// pick mask first
		int ourMask = 0;
		// Hits only layer 22 and the Default layer, within 100 units.
		ourMask |= 1 << 22;
		ourMask |= 1 << LayerMask.NameToLayer("Default");
		
		if (Physics.Raycast(ray, out hit, 100f, ourMask))
		{
			
		}
		
		// On a miss, hit stays default, so its collider is null and the ghost keeps its last
		// position and state.
		if (hit.collider == null)
			return;
		
		tempObject.transform.position = hit.point;

		// we have colllision with something
		// remysl0 because we are changing materials shorly
		bool isSomethingChanged = false;
		
		if (!tempObject.active)
		{
			isSomethingChanged = true;
			tempObject.active = true;
		}

		// A dot product above 0.9 means the surface normal is within about 25.8 degrees of
		// straight up, so floors pass and walls or steep slopes fail.
		bool newbCurrentPlaceOK = Vector3.Dot(hit.normal, Vector3.up) > 0.9f;
		if (newbCurrentPlaceOK != bCurrentPlaceOK)
		{
			isSomethingChanged = true;
			bCurrentPlaceOK = newbCurrentPlaceOK;
		}

		// we probably changed material based on collider result, so everything needs to be updated
		if (isSomethingChanged)
		{
			updatePlacingObjectColor();
		} // isSomethingChanged
	} // updateBuilding

    public ItemType getActiveBuildableType()
    {
        Constructable com = getActiveBuildable();
        if (com == null)
            return ItemType.None;
        return com.type;
    }


	public Constructable getActiveBuildable()
	{
        if (tempObject == null)
            return null;
		return tempObject.GetComponent<Constructable>();
	}


	public void placeCurrentBuildable()
	{
        if (tempObject == null)
            return;
        if (!bCurrentPlaceOK)
            return;

        Constructable com = tempObject.GetComponent<Constructable>();


        // build cooldown not finished
        if (cooldownLeft > 0)
        {
        }
        else if (!tempObject.active)
        {
            // The ghost is inactive from setup, or after a placement, until the next ray hit, so
            // this is reported when nothing has been hit since.
            System_UINotification.SafeShow("You can't constructed " + com.type.ToString() + " here, please look around for better position. ");
        }
        else
        {
            var characterCanBuy = PlayerCharacter.Singleton.canBuy(com);
            if (characterCanBuy)
            {
                var buildableType = com.type;
                // spawnConstructible always returns false, so every affordable placement leaves a
                // copy, starts the cooldown, takes the funds and hides the ghost until the next
                // ray hit.
                var isPlacementSuccessful = spawnConstructible(tempObject, tempObjectPfb);
                if (!isPlacementSuccessful)
                {
                    cooldownLeft = build_cooldown;

                    if (System_Inventory.singleton != null)
                        System_Inventory.singleton.takeFunds(com);

                    updatePlacingObjectColor();

                    // disable the object for now, bacause we need to
                    // have prefabs alwyas valid for future use
                    tempObject.active = false;
                }
            }else{
                Debug.Log("Cannot afford that!");
            }
        }

        refreshBuildingHUD();
    } // placeCurrentBuildable

    bool spawnConstructible(GameObject tmp, GameObject pfb)
    {
        // Copies the ghost's position, rotation and scale onto a fresh, active prefab instance.
        GameObject go = Instantiate(pfb); // fake instance, so we can set position etc.
        go.active = true;
        go.transform.position = tmp.transform.position;
        go.transform.rotation = tmp.transform.rotation;
        go.transform.localScale = tmp.transform.localScale;

        // always return false cause we need to comunicate with server now 
        return false;
    }

    internal void onPlayerAttackDownAfterInterval()
    {
        placeCurrentBuildable();
    }

    public void Update()
    {
        if (cooldownLeft > 0)
        {
            // Counts down by frame time; placeCurrentBuildable ignores requests until this reaches
            // zero or below.
            cooldownLeft -= Time.deltaTime;
        }

        if (PlayerCharacter.Singleton != null && PlayerCharacter.Singleton.isConstructingModeActive())
        {
            if (tempObject == null)
                setupBuildable(0);

            updateBuilding();
        }
        else
        {
            if (tempObject != null)
            {
                Destroy(tempObject);
                refreshBuildingHUD();
            }
        }
    }
}

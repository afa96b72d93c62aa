/*
 * Dresses a character from per-type lists of cloth variations and keeps the bare-body meshes,
 * level of detail and skin tint in step with what is worn. Awake splits the submeshes into shirt,
 * shoe, legs and pants lists, and Start puts on random items. Every change of shirt, legs or shoes
 * goes through setWearable, which hides the old item, shows the new one and calls updateBodyMesh.
 * That method picks the body meshes that match the worn sleeve modes and reapplies the current
 * detail level. Update checks the camera distance about once a second and rebuilds the body when
 * the detail level switches.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterClothes : MonoBehaviour
{
    public int bodyStyle;
    /// <summary>
    /// Indices into shirts, shoes and legs; -1 means nothing of that kind is worn, and the matching
    /// colour setter then does nothing.
    /// </summary>
    public int curShirt = -1;
    public int curShoe = -1;
    public int curLegs = -1;
    public bool bTabs;
	/// <summary>
	/// Per-character copy of the TabsBody material, created on first use by setTabsBodyColor unless
	/// one is assigned.
	/// </summary>
	public Material tabsBodyMaterial;	
	
	
	private Transform defPants;
    public Texture   eyesTex;
    public  CharacterBodyMesh [] legsmeshes;
    public  CharacterBodyMesh [] torsomeshes;
    public CharacterHeadMesh [] headmeshes;

    public CharacterSubmesh [] submeshes;
    [HideInInspector]
    public List<CharacterClothVariation> shirts;
    [HideInInspector]
    public List<CharacterClothVariation> shoes;
    [HideInInspector]
    public List<CharacterClothVariation> legs;
    [HideInInspector]
    public List<CharacterClothVariation> pants;
	
    /// <summary>
    /// Detail level passed to every show and setVisible call; doLODUpdate switches it between High
    /// and Low.
    /// </summary>
    CharDetailLevel curLodMode = CharDetailLevel.High;
    /// <summary>
    /// Seconds left until the next distance check; because it starts at zero, which is not below
    /// zero, the first check runs on the second frame.
    /// </summary>
    float timeUntilNextLODUpdate = 0f;
	
	/// <summary>
	/// Finds one TabsBody material among the direct children's skinned renderers and works on a
	/// copy of it, so the shared asset keeps its own colour. It tints the copy, then puts it into
	/// every TabsBody slot of those renderers so that they all share the one tint.
	/// </summary>
	public void setTabsBodyColor(Color c)
	{
		if(tabsBodyMaterial == null)
		{
			// The loop condition stops at the first child that yields a match; the inner break
			// only leaves the material loop.
			for(int a = 0; a < transform.childCount && tabsBodyMaterial == null; a++)
			{
				SkinnedMeshRenderer sk = transform.GetChild(a).GetComponent<SkinnedMeshRenderer>();
				if(sk != null)
				{
					var bm = sk.sharedMaterials;
					foreach(var m in bm)
					{
						if(m.name.Contains("TabsBody"))
						{
							// The clone's name still contains TabsBody, so later calls also match
							// the slots it already fills.
							tabsBodyMaterial = Instantiate(m);
							break;
						}
						
					}
				}
			}
		}
		
		
		// Without such a material there is nothing to tint.
		if(tabsBodyMaterial == null)
			return;
		tabsBodyMaterial.color = c;
	
			for(int a = 0; a < transform.childCount; a++)
			{
				SkinnedMeshRenderer sk = transform.GetChild(a).GetComponent<SkinnedMeshRenderer>();
				if(sk != null)
				{
					var bm = sk.sharedMaterials;
					
					for(int z = 0; z < bm.Length; z++)
					{var m = bm[z];
						if(m.name.Contains("TabsBody"))
						{
							bm[z] = tabsBodyMaterial;
							
						}
					}
					
					// sharedMaterials hands back an array, so the replaced slots take effect only
					// when the array is assigned back.
					sk.sharedMaterials = bm;
				}
			}
		
		
		
	}
	
    public void example()
    {
        CharacterClothes c = this;

        for (int a = 0; a < c.shoes.Count; a++)
        {
            CharacterClothVariation cv = c.shoes[a];
            Core.DebugLog(cv.name);
            Core.DebugLog(cv.price);
            Core.DebugLog(cv.description);
        }

        for (int a = 0; a < c.legs.Count; a++)
        {
            CharacterClothVariation cv = c.legs[a];
            Core.DebugLog(cv.name);
            Core.DebugLog(cv.price);
        }

        c.setShoes(4);
        c.setShoes(2);
        c.setShoes(-1);
    }
    public void setActiveCloth(ClothType type, CharacterClothVariation cv)
    {
        if (cv.owner.clothType != type)
            Core.DebugLog("Bad type passed");

    }

    /// <summary>
    /// Concatenates the variations of every submesh of the given type, in submesh order. Each
    /// variation gets its owner and a varID equal to its position in the returned list, so varID
    /// matches the index used by setShirt, setLegs and setShoes. Example: two Shirt submeshes with
    /// 3 and 2 variations give varIDs 0 to 4.
    /// </summary>
    public List<CharacterClothVariation> getVariationsForClothType(ClothType ct)
    {
        List<CharacterClothVariation> res = new List<CharacterClothVariation>();

        for (int a = 0; a < submeshes.Length; a++)
        {
            CharacterSubmesh subm = submeshes[a];
            if (subm.clothType != ct)
                continue;
            for (int b = 0; b < subm.variations.Length; b++)
            {
                subm.variations[b].owner = subm;
                var cv = subm.variations[b];
                cv.varID = res.Count;
                res.Add(cv);
            }
        }

        return res;
    }
    CharacterClothVariation getActiveLegs()
    {
        if (curLegs == -1)
            return null;

        return legs[curLegs];
    }

    CharacterClothVariation getActiveTorso()
    {
        if (curShirt == -1)
            return null;
        return shirts[curShirt];

    }

    /// <summary>
    /// Clothes are chosen before colours because each colour setter only tints the item worn at
    /// that moment.
    /// </summary>
    internal void SetRandomClothes()
    {
        setShoes(getRandomShoesIndex());
        setShirt(getRandomShirtIndex());
        setLegs(getRandomLegsIndex());
        setShirtColor(System_Main.ClothColorIdToColor(getRandomColorId()));
        setLegsColor(System_Main.ClothColorIdToColor(getRandomColorId()));
        setShoesColor(System_Main.ClothColorIdToColor(getRandomColorId()));


    }

    /// <summary>
    /// Integer RandomRange excludes the upper bound, so ids run from 0 to 15.
    /// </summary>
    int getRandomColorId() { return Random.RandomRange(0, 16); }

    public void setShoes(int idx)
    {
        setWearable(shoes, ref curShoe, (idx));
    }

    public void setShirt(int idx)
    {
        setWearable(shirts, ref curShirt, (idx));
    }
    public void setLegs(int idx)
    {
        setWearable(legs, ref curLegs, (idx));
    }

    /// <summary>
    /// Tints only the worn legs item; when curLegs is -1 the colour is dropped.
    /// </summary>
    public void setLegsColor(Color col)
    {
        if (curLegs != -1)
            legs[curLegs].SetColor(col);
    }
    /// <summary>
    /// Starts at a random offset and wraps once round the list, taking the first shirt that
    /// supports colours. With 4 shirts and startAt = 6 it checks 2, 3, 0, 1. If none qualify, or the
    /// list is empty, nothing changes.
    /// </summary>
    public void setShirtSupportingColors()
    {
        int startAt = Random.RandomRange(0, 1000);
        for (int a = 0; a < shirts.Count; a++)
        {
            var idx = (a + startAt) % shirts.Count;
            if (shirts[idx].supportColors)
            {

                setShirt(idx);
                break;
            }
        }
    }
    /// <summary>
    /// Same wrap-around search as setShirtSupportingColors, run over the legs list.
    /// </summary>
    public void setLegsSupportingColors()
    {
       
        int startAt = Random.RandomRange(0, 1000);
        for (int a = 0; a < legs.Count; a++)
        {
           
            var idx = (a + startAt) % legs.Count;
            if (legs[idx].supportColors)
            {

                setLegs(idx);
                break;
            }

        }
    }
    public void setShirtColor(Color col)
    {
        if (curShirt != -1)
            shirts[curShirt].SetColor(col);

    }

    public void setShoesColor(Color col)
    {
        if (curShoe != -1)
            shoes[curShoe].SetColor(col);
    }
    /// <summary>
    /// Calls setVisible(true) again on each variation flagged visible so that it switches to
    /// curLodMode; hidden ones are left alone.
    /// </summary>
    void updateLods(List<CharacterClothVariation> list)
    {

        for (int a = 0; a < list.Count; a++)
        {
            var cv = list[a];
            if (cv.bVisible)
            {
                cv.setVisible(true, curLodMode);
            }

        }
    }

    /// <summary>
    /// Hides the current item, stores the new index, shows the new item and then rebuilds the body.
    /// An index of Count or more becomes -1, so an empty list always ends with nothing worn:
    /// RandomRange(0, 0) in Start returns 0, which already equals Count.
    /// </summary>
    void setWearable(List<CharacterClothVariation> list, ref int idx, int newIndex)
    {
        if (idx != -1)
        {

            list[idx].setVisible(false, curLodMode);
        }

        idx = newIndex;
        if (idx >= list.Count)
        {
            idx = -1;
        }

        if (idx != -1)
        {
            list[idx].setVisible(true, curLodMode);

        }
        updateBodyMesh();

    }

    /// <summary>
    /// Steps to the next item and wraps through -1: with 3 items the sequence is -1, 0, 1, 2, -1.
    /// </summary>
    void nextWearable(List<CharacterClothVariation> list, ref int idx)
    {
        int newIndex = idx + 1;
        if (newIndex >= list.Count)
            newIndex = -1;

        setWearable(list, ref idx, newIndex);
    }


    /// <summary>
    /// None when nothing is worn; otherwise the sleeve mode of the submesh that owns the variation,
    /// as linked in getVariationsForClothType.
    /// </summary>
    public static SleeveMode getSleeveMode(CharacterClothVariation v)
    {
        if (v == null)
            return SleeveMode.None;
        return v.owner.sleeve;
    }

    /// <summary>
    /// Rebuilds the bare body for what is worn: the legs and torso arrays each contribute at most
    /// the first mesh whose sleeves match the worn item's sleeve mode. All body meshes are hidden
    /// first so that only the chosen ones stay shown, and then the worn variations are reapplied at
    /// the current detail level.
    /// </summary>
    void updateBodyMesh()
    {

        SleeveMode legsSleeves = getSleeveMode(getActiveLegs()),
            torsoSleeves = getSleeveMode(getActiveTorso());

        CharacterBodyMesh legsBody = findBodyMesh(legsmeshes, legsSleeves);
        CharacterBodyMesh torsoBody = findBodyMesh(torsomeshes, torsoSleeves);

        for (int a = 0; a < legsmeshes.Length; a++)
        {
            legsmeshes[a].hide();
        }

        for (int a = 0; a < torsomeshes.Length; a++)
        {
            torsomeshes[a].hide();
        }

        // Only the first head mesh is shown here.
        if (headmeshes.Length > 0)
            headmeshes[0].show(curLodMode);

        if (legsBody != null)
        {
            if (legsSleeves == SleeveMode.Long && curShoe != -1)
                ;// don't put visible for wearing shoes
            else
                legsBody.show(curLodMode);
        }
        if (torsoBody != null)
        {
            torsoBody.show(curLodMode);

        }
        // The underwear child is active exactly when no legs item is worn.
        if (defPants != null)
        {
            if (curLegs == -1)
                defPants.gameObject.active = true;
            else
                defPants.gameObject.active = false;

        }

        updateLods(legs);
        updateLods(shoes);
        updateLods(shirts);
    }

    /// <summary>
    /// Returns the first mesh whose sleeves equal the given mode, or null if none match; the torso
    /// lookup uses it too, despite the parameter name.
    /// </summary>
    CharacterBodyMesh findBodyMesh(CharacterBodyMesh[] bodymeshes, SleeveMode legsSleeves)
    {
        for (int a = 0; a < bodymeshes.Length; a++)
        {
            var bm = bodymeshes[a];
            if (bm.sleeves == legsSleeves)
                return bm;
        }

        return null;
    }

    void nextShirt()
    {
        nextWearable(shirts, ref curShirt);


    }

    void nextLegs()
    {
        nextWearable(legs, ref curLegs);
    }
    void nextShoes()
    {
        nextWearable(shoes, ref curShoe);
    }

    /// <summary>
    /// Builds the variation lists before anything reads the cur indices, then applies the starting
    /// skin and eye settings.
    /// </summary>
    void Awake()
    {
        shirts = getVariationsForClothType(ClothType.Shirt);
        shoes = getVariationsForClothType(ClothType.Shoes);
        legs = getVariationsForClothType(ClothType.Legs);
        pants = getVariationsForClothType(ClothType.Pants);

        // Transform.Find with a plain name searches direct children only; if the child is absent,
        // updateBodyMesh leaves underwear alone.
        defPants = transform.Find("underwear_tighty");
        if(defPants != null)
        defPants.gameObject.active = true;

        // Runs with nothing worn yet, so the body meshes for SleeveMode.None show until Start
        // picks clothes.
        updateBodyMesh();


        // The net result of this sequence is skin texture 0, a white skin tint and white eyes; the
        // later calls overwrite the earlier texture and eye values.
        SetSkinTexture(0);
        SetEyesColor(Color.white);
        SetSkinColor(Color.white);
        SetSkinTexture(1);
        SetEyesColor(Color.red);
        SetSkinTexture(0);
        SetEyesColor(Color.white);
    }

    /// <summary>
    /// Each random index lies between 0 and Count-1; for an empty list it becomes -1 inside
    /// setWearable.
    /// </summary>
    void Start()
    {
        setShirt(Random.RandomRange(0, shirts.Count));
        setLegs(Random.RandomRange(0, legs.Count));
        setShoes(Random.RandomRange(0, shoes.Count));
    }
    /// <summary>
    /// Both eyes get the same block values, eyesTex as _SkinTex and the given tint as _SkinColor;
    /// an eye is skipped if its child or MeshRenderer is missing.
    /// </summary>
    public void SetEyesColor(Color color)
    {
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        Transform rightEye = transform.FindDeepChild("Eye_R");

        if (rightEye != null)
        {
            MeshRenderer eye_renderer = rightEye.GetComponent<MeshRenderer>();

            if (eye_renderer != null)
            {
                eye_renderer.GetPropertyBlock(block);
                block.SetTexture("_SkinTex", eyesTex);
                block.SetColor("_SkinColor", color);
                eye_renderer.SetPropertyBlock(block);
            }
        }

        Transform leftEye = transform.FindDeepChild("Eye_L");

        if (leftEye != null)
        {
            MeshRenderer eye_renderer = leftEye.GetComponent<MeshRenderer>();

            if (eye_renderer != null)
            {
                eye_renderer.GetPropertyBlock(block);
                block.SetTexture("_SkinTex", eyesTex);
                block.SetColor("_SkinColor", color);
                eye_renderer.SetPropertyBlock(block);
            }
        }

    }
    /// <summary>
    /// Tints the TabsBody material and writes _SkinColor into the property blocks of the high and
    /// low poly renderers of every head, torso and legs mesh, whether shown or not.
    /// </summary>
    public void SetSkinColor(Color color)
    {

        CharacterClothes clothes = GetComponent<CharacterClothes>();

        if (clothes == null)
            return;
        
        setTabsBodyColor(color);

        // One block is reused; GetPropertyBlock overwrites it with each renderer's current values,
        // so only _SkinColor changes and other per-renderer values such as the skin texture
        // survive.
        MaterialPropertyBlock block = new MaterialPropertyBlock();

        for (int i = 0; i < clothes.headmeshes.Length; i++)
        {
            CharacterHeadMesh hv = (clothes.headmeshes[i]);

            SkinnedMeshRenderer skin_renderer_high = hv.highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = hv.lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_low.SetPropertyBlock(block);
        }

        for (int i = 0; i < clothes.torsomeshes.Length; i++)
        {
            SkinnedMeshRenderer skin_renderer_high = clothes.torsomeshes[i].highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = clothes.torsomeshes[i].lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_low.SetPropertyBlock(block);
        }

        for (int i = 0; i < clothes.legsmeshes.Length; i++)
        {
            SkinnedMeshRenderer skin_renderer_high = clothes.legsmeshes[i].highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = clothes.legsmeshes[i].lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetColor("_SkinColor", color);
            skin_renderer_low.SetPropertyBlock(block);
        }
    }



    /// <summary>
    /// Picks a texture from CharactersManager's skinTextures and writes it as _SkinTex on the same
    /// renderers that SetSkinColor tints. Returns without change when there is no manager or skinId
    /// lies outside 0 to Length-1.
    /// </summary>
    public void SetSkinTexture(int skinId)
    {
        int desired_id = skinId;

        if (CharactersManager.instance == null)
            return;

        if (desired_id >= CharactersManager.instance.skinTextures.Length)
            return;

        if (desired_id < 0)
            return;

        Texture skin_map = CharactersManager.instance.skinTextures[desired_id];

        CharacterClothes clothes = GetComponent<CharacterClothes>();

        if (clothes == null)
            return;

        MaterialPropertyBlock block = new MaterialPropertyBlock();
        for (int i = 0; i < clothes.headmeshes.Length; i++)
        {
            CharacterHeadMesh hv = (clothes.headmeshes[i]);

            SkinnedMeshRenderer skin_renderer_high = hv.highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = hv.lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_low.SetPropertyBlock(block);
        }

        for (int i = 0; i < clothes.torsomeshes.Length; i++)
        {
            SkinnedMeshRenderer skin_renderer_high = clothes.torsomeshes[i].highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = clothes.torsomeshes[i].lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_low.SetPropertyBlock(block);
        }

        for (int i = 0; i < clothes.legsmeshes.Length; i++)
        {
            SkinnedMeshRenderer skin_renderer_high = clothes.legsmeshes[i].highPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_high.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_high.SetPropertyBlock(block);
            SkinnedMeshRenderer skin_renderer_low = clothes.legsmeshes[i].lowPoly.GetComponent<SkinnedMeshRenderer>();
            skin_renderer_low.GetPropertyBlock(block);
            block.SetTexture("_SkinTex", skin_map);
            skin_renderer_low.SetPropertyBlock(block);
        }
    }

    /// <summary>
    /// Uses the straight-line distance to the main camera: under 10 units gives High detail, and 10
    /// or more gives Low. The body is rebuilt only when the level actually changes.
    /// </summary>
    void doLODUpdate()
    {
        Camera mainCamera = Camera.main;
        Vector3 diff = mainCamera.transform.position - transform.position;
        float diffLength = diff.magnitude;
        float lodLimit = 10f;

        CharDetailLevel newLod;

        if (diffLength < lodLimit)
            newLod = CharDetailLevel.High;
        else
            newLod = CharDetailLevel.Low;

        if (curLodMode != newLod)
        {
            curLodMode = newLod;
            updateBodyMesh();
        }
    }


    /// <summary>
    /// Runs doLODUpdate about every 1 to 1.456 seconds; the random part spreads the checks of many
    /// characters over different frames.
    /// </summary>
    void Update()
    {
        if (timeUntilNextLODUpdate < 0)
        {
            timeUntilNextLODUpdate = (1f) + Random.RandomRange(0f, 0.456f);
            doLODUpdate();
        }
        else
        {
            timeUntilNextLODUpdate -= Time.deltaTime;
        }
    }

    internal int getRandomShoesIndex()
    {
        return (Random.RandomRange(0, shoes.Count));
    }

    internal int getRandomLegsIndex()
    {
        return Random.RandomRange(0, legs.Count);
    }

    internal int getRandomShirtIndex()
    {
        return Random.RandomRange(0, shirts.Count);
    }

    /// <summary>
    /// Restores the stored choices: legs, shirt and shoes come first, then the skin colour and the
    /// three cloth colours, which only reach items worn at that point. A stored index of Count or
    /// more means nothing worn.
    /// </summary>
    internal void setFromPrefs()
    {
        setLegs(
            System_SimplyData.GetInt("cloth_legs"));
        setShirt(
                System_SimplyData.GetInt("cloth_shirt"));
        setShoes(
            System_SimplyData.GetInt("cloth_shoes"));
        SetSkinColor(System_Main.SkinColorIdToColor(
            System_SimplyData.GetInt("skin_color_id")));

        setLegsColor(System_Main.ClothColorIdToColor(
            System_SimplyData.GetInt("cloth_legs_colorId")));

        setShirtColor(System_Main.ClothColorIdToColor(
            System_SimplyData.GetInt("cloth_shirt_colorId")));

        setShoesColor(System_Main.ClothColorIdToColor(
            System_SimplyData.GetInt("cloth_shoes_colorId")));
    }
}

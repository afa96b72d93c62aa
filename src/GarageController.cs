/*
 * Builds a display-only character in the garage scene. Start spawns it once at
 * presentationChrSpawn. It then strips its physics, Character and CharacterController components,
 * poses and scales it, swaps in hdMesh, and applies the saved skin, clothes, colours and addons
 * read from System_SimplyData. The look is applied immediately and again over the next frames by a
 * coroutine, both finding the object by the name PresentationCharacter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class GarageController : MonoBehaviour
{
    #region Public Variables

    public Mesh hdMesh;
    #endregion

    #region Private Variables
    Character presentationChr;

    public Transform presentationChrSpawn;

    #endregion

    private void spawnPresentationChar()
    {
        if (CharactersManager.instance == null)
            return;

        if (presentationChrSpawn == null)
        {
            return;
        }

        CharacterType characterType = CharacterType.Knubles;

        presentationChr = CharactersManager.instance.spawnCharacter(characterType, presentationChrSpawn.position, false, false).GetComponent<Character>();

        // Captured before reparenting, so the final scale is this value times 2.9 or 1.5,
        // depending on project type.
        var originalScale = presentationChr.transform.localScale;

        // disable player items

        Character c = presentationChr.gameObject.GetComponent<Character>();
        c.removeRigidBodiesAndColliders();

        if(c != null)
        {
            // The team skin is applied before the Character component is destroyed, except for one
            // project type.
            if (CurrentProjectType.type != ProjectType.BlockyBattleRoyale)
            {
                c.team = AITeam.Reds;
                c.setupSkinForTeamIfRequired();
            }
            // Object.Destroy is deferred to the end of the frame, so the presentationChr calls
            // below still reach the Character component in this frame.
            UnityEngine.Object.Destroy(c);
        }


        UnityEngine.Object.Destroy(presentationChr.gameObject.GetComponent<CharacterController>());

        presentationChr.enableAnimationOverride();
        if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
        {
            presentationChr.setAnimation(CharacterState.SittingIdle);
        }
        else
        {
            presentationChr.setAnimation(CharacterState.UnarmedIdle);
        }
        presentationChr.setTorsoAnimation(CharacterTorsoState.Unarmed);

        presentationChr.setBAllowHeadLook(false);

        // SetParent keeps the world position here. The localScale, rotation and localPosition set
        // afterwards fix the pose relative to the anchor.
        presentationChr.transform.SetParent(presentationChrSpawn);

        if (CurrentProjectType.type == ProjectType.TABSBattleRoyale)
        {
            presentationChr.transform.localScale = originalScale * 2.9f;
        }
        else
        {
            presentationChr.transform.localScale = originalScale * 1.5f;
        }

        presentationChr.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
        {
            presentationChr.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            presentationChr.transform.localPosition = new Vector3(0, -1.5f, 0);
        }

        // Both named body children are searched at any depth and get hdMesh. A missing child or
        // renderer is skipped.
        Transform t = presentationChr.transform.FindDeepChild("ugandanv2body");

        if (t != null)
        {
            var r = t.GetComponent<SkinnedMeshRenderer>();
            if (r != null)
            {
                r.sharedMesh = hdMesh;
            }
        }

        t = presentationChr.transform.FindDeepChild("ugandanv2body_lowPoly");
        if (t != null)
        {
            var r = t.GetComponent<SkinnedMeshRenderer>();
            if (r != null)
            {
                r.sharedMesh = hdMesh;
            }
        }


        presentationChr.SetSkin(System_SimplyData.GetInt("skin_id"));

        // internalSetPresentationCharacterLookFromPrefs finds the object by this exact name, so
        // the name must be set before the look is applied.
        presentationChr.name = "PresentationCharacter";

        // wasFirstTimeSetup is static, so the clothing reset runs at most once per app run while
        // is1Play holds, not on every garage visit.
        if (System_Settings.is1Play && !wasFirstTimeSetup)
        {
            // We want Garage to show no clothes when first loaded since we want user to pick one
            System_SimplyData.SetInt("cloth_shirt", -1);
            System_SimplyData.SetInt("cloth_shoes", -1);
            System_SimplyData.SetInt("cloth_legs", -1);

            wasFirstTimeSetup = true;
        }

        CharacterAddons addons = presentationChr.GetComponent<CharacterAddons>();
        if (addons != null)
        {
            addons.setupPlayerAddons();
        }


        // Started by string name. The coroutine applies the look on ten consecutive frames, the
        // first pass running before StartCoroutine returns.
        StartCoroutine("garageSetPresentationCharacterLookFromPrefs");

        internalSetPresentationCharacterLookFromPrefs();
    }


    void internalSetPresentationCharacterLookFromPrefs()
    {
        GameObject go = GameObject.Find("PresentationCharacter");

        // Returns quietly when no object carries the name, for example before the character is
        // spawned.
        if (go == null)
            return;

        // Update clothes on PresentationCharacter
        BlockyCharacter bc = go.GetComponent<BlockyCharacter>();

        if (bc != null)
        {
            bc.setModelAndSkinColorFromPrefs();
        }

        CharacterClothes cc = go.GetComponent<CharacterClothes>();

        if (cc != null)
        {
            // Clothing ids of -1, as written on first setup, are passed unchanged to these
            // setters.
            cc.setLegs(System_SimplyData.GetInt("cloth_legs"));
            cc.setShirt(System_SimplyData.GetInt("cloth_shirt"));
            cc.setShoes(System_SimplyData.GetInt("cloth_shoes"));
            cc.SetSkinColor(System_Main.SkinColorIdToColor(System_SimplyData.GetInt("skin_color_id")));
            cc.setLegsColor(System_Main.ClothColorIdToColor(System_SimplyData.GetInt("cloth_legs_colorId")));
            cc.setShirtColor(System_Main.ClothColorIdToColor(System_SimplyData.GetInt("cloth_shirt_colorId")));
            cc.setShoesColor(System_Main.ClothColorIdToColor(System_SimplyData.GetInt("cloth_shoes_colorId")));
        }
    }

    IEnumerator garageSetPresentationCharacterLookFromPrefs()
    {
        int i = 0;

        while (i < 10)
        {
            internalSetPresentationCharacterLookFromPrefs();

            yield return null;

            i++;
        }
    }

    static bool wasFirstTimeSetup = false;

    // Use this for initialization
    void Start()
    {
        // Spawns only when this component has no presentation character yet.
        if (presentationChr == null)
        {
            spawnPresentationChar();
        }
    }
}

/*
 * Builds characters from prefabs through a scene-wide instance set in Awake, so spawnCharacter can
 * only be called after this component has woken. It picks a prefab by type and instantiates it at
 * a position. It then attaches input, audio, animation and character components, plus movement,
 * navigation and camera support for a local player, and optionally a parachute. Collider sizes are
 * divided by the prefab's x scale so their world-space size stays the same however the prefab is
 * scaled.
 */
using UnityEngine;
using UnityEngine.AI;

public class CharactersManager : MonoBehaviour
{
    public static float CHARACTER_RADIUS = 0.25f;
    public static float CHARACTER_HEIGHT = 1.65f;
	public Material baseClothMat;
	public GameObject[] characters;
	public GameObject pfb_chute;

	// Animation:
	public RuntimeAnimatorController animCtrl;

	void Awake ()
	{
		instance = this;
	}
	
	public static CharactersManager instance;

	public Texture[] skinTextures;

	public GameObject instantiateChute()
	{
		if (pfb_chute == null)
		{
			return null;
		}

		return Instantiate(pfb_chute);
	}

	public GameObject spawnCharacter(CharacterType chType, Vector3 p, bool bLocalPlayer = true, bool bAddChute = false)
	{
		int characterIndex;

		// Knubles maps to prefab slot 0 and every other type to slot 1. An index past the array
		// end falls back to 0, so a one-element array serves all types.
		if (chType == CharacterType.Knubles)
		{
			characterIndex = 0;
		}
		else
		{
			characterIndex = 1;
		}

		if (characterIndex >= characters.Length)
		{
			characterIndex = 0;
		}

		GameObject characterPfb = characters[characterIndex];

		// Figure out correct scale:
		Vector3 characterScale = characterPfb.transform.localScale;

		float scale = characterScale.x;

		// Example: a prefab with x scale 2 gives scaleHelper 0.5, so the 1.65 height becomes 0.825
		// local units, which scale back to 1.65 in the world. The y and z scales are not read.
		float scaleHelper = 1f / scale;

		GameObject go = Instantiate(characterPfb);
		go.layer = LayerMask.NameToLayer("Character");
		go.transform.position = p;
		go.active = true;

		// A prefab containing this child is recorded as Default, whatever type was requested.
		if (go.transform.FindDeepChild("bb_male_body") != null)
		{
			chType = CharacterType.Default;
		}

		if (bLocalPlayer)
		{
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.height = CharactersManager.CHARACTER_HEIGHT * scaleHelper;
			cc.radius = CharactersManager.CHARACTER_RADIUS * scaleHelper;
			cc.slopeLimit = 55f;
			// The capsule centre sits half the height plus 0.05 above the pivot, which lifts the
			// capsule slightly off the ground.
			cc.center = new Vector3(0f, (CharactersManager.CHARACTER_HEIGHT / 2f) + 0.05f, 0f) * scaleHelper;

			NavMeshObstacle nmo;
			nmo = go.AddComponent<NavMeshObstacle>();
			nmo.shape = NavMeshObstacleShape.Capsule;
			// The obstacle is 1.5 times the size of the controller capsule, so navmesh agents keep
			// a margin around the local player.
			nmo.radius = CharactersManager.CHARACTER_RADIUS * scaleHelper * 1.5f;
			nmo.height = CharactersManager.CHARACTER_HEIGHT * scaleHelper * 1.5f;
		}

		CharacterInput chInput = go.AddComponent<CharacterInput>();
		Character ch = go.AddComponent<Character>();
		ch.characterType = chType;
		ch.chrAudio = go.AddComponent<CharacterAudio>();

		if (bLocalPlayer)
		{
			PlayerCharacter pc = go.AddComponent<PlayerCharacter>();

			// Create an fake camera if we don't have a camera in our scene.
			if (Camera.main == null)
			{
				GameObject mainCam = new GameObject("MyCharacterManagerCam");
				mainCam.tag = "MainCamera";
				Camera cam = mainCam.AddComponent<Camera>();
				AutoCameraUpdater camUpdater = mainCam.AddComponent<AutoCameraUpdater>();

				AudioListener a = mainCam.AddComponent<AudioListener>();
				cam.near = 0.1f;
			}

			ch.bLocalPlayer = true;
		}

		if (bLocalPlayer && Scene_Play.requestedMapName == "Arena4")
		{
			CharacterPlatformsSupport cps = go.AddComponent<CharacterPlatformsSupport>();
		}

		ch.characterIndex = characterIndex;

		// The Animator is fetched from the prefab, not added.
		Animator anim = go.GetComponent<Animator>();

		CharacterAnimator chAnim = go.AddComponent<CharacterAnimator>();
		anim.runtimeAnimatorController = animCtrl;
		anim.applyRootMotion = false;

		// The parachute is enabled last, after Character and every other component are attached.
		if (bAddChute)
		{
			ch.enableParachute();
		}

		return go;
	}
}

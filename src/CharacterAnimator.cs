/*
 * Drives a character's Animator from game state and adds procedural bone tweaks on top of the
 * animated pose. Each frame Update picks a leg state (layer 0) and a torso state (layer 1) from
 * Character and CharacterInput. It writes them as Animator bools only when they change, then tells
 * Character when certain torso clips have played through. LateUpdate runs after the pose is
 * written and rotates the spine, spine1, neck and hips for aiming, head look, parachuting and
 * swimming, using the rig type Start detected from bone names. Finally it stores the posed muzzle
 * transform. setHelmet hangs helmets on a socket under the head bone, and enableAnimationOverride
 * lets setAnimation/setTorsoAnimation supply the states instead.
 */
using UnityEngine;

//==========
public class CharacterAnimator : MonoBehaviour
{

	Transform bone_spine;
	Transform bone_spine1;
	Transform bone_hips;

	public Transform bone_head;
	Transform bone_neck;

	Animator an;
	
	Character ch;
	CharacterInput ci;
	NetPlayer np;

	float curHeadYaw = 0;

	CharacterType charType;

	/// <summary>
	/// Assigning either true or false selects that rig type; Start only ever assigns true, and a
	/// later assignment replaces an earlier one.
	/// </summary>
	bool bBlocky { get { return charType == CharacterType.Blocky; } 
					set { charType = CharacterType.Blocky; }  }
	bool bKnubles { get { return charType == CharacterType.Knubles; } 
					set { charType = CharacterType.Knubles; }  }
	bool bQueen { get { return charType == CharacterType.Queen; }
					set { charType = CharacterType.Queen; } }

	//using these vars so i could "tune them" in editor for development purposes.
	public float pitchOff = 0;
	public float yaw2 = 0;
	public bool useTuning = false;
	public float knukleHeadRotX = 0;
	public float knukleHeadRotY =0;
	public float knukleHeadRotZ =5;

	/// <summary>
	/// Animator speed while raising or lowering a weapon; Update then multiplies it by the game
	/// speed.
	/// </summary>
	public static float weaponChangeAnimSpeed = 2.0f;

	/// <summary>
	/// Threshold on sideMove for the strafe leg clips: for example 0.6 picks strafe right, while
	/// 0.4 falls through to the forward run or crouch clip.
	/// </summary>
	public static float minSideMoveToUseStrafeAnim = 0.5f;

	CharacterState state;
	CharacterTorsoState torsoState;

	GameObject tag_helmet;						//socket, helmet will be its child-object
	public GameObject curHelmet;
	public float helmetHp = 0;

	public bool bAutoAnimate = true;

	/// <summary>
	/// Current hips yaw while swimming, in degrees; LateUpdate eases it toward a target instead of
	/// snapping.
	/// </summary>
	float swimAngleCurrent = -45;
	

	//======
	void Start () 
	{
		// These lookups have no null checks; most later code assumes Animator, Character and
		// CharacterInput exist on the same object.
		an = GetComponent<Animator>();
		ch = GetComponent<Character>();
		ci = GetComponent<CharacterInput>();
		np = GetComponent<NetPlayer>();

		//this try to find bones for 3 types of character models: blocky, knuble and queen.

		bone_spine = transform.FindDeepChild ("bb_male_Spine");
		// Each bone is found by trying one naming scheme after another, and the first match wins.
		if (bone_spine == null)
		{
			bone_spine = transform.FindDeepChild ("Spine");
			if (bone_spine == null)
			{
				bone_spine = transform.FindDeepChild ("Spine_jnt");
			}
		}

		bone_hips = transform.FindDeepChild ("bb_male_Hips");
		if (bone_hips == null)
		{
			bone_hips = transform.FindDeepChild ("Hip");
			if (bone_hips == null)
			{
				bone_hips = transform.FindDeepChild ("Hips_jnt");
				if (bone_hips != null)
				{
					// Blocky is chosen only when both earlier hip names are missing and "Hips_jnt"
					// exists.
					bBlocky = true;
				}
			}
		}

		bone_spine1 = transform.FindDeepChild ("bb_male_Spine1");
		if (bone_spine1 == null)
		{
			bone_spine1 = transform.FindDeepChild ("Chest");
			if (bone_spine1 != null)
			{
				bKnubles = true; //must be knuble then
			}
		}
		// This runs only when "Chest" was also missing, so Queen is set only for rigs without
		// either earlier spine1 name; if set, it overrides a Blocky set above.
		if (bone_spine1 == null) //check this before bone_head, because ... Head is more common bonename than Chr_Spine1..
		{
			bone_spine1 = transform.FindDeepChild ("Chr_Spine1");
			if (bone_spine1 != null)
			{
				bQueen = true;
			}
		}

		bone_head = transform.FindDeepChild ("bb_male_Head");
		if (bone_head == null)
		{
			bone_head = transform.FindDeepChild ("Head");
		}
		if (bone_head == null)
		{
			bone_head = transform.FindDeepChild ("Chr_Head");
		}
		if (bone_head == null)
		{
			bone_head = transform.FindDeepChild ("Head_jnt"); //last try for queen
		}

		bone_neck = transform.FindDeepChild ("bb_male_Neck");
		if (bone_neck == null)
		{
			bone_neck = transform.FindDeepChild ("Neck");
		}

		// Resets the cached states so the first Update writes every Animator bool.
		forceRefresh();
	}

	/// <summary>
	/// Resetting curHeadYaw makes head look restart from straight ahead when it is turned back on.
	/// </summary>
	public void setBAllowHeadLook(bool b)
	{
		bAllowHeadLook = b;
		curHeadYaw = 0;
	}

	/// <summary>
	/// Share of input pitch applied to the spine: pitch 30 gives a spine pitch of 9.3 degrees
	/// before pose offsets.
	/// </summary>
	public float pitchDelta = 0.31f;
	
	//======
	CharacterTorsoState selectTorsoAnimState()
	{
		// Speed is reset on every call, so only the raise, lower and reload branches leave it
		// above 1. The checks run in priority order, and the first match wins: a character in a
		// vehicle while reloading still gets Unarmed.
		an.speed = 1.0f;
		
		//fun animation stuff
		if (ch.customAnimIndex != 0)
		{
			return CharacterTorsoState.Unarmed;
		}
			
		if (ch.isParachuting() == true)
		{
			return CharacterTorsoState.Unarmed;
		}
	
		//when entering the vehicle, don't use weapon anims anymore.
		if (ch.currentVehicle)
		{
			return CharacterTorsoState.Unarmed;
		}
		
		if (ch.usingTurret)
		{
			return CharacterTorsoState.Unarmed;
		}
		
		if (ch.isStunnedBurning())
		{
			return CharacterTorsoState.Unarmed;
		}
	
		if (ch.hasSwimmingAnim())
		{
			return CharacterTorsoState.Unarmed;
		}
		
		if (ch.isSprinting())
		{
			return CharacterTorsoState.Unarmed;
		}
		
		
		//when equipping weapon, must use those too
		if (ch.wpState == CharWeaponState.Melee)
		{
			return CharacterTorsoState.MeleePunch;
		} 
		if (ch.wpState == CharWeaponState.MeleeMirrored)
		{
			return CharacterTorsoState.MeleePunchMirrored;
		}
		if (ch.wpState == CharWeaponState.Raise)
		{
			an.speed = CharacterAnimator.weaponChangeAnimSpeed;
			return CharacterTorsoState.RifleRaiseFromShoulderToLowerHold;
		}		
		if (ch.wpState == CharWeaponState.Lower)
		{
			an.speed = CharacterAnimator.weaponChangeAnimSpeed;
			return CharacterTorsoState.RiflePutBackToShoulderFromLower;
		}
		
		//change arms idle anim to reflect weapon state
		if (ch.wpState == CharWeaponState.Idle
			|| ch.hasMeleeWeapon())
		{
			// An idle or melee-armed character counts as moving only when either input axis
			// reaches 0.1; forwardMove 0.05 with sideMove 0 stays Unarmed.
			if (Mathf.Abs(ci.sideMove)< 0.1f && Mathf.Abs(ci.forwardMove) < 0.1f)
			{
				return CharacterTorsoState.Unarmed;
			}
			else
			{
				if (ch.team == AITeam.Zombies)
				{
					return CharacterTorsoState.ScaryWalk;
				}
				else
				{
					return CharacterTorsoState.UnarmedRunForward;
				}
			}

		} 
		else if (ch.wpState == CharWeaponState.Reload)
		{
			an.speed = 1.5f;
			
			if (ch.isUsingPistol())
			{
				return CharacterTorsoState.PistolReload;
			}
			else
			{
				return CharacterTorsoState.RifleReload;
			}
		}
		else if (ch.wpState == CharWeaponState.ThrowGrenade)
		{
			//legs animations will will override this.
			return CharacterTorsoState.Throw;
		}
		
		// Guards the weaponClass reads below; any class other than pistol or rifle falls through
		// to Unarmed.
		if (ch.curWeapon == null)
		{
			return CharacterTorsoState.Unarmed;
		}

		//other states: pick pistol or rifle aim by weapon class
		if (ch.curWeapon.weaponClass == WeaponClass.WP_Pistol)
		{
			if (ci.bAim)
			{
				return CharacterTorsoState.PistolAim;
			}
			else
			{			
				return CharacterTorsoState.PistolAim;
			}
		} 
		else if (ch.curWeapon.weaponClass == WeaponClass.Rifle)
		{
			if (ci.bAim)
			{
				return CharacterTorsoState.RifleAim;
			}
			else
			{
				return CharacterTorsoState.RifleAim;
			}
		}

		return CharacterTorsoState.Unarmed;
	}
	
	//======
	CharacterState selectAnimState()
	{
		// Leg-state priority: parachute, vehicle, turret, swimming and airborne come first, so a
		// custom animation plays only on the ground.
		if (ch.isParachuting() == true)
		{
			return CharacterState.InAir;
		}
		
		if (ch.currentVehicle)
		{
			return CharacterState.SittingIdle;
		}
	
		if (ch.usingTurret)
		{
			return CharacterState.UnarmedIdle;
		}
	
		if (ch.hasSwimmingAnim())
		{
			return CharacterState.Swimming;
		}
	
		if (ch.bOnGround == false)
		{
			return CharacterState.InAir;
		}
	
		if (ch.customAnimIndex != 0)
		{
			// Offsets from CustomAnimStart; setStateVars only raises a dance bool when the result
			// equals CustomAnim1, 2 or 3.
			return CharacterState.CustomAnimStart + ch.customAnimIndex;
		}
	
		//thos will override legs-animations
		if (ch.isStunnedBurning())
		{
			return CharacterState.Burning;
		}
		
		// Moving characters pick sprint, then crouch or stand. Inside each, sideMove beyond the
		// threshold chooses a strafe clip, and anything less chooses the forward clip.
		if (ch.hasVelocity())
		{
			if (ch.isSprinting())
			{
				return CharacterState.SprintForward;
			}
				
			if (ch.bCrouch)
			{
				//strafe anims are very well suited for creeping around too.
				if (ci.sideMove > minSideMoveToUseStrafeAnim)
				{
					return CharacterState.CrouchStrafeRight;
				}
				else if (ci.sideMove < -minSideMoveToUseStrafeAnim)
				{
					return CharacterState.CrouchStrafeLeft;
				}
				
				return CharacterState.UnarmedCrouchForward;
			}
			else
			{
				if (ci.sideMove > minSideMoveToUseStrafeAnim)
				{
					return CharacterState.PistolStrafeRight;
				}
				else if (ci.sideMove < -minSideMoveToUseStrafeAnim)
				{
					return CharacterState.PistolStrafeLeft;
				}
					
				return CharacterState.UnarmedRunForward;
			}

		} 
	
		if (ch.bCrouch)
		{
			return CharacterState.UnarmedCrouchIdle;
		}
	
		return CharacterState.UnarmedIdle;
	}

	public void onRespawn()
	{
		// Fetches NetPlayer again, because the component present on the object can change across a
		// respawn.
		np = GetComponent<NetPlayer>();
	}

	float NormalizeAngle(float degrees)
	{
		// C# % keeps the sign, hence the correction: -30 becomes 330, and 725 becomes 5.
		degrees %= 360.0f; 

		if (degrees < 0)
		{
			degrees += 360.0f;
		}

		return degrees;
	}

	//======
	void LateUpdate() 
	{
		// Runs after the Animator has posed the bones this frame, so the relative Rotate calls
		// below add to the animated pose.
		if (ch == null)
		{
			return;
		}

		if (gameObject == null)
		{

			return;
		}
		
		float spineTwist = 0;
		
		// Pose offsets found below are added to this value later.
		float spinePitch = ci.pitch * pitchDelta;
		
		//stick the body under the parachute.
		if (ch.parachute != null && bone_hips)
		{
			// Hangs the hips below the parachute along its up axis: 1.5 units for Blocky, 3 for
			// other rigs.
			if (bBlocky)
			{
				bone_hips.transform.position = ch.parachute.transform.position 
												- ch.parachute.transform.up*1.5f;
			}
			else
			{
				bone_hips.transform.position = ch.parachute.transform.position 
												- ch.parachute.transform.up*3;
			}
		}
		
		
		if (ch.hasSwimmingAnim() && bone_hips)
		{			
			//rotate slowly, with same speed at all times (deltatime), not faster the bigger the amount
			float rotMaxSpeed = 15*Time.deltaTime;
			
			// Near the surface (distToWater above -1.4) the body eases toward -45 degrees; deeper,
			// it follows the view pitch. It turns at 15 degrees per second, about 0.25 degrees per
			// frame at 60 fps.
			if (ch.distToWater > -1.4f)
			{
				swimAngleCurrent = Mathf.MoveTowardsAngle(swimAngleCurrent, -45, rotMaxSpeed);
			}
			else
			{
				swimAngleCurrent = Mathf.MoveTowardsAngle(swimAngleCurrent, ci.pitch, rotMaxSpeed);
			}
			
			bone_hips.transform.Rotate(0, swimAngleCurrent, 0);
		}
		
		
		float pitchOffset = 0;
		
		//Okay, so set rotation just here in the last minute, cause apparently arm/head has to be rotated also,
		//to make it look normal in relation to body front rotation.
		AnimatorStateInfo legState = an.GetCurrentAnimatorStateInfo(0);
		// Layer 0 holds the leg clips and layer 1 the torso clips; both states are read to choose
		// per-pose offsets.
		AnimatorStateInfo torsoState = an.GetCurrentAnimatorStateInfo(1);
		if (torsoState.IsName("MeleePunch"))
		{
			if (ch.bCrouch)
			{
				spineTwist = 5;
			}
			else
			{
				spineTwist = -25;
			}
		}
		if (torsoState.IsName("MeleePunchMirrored"))
		{
			if (ch.bCrouch)
			{
				spineTwist = 40;
			}
			else
			{
				spineTwist = 25;
			}
		}
		if (torsoState.IsName("RifleAim"))
		{
			// Per-pose offsets keep the aim lined up with the crosshair; each pose has its own
			// spineTwist and pitchOffset.
			if (ch.bCrouch)
			{
				// While crouching, the leg clip also matters: each crouch pose gets its own twist
				// and pitch.
				if (legState.IsName("CrouchStrafeLeft"))
				{
					spineTwist = -20;
					pitchOffset = -5;
				}
				else if (legState.IsName("CrouchStrafeRight"))
				{
					spineTwist = -20;
				}
				else if (legState.IsName("Crouch_Walk_Forward"))
				{
					spineTwist = -5;
					pitchOffset = -10;
				}
				else
				{
					spineTwist = 5;
					pitchOffset = -20;
				}
			}
			else
			{
				spineTwist = -25;
				pitchOffset = -5;
			}
		}
		if (torsoState.IsName("PistolAim"))
		{
			if (ch.bCrouch)
			{
				if (legState.IsName("CrouchStrafeLeft"))
				{
					spineTwist = -20;
				}
				else if (legState.IsName("CrouchStrafeRight"))
				{
					spineTwist = -25;
					pitchOffset = 5;
				}
				else if (legState.IsName("Crouch_Walk_Forward"))
				{
					spineTwist = -5;
					pitchOffset = -5;
				}
				else
				{
					pitchOffset = -15;
				}
			}
			else
			{
				pitchOffset = -5;
				spineTwist = -25;
			}
		}
		
		// Tuning replaces the twist but adds to the pitch, so pitchOff stacks on the input-derived
		// pitch, while yaw2 discards the pose twist.
		if (useTuning)
		{
			spinePitch += pitchOff;
			spineTwist = yaw2;
		}
		else
		{
			spinePitch += pitchOffset;
			spineTwist = spineTwist;
		}
		
		if (bone_spine)
		{
			// The same twist and pitch go onto different local axes per rig: Blocky pitches
			// negatively about X and twists about Y. Knubles twists about X and pitches about Y,
			// and every other rig twists about Y and pitches about Z.
			if (bBlocky)
			{
				bone_spine.transform.Rotate(-spinePitch, spineTwist,  0);
			}
			else if (bKnubles)
			{
				bone_spine.transform.Rotate(spineTwist, spinePitch, 0);
			}
			else //queen
			{
				bone_spine.transform.Rotate(0, spineTwist, spinePitch);
			}
		}
		
		//using spine1 only for armlocking agains head.
		if (bone_spine1 && !bKnubles)
		{
			// Spine1 gets a second rotation here, so on these rigs the total bend is applied
			// twice; Queen applies it with pitch on X and the twist negated.
			if (bQueen)
			{
				bone_spine1.transform.Rotate(spinePitch, -spineTwist,  0);
			}
			else
			{
				bone_spine1.transform.Rotate(0, spineTwist, spinePitch);
			}
		}
		
		if (bone_neck && bAllowHeadLook)		
		{
			// Head yaw relative to the flipped camera yaw, then wrapped and clamped to ±45.
			// Example: yaw 350 with camYaw 180 gives 350, which wraps to -10.
			float headYaw = ci.yaw - (ci.camYaw-180);
			
			if (headYaw > 180)
			{
				headYaw -= 360;
			}
			
			float max = 45;
			if (headYaw > max)
			{
				headYaw = max;
			}
			else if (headYaw < -max)
			{
				headYaw = -max;
			}
			
			float maxSpeed = 180;
			// Eases toward the target at 180 degrees per second, so the head turns smoothly when
			// the camera flips.
			curHeadYaw = Mathf.MoveTowardsAngle (curHeadYaw, headYaw, Time.deltaTime * maxSpeed);
			
			if (bKnubles)
			{
				// Only the Knubles rig applies the head yaw, adding the three tuning offsets.
				bone_neck.transform.Rotate(curHeadYaw+knukleHeadRotX, knukleHeadRotY, knukleHeadRotZ);
			}
		}

		//save the muzzle transform after the bones are posed.
		if (ch != null && ch.curWeaponMuzzle != null)
		{
		    // Recorded after all bone rotations, so the stored pose matches the rendered frame;
		    // the holder component is added on first use.
		    FixedMuzzlePosition fix = ch.curWeaponMuzzle.GetComponent<FixedMuzzlePosition>();
			if (fix == null)
			{
				fix = ch.curWeaponMuzzle.gameObject.AddComponent<FixedMuzzlePosition>();
			}
			
			fix.savedPosition = ch.curWeaponMuzzle.position;
			fix.savedRotation = ch.curWeaponMuzzle.rotation;
			fix.savedRight = ch.curWeaponMuzzle.right;
		}
	}

	//======
	public void setHelmet(ItemType helmetType)
    {
		// The socket is built once, on the first call, with a rig-specific scale, offset and
		// rotation under the head bone; later helmets reuse it.
		if (tag_helmet == null)
		{
			tag_helmet = new GameObject("tag_helmet");
			tag_helmet.transform.SetParent(bone_head, false);
			
			if (bKnubles)
			{
				tag_helmet.transform.localScale = new Vector3(7,5,5);
				tag_helmet.transform.localPosition = new Vector3(-0.8f,0,0);
				tag_helmet.transform.localEulerAngles = new Vector3(0,0,90);
			}
			else if (bQueen)
			{
				tag_helmet.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				tag_helmet.transform.localPosition = new Vector3(0,0.22f,0);
				tag_helmet.transform.localEulerAngles = new Vector3(0,0,0);
			}
			else if (bBlocky)
			{
				float scl = 400;
				tag_helmet.transform.localScale = new Vector3(scl,scl,scl);
				tag_helmet.transform.localPosition = new Vector3(0, -100,0);
				tag_helmet.transform.localEulerAngles = new Vector3(0,0,180);
			}
			else
			{
				float scl = 90;
				tag_helmet.transform.localScale = new Vector3(scl,scl,scl);
				tag_helmet.transform.localPosition = new Vector3(9.4f, -9.7f,0.4f);
				tag_helmet.transform.localEulerAngles = new Vector3(51.657f, -95.86401f, -184.803f);
			}
		}

        // Asking for the type already worn returns without touching anything; otherwise the old
        // helmet is detached and destroyed first.
        if (curHelmet != null)
        {
			ItemPickup ip = curHelmet.GetComponent<ItemPickup>();
			if (ip != null && ip.itemType == helmetType)
			{
				return;
			}
	
			if (ch.addons != null)
			{
				ch.addons.setupPlayerAddons();
			}
			
            curHelmet.transform.SetParent(null);
			Destroy(curHelmet); 
			curHelmet = null;
        }

		// ItemType.None only removes the current helmet.
		if (helmetType == ItemType.None)
		{
			return;
		}

		if (ch.addons != null)
		{
			ch.addons.clearHelmetAddon();
		}

        curHelmet = ItemManager.Singleton.instanceHelmetForId(helmetType);
		
		if (curHelmet != null)
		{
			Collider[] colliders = curHelmet.GetComponentsInChildren<Collider>();
	    	// Every collider on the attached helmet is disabled.
	    	foreach (Collider c in colliders)
	    	{
	    	    c.enabled = false; 
	    	}

			// The helmet's own local transform is reset, so only the socket decides where and how
			// large it appears.
			curHelmet.transform.SetParent(tag_helmet.transform, false);
			
            curHelmet.transform.localScale = Vector3.one;
            curHelmet.transform.localPosition = Vector3.zero;				
			curHelmet.transform.localEulerAngles = new Vector3(0,0,0);
			
			helmetHp = 100;
		}
	}
	
	/// <summary>
	/// Checked in LateUpdate before any neck rotation.
	/// </summary>
	bool bAllowHeadLook = true;

	//======
	public void enableAnimationOverride()
	{
		bAutoAnimate = false;
	}
	
	public string findStateNameForAnim(CharacterState s)
	{
		// Only sitting and unarmed idle map to clip names; every other state gives an empty
		// string.
		if (s == CharacterState.SittingIdle)
		{
			return "Sitting";
		}
		else if (s == CharacterState.UnarmedIdle)
		{
			return "Idle_Unarmed";
		}	
		
		return string.Empty;
	}
	
	//======
	public void setAnimation(CharacterState newState, bool bNoLerp = false)
	{
		// The stored state reaches the Animator in the next Update through setStateVars. With
		// bNoLerp, the clip is also started at once via Play; if the state has no name, it is only
		// logged.
		state = newState;

		if (bNoLerp)
		{
			string newStateName = findStateNameForAnim (newState);
			if (newStateName.Length == 0)
			{
				Core.DebugLog("State not found for anim " + newState.ToString());
			}
			else
			{
				an.Play(newStateName);
			}
		}
	}

	//======
	public void setTorsoAnimation(CharacterTorsoState newState)
	{
		// Takes effect in Update; while bAutoAnimate is true, Update overwrites it.
		torsoState = newState;
	}

	/// <summary>
	/// Sentinel values that no real state equals, so the first comparison always triggers a full
	/// write.
	/// </summary>
	CharacterState prev_characterState = CharacterState.MaxCharacterStates;
	CharacterTorsoState prev_characterTorsoState = CharacterTorsoState.MaxCharacterTorsoStates;

	internal void onDamageTaken(Character oh, float dmg, ItemType atkWpn)
	{
		// Flamer, bazooka and zone damage skip the hit reaction; other hits blend into it on layer
		// 2 over 0.1 of normalized time.
		if (atkWpn == ItemType.Zone
		    || atkWpn == ItemType.WP_Flamer
		    || atkWpn == ItemType.WP_Bazooka)
		{
			return;
		}
		
		an.CrossFade ("Hit_Front_Head", 0.1f, 2);
	}

	//==========
	void Update () 
	{
		// Auto mode reselects both states each frame; in override mode the states last set through
		// setAnimation/setTorsoAnimation are kept.
		if (bAutoAnimate && ch != null)
		{
			state = selectAnimState();
            torsoState = selectTorsoAnimState();
		}
		else
		{
			// The selectors reset the speed; without them it is reset here before the factor below.
			an.speed = 1.0f;
		}
		
		// These only touch the Animator when the state differs from the last one written.
		setStateVars(state);
		setTorsoStateVars(torsoState);
	
		//Use these to detect animations..
		if (bAutoAnimate)
		{
			// normalizedTime above 1 means the clip has played through once. A callback therefore
			// fires on every frame the torso layer stays in that state past its end.
			AnimatorStateInfo torso = an.GetCurrentAnimatorStateInfo(1);
			if (torso.IsName("RifleRaiseFromShoulderToLower") && torso.normalizedTime > 1.0f)
			{
				ch.onWeaponRaiseFinished();
			}
			if (torso.IsName("RiflePutBackToShoulderFromLower") && torso.normalizedTime > 1.0f)
			{
				ch.onWeaponPutawayFinished();
			}
			if (torso.IsName("Throw") && torso.normalizedTime > 1.0f)
			{
				ch.onThrowAnimDone();
			}
			if (torso.IsName("PistolReload") && torso.normalizedTime > 1.0f)
			{
				ch.onWeaponReloadFinished();
			} 
            if (torso.IsName("RifleReload") && torso.normalizedTime > 1.0f)
            {
                ch.onWeaponReloadFinished();
            } 
			if (torso.IsName("MeleePunch") && torso.normalizedTime > 1.0f)
			{
				ch.onMeleePunchFinished();
			}
			if (torso.IsName("MeleePunchMirrored") && torso.normalizedTime > 1.0f)
			{
				ch.onMeleePunchMirroredFinished();
			}
		}
		
		// Applied last so the game-speed factor scales whatever speed the selectors (or the reset
		// above) set this frame.
		an.speed *= System_Main.gameSpeed; //fun stuff
	}

	//======
	public void forceRefresh()
	{
		// Makes the next setStateVars and setTorsoStateVars calls rewrite all bools, even if the
		// state is unchanged.
		prev_characterState = CharacterState.MaxCharacterStates;
		prev_characterTorsoState = CharacterTorsoState.MaxCharacterTorsoStates;
	}

	//======
	void setTorsoStateVars(CharacterTorsoState s)
	{
		// Every listed bool is written each time, true only for s, so the previous state's bool is
		// cleared in the same call.
		if (prev_characterTorsoState == s)
		{
			return;
		}
		prev_characterTorsoState = s;
		
		an.SetBool("bTorsoUnarmed", s == CharacterTorsoState.Unarmed);
		an.SetBool("bTorsoRifleIdle", s == CharacterTorsoState.RifleIdle);
		an.SetBool("bTorsoRifleAim", s == CharacterTorsoState.RifleAim);
		an.SetBool("bTorsoRifleReload", s == CharacterTorsoState.RifleReload);
		an.SetBool("bTorsoRifleRaiseFromShoulderToLower", s == CharacterTorsoState.RifleRaiseFromShoulderToLowerHold);
		an.SetBool("bTorsoRiflePutBackToShoulderFromLower", s == CharacterTorsoState.RiflePutBackToShoulderFromLower);
		
		an.SetBool("bTorsoPistolIdle", s == CharacterTorsoState.PistolIdle);
		an.SetBool("bTorsoPistolAim", s == CharacterTorsoState.PistolAim);
		an.SetBool("bTorsoPistolReload", s == CharacterTorsoState.PistolReload);
		an.SetBool("bTorsoThrow", s == CharacterTorsoState.Throw);
		an.SetBool("bTorsoMeleePunch", s == CharacterTorsoState.MeleePunch);
		an.SetBool("bTorsoMeleePunchMirrored", s == CharacterTorsoState.MeleePunchMirrored);
		an.SetBool("bTorsoUnarmedRunForward", s == CharacterTorsoState.UnarmedRunForward);
		an.SetBool("bTorsoScaryWalk", s == CharacterTorsoState.ScaryWalk);
	}

	//======
	void setStateVars(CharacterState s)
	{
		// Like the torso version; a state with no bool here, such as a custom index beyond 3,
		// leaves all of these false.
		if (prev_characterState == s)
		{
			return;
		}
		prev_characterState = s;
		
		an.SetBool("bUnarmedIdle", s == CharacterState.UnarmedIdle);
		an.SetBool("bUnarmedCrouchIdle", s == CharacterState.UnarmedCrouchIdle);
		an.SetBool("bUnarmedRunForward", s == CharacterState.UnarmedRunForward);
		an.SetBool("bInAir", s == CharacterState.InAir);
		an.SetBool("bCrouchWalkForward", s == CharacterState.UnarmedCrouchForward);
		an.SetBool("bPistolStrafeRight", s == CharacterState.PistolStrafeRight);
		an.SetBool("bPistolStrafeLeft", s == CharacterState.PistolStrafeLeft);
		
		an.SetBool("bCrouchStrafeLeft", s == CharacterState.CrouchStrafeLeft);
		an.SetBool("bCrouchStrafeRight", s == CharacterState.CrouchStrafeRight);
		an.SetBool("bSprintForward", s == CharacterState.SprintForward);
		an.SetBool("bSittingIdle", s == CharacterState.SittingIdle);
		
		an.SetBool("bBurning", s == CharacterState.Burning);
		an.SetBool("bSwimming", s == CharacterState.Swimming);
		an.SetBool("bDance1", s == CharacterState.CustomAnim1);
		an.SetBool("bDance2", s == CharacterState.CustomAnim2);
		an.SetBool("bDance3", s == CharacterState.CustomAnim3);
	}
}

/*
 * Drives one game character as a Unity component: health and offline damage, death, ragdoll and
 * respawn, weapons and firing, ground movement with sprint stamina, jumping, parachuting, flying
 * and swimming, vehicle and turret seating, and timed power-up modes. Each instance registers in
 * the static chars list on Awake and leaves it on OnDestroy, and the static helpers count or
 * search that list. Update is the per-frame hub: it branches for AI, turret and network
 * characters, then, for characters with an enabled CharacterController, runs zone damage, weapons,
 * burning, regeneration, power-up timers and CharacterController.Move. Offline damage flows
 * through applyDamage_offline, which returns true just for the hit that kills or zombifies, so
 * callers credit the attacker with addKill. Weapon switching is a state machine on wpState,
 * advanced by setNextWeapon, Invoke timers and animation callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Character: MonoBehaviour
{
	/// <summary>
	/// Registry of every Character: Awake adds it, Start re-adds it if missing, and OnDestroy
	/// removes it. Dead characters stay in the list until their object is destroyed, so the static
	/// helpers that iterate it check isAlive where it matters.
	/// </summary>
	static public List<Character> chars = new List<Character>();	

	public AITeam team = AITeam.Blues;

	/// <summary>
	/// Team colours given as 0–255 RGB divided down to Unity's 0–1 range; setTeamColors picks
	/// between them.
	/// </summary>
	static public Color teamColor_red = new Color( 174.0f/255.0f, 1.0f/255.0f, 1.0f/255.0f );
	static public Color teamColor_blue = new Color( 0.0f/255.0f, 98.0f/255.0f, 212.0f/255.0f );

	/// <summary>
	/// Zombie health cap: setupHealth uses it in Start and when a character is infected, and Update
	/// regenerates living zombies back up to it outside Arena.
	/// </summary>
	public static int ZOMBIE_HEALTH = 300;
	/// <summary>
	/// Health per second restored to zombies in Update; at 5, a zombie at 200 of 300 needs 20
	/// seconds to refill.
	/// </summary>
	public static float ZOMBIE_HEALTH_REGEN_SPEED = 5f;
	/// <summary>
	/// Base per-second player regeneration; Update adds 0.1 per upgrade_healthRegenSpeed point and
	/// applies it only after 3 seconds without damage and below 50 health.
	/// </summary>
	public static float PLAYER_HEALTH_REGEN_SPEED = 1f;

	/// <summary>
	/// Reset to zero by applyDamage_offline and grown by frame time in Update; player regeneration
	/// waits until it passes 3 seconds.
	/// </summary>
	private float timeSinceLastDamage;

	internal CharacterType characterType;
	public CharacterAddons addons;
	
    public Vehicle lastUsedVehicle;
	public Turret usingTurret;
	public Vehicle currentVehicle;
	/// <summary>
	/// Seat index stored by warpToVehicle; removeFromVehicle uses it to choose the exit position
	/// next to the vehicle.
	/// </summary>
	public int currentVehicleSeat;

	public bool bLocalPlayer;

	public CharacterAI myAI;
	public NetPlayer myNetPlayer;
	/// <summary>
	/// When set, the character is treated as a vehicle bot: isAlive defers to it,
	/// applyDamage_offline ignores hits, and Update only refreshes the eye point.
	/// </summary>
	internal VehicleAI myAIVeh;

	////////////////////////////////////////////////////////////
	// these only for player //////////////////////////////////
	private bool bKillUnderWater = false;
	
	////////////////////////////////////////////////////////////
	public CharacterAudio chrAudio;

	public int kills;
	public int rank;

	/// <summary>
	/// maxHealth is the base cap; maxHealthIncludingUpgrades adds the player's health upgrade and
	/// is the cap for addHealth and the HUD main bar.
	/// </summary>
	public float health = 100.0f;
	public float maxHealth = 100.0f;
	public float maxHealthIncludingUpgrades = 100.0f;

	
	/// <summary>
	/// Ground speeds in units per second chosen in Update: walk while aiming, run otherwise, sprint
	/// while isSprinting holds, then halved when crouched.
	/// </summary>
	public float runSpeed = 4.0f;
	public float sprintSpeed = 9.5f;
	public float walkSpeed = 2.0f;
	public float jumpSpeed = 8.0f;
	public float superJumpSpeed = 25.0f;
	public float crouchSpeed = 2.0f;
    /// <summary>
    /// Update subtracts gravity times two each frame, plus ten times more while the character has
    /// just been grounded and the last jump is over 0.2 s old.
    /// </summary>
    public float gravity = 15.0f;
    
    /// <summary>
    /// Velocity carried between frames; its y accumulates gravity and jump impulses, and Update
    /// hands it times frame time to CharacterController.Move.
    /// </summary>
    public Vector3 moveDirection = Vector3.zero;
	public Vector3 moveDirectionXZ = Vector3.zero;

	public GameObject parachute;

	/// <summary>
	/// Stamina in seconds: curSprintTime drains 1 per second while sprinting and refills at 0.75
	/// per second otherwise, capped at maxSprintTimeWithUpgrades.
	/// </summary>
	public float maxSprintTime = 10.0f;
	public float maxSprintTimeWithUpgrades = 10.0f;
	public float curSprintTime = 0.0f;
	public bool bSprintLimitEnabled = true;
	
	/// <summary>
	/// Sprint lockout, set to 3 seconds when stamina runs low; isSprinting refuses while it is
	/// positive, and it counts down only while on the ground and not sprinting.
	/// </summary>
	private float forcedNoSprintTime = 0.0f;
	
	public Weapon curWeapon;
	public Weapon nextWeapon;

	public Transform curWeaponMuzzle;

	private GameObject debugText;
	private TextMesh debug_tm;

	/// <summary>
	/// Weapon state: firing needs Idle, punching needs NoWeapon or Idle with a melee weapon, and
	/// isSprinting allows only Idle or NoWeapon.
	/// </summary>
	public CharWeaponState wpState;

	/// <summary>
	/// Normalised copies of the last move vector, the XZ copy flattened first; a zero move
	/// normalises to a zero vector.
	/// </summary>
	public Vector3 lastMoveDirectionUsedForCharMove = Vector3.zero;
	public Vector3 lastMoveDirectionUsedForCharMoveXZ = Vector3.zero;
	
	public PlayerCharacter myPC;

	public bool bCrouch = false;

	public CharacterAnimator ca;

	public bool bOnGround = false;
	/// <summary>
	/// bOnGround stays true until timeSinceInAir reaches this, so ungrounded frames shorter than
	/// 0.1 s still count as grounded.
	/// </summary>
	public float minNotOnGroundTime = 0.1f;

	public float timeSinceInAir = 0;

	public int respawnCount = 0;
/////////////////////////////
	// handling inputs
	private CharacterController controller;
	/// <summary>
	/// Input source fetched in Start; Update, isAiming, isAttackHeld and updateCharacterWeapon read
	/// it directly, so the component must be on the character, while isSprinting tolerates its
	/// absence.
	/// </summary>
	private CharacterInput inp;

	/// <summary>
	/// Sprinting needs more stamina than this 0.5 s; dropping below twice it, 1 s, while sprinting
	/// triggers the 3-second lockout.
	/// </summary>
	private float minSprintTimeToStartSprint = 0.5f;

	public float sensitivity = 1.0f;

	/// <summary>
	/// Euler angles passed to setAnglesFast each frame; only y changes, from input yaw or from
	/// parachute steering.
	/// </summary>
	private Vector3 angles;
/////////////////////////////

	
	[HideInInspector]
	public int characterIndex = 0;
	
	/// <summary>
	/// Rigidbodies under the first child, gathered in Awake. They stay kinematic on the Hitboxes
	/// layer while alive and become dynamic on the Character layer in startRagdollMode;
	/// removeRagdoll sets the array to null.
	/// </summary>
	public Rigidbody[] ragdollBodies;
	
	/// <summary>
	/// Non-zero while a custom animation plays; Update zeroes horizontal movement then.
	/// </summary>
	internal int	customAnimIndex = 0;

	/// <summary>
	/// Set by onButtonJump and cleared at the end of every Update, so a jump request lives for one
	/// frame.
	/// </summary>
	private bool bJumpFlag = false;
	/// <summary>
	/// Seconds since the last jump; the extra landing gravity waits until it passes 0.2.
	/// </summary>
	private float timeSinceJump = 0;

	/// <summary>
	/// Cooldown set to the weapon's fireRate by each shot; updateCharacterWeapon counts it down and
	/// fires only once it reaches zero or below.
	/// </summary>
	public float timeUntilNextAttack = 0.0f;

	/// <summary>
	/// LayerMask.GetMask( shootableMaskStr );
	/// </summary>
	public static int shootableMaskInteger = 0;


	
	/// <summary>
	/// Layer names turned into a mask: Start caches it in shootableMaskInteger for bullets, while
	/// rocket and flamer rays rebuild it on each call.
	/// </summary>
	public static string[] shootableMaskStr = new string[] { "Default", "Character", "Hitboxes", "Vehicle", "Buildable" };
	
	////////////////
	private GameObject				burning_fire = null;

	/// <summary>
	/// Previous frame's attack input; Update compares against it to detect releases.
	/// </summary>
	private bool					bPrevBAttack = false;

	/// <summary>
	/// attackChangeCounter rises on each release of attack and after a bare-handed punch while
	/// held; doFiring copies it to lastAttackChangeCount so semi-auto fire needs a new press.
	/// Starting at -1 lets the first shot pass, and the byte counter's parity picks the mirrored
	/// punch.
	/// </summary>
	private int lastAttackChangeCount = -1;
	public byte attackChangeCounter = 0;

	////////////////////////////////////////
	private float timeSinceLastZoneDamage = 0;
	
	////////////////////////////////////////////////

	public Vector3 lastEyes = Vector3.zero;

	/// <summary>
	/// Footstep surface from detectGroundType, which yields only None while airborne or Default.
	/// </summary>
	private CharacterAudio.GroundType groundType = CharacterAudio.GroundType.None;


	/// <summary>
	/// Edge latch so the kill-plane handler runs once per crossing below the plane rather than
	/// every frame.
	/// </summary>
	private bool bPassedKillBelowPlaneY = false;
	
	/// <summary>
	/// Throttle for updateDebugText, whose body runs at most once a second; handleRespawn sets it
	/// to zero so the next frame updates.
	/// </summary>
	private float timeUntilDebugTextUpdate = 0.0f;
	
	/// <summary>
	/// Starts above the 0.5 s interval so the first online frame refreshes the conditions text at
	/// once.
	/// </summary>
	private float timeSinceNetTextRefresh = 10f;
	
	/// <summary>
	/// Walk-event thresholds: intended speed must exceed 0.1 and the frame's real displacement must
	/// exceed 0.0001 squared, that is 0.01 units.
	/// </summary>
	private float minWalkSpeed = 0.1f;
	private float minMovedSqrDist = 0.0001f;
	
	/// <summary>
	/// Counts down between AI walk notifications, reset to INTERVAL_BETWEEN_AI_WALK_SOUND_EVENTS
	/// after each one.
	/// </summary>
	private float timeUntilNextWalkEvent = 0;

	/// <summary>
	/// Characters led by this one: their health is listed on the HUD, they turn into zombies when
	/// this player is infected, and onFollowerDeath removes them.
	/// </summary>
	public List<Character> followers = new List<Character>();
	
	
	/// <summary>
	/// Height above the water level, recomputed in Update; below -0.8 counts as in water.
	/// </summary>
	public float distToWater = 0.0f;
	
	

	/// <summary>
	/// Seats the character at a turret: drops any held or pending weapon, assigns ownership,
	/// disables the controller, and turns the player camera to the gun's heading. Update then pins
	/// the character's position and facing to the turret each frame until removeFromTurret.
	/// </summary>
	internal void mountToGun(
		Turret turret
	)
	{
		// Must run before usingTurret is assigned, because immediatelyRemoveNextOrCurWeapon
		// returns at once while a turret is in use.
		immediatelyRemoveNextOrCurWeapon();

		if ( myPC != null )
		{
			System_Characters.clearActiveItem();
		}

		this.usingTurret = turret;

		this.usingTurret.owner = this;

		if ( this.controller != null )
		{
			this.controller.enabled = false;
		}

		// need to set angles
		Vector3 gunDir = usingTurret.getFacinggDir();

		// Yaw in degrees measured from +Z toward +X, so a gun facing +X gives 90; the camera yaw
		// is set 180 degrees from it.
		float yaw	=  Mathf.Atan2( gunDir.x, gunDir.z ) * Mathf.Rad2Deg;
		float angleFromUp	=  Mathf.Acos( gunDir.y  ) * Mathf.Rad2Deg;

		if ( this.myPC != null )
		{
			myPC.setCamYaw( yaw + 180 );
		}
	}

	internal void setAngles(Vector3 eulerAngles)
	{
		this.transform.eulerAngles = eulerAngles;
	}


	/// <summary>
	/// Recomputes the cap as base maxHealth plus the player's health upgrade (non-players get the
	/// base) and refreshes the HUD; current health is not clamped here.
	/// </summary>
	public void updateMaxUpgradedHealth()
	{
		this.maxHealthIncludingUpgrades = this.maxHealth;
		if ( this.myPC != null )
		{
			this.maxHealthIncludingUpgrades += this.myPC.upgrade_health;
		}
		this.onHealthChange();
	}
	
	/// <summary>
	/// Picks a colour from the team (red, black for zombies, blue otherwise, or a random skin tone
	/// for team None) and paints it onto whichever body components exist. For the player in the
	/// TABS battle-royale project it then reapplies saved clothing and, in solo-style offline modes
	/// or non-team online games, the saved skin colour.
	/// </summary>
	public void setTeamColors()
	{
		Color c;
		
		if ( team == AITeam.Reds )
		{
			c = teamColor_red;
		}
		else if ( team == AITeam.Zombies )
		{
			c = Color.black;
		}
		else
		{
			c = teamColor_blue;	
		}
		
		// Team None overrides the colour with a random skin-colour id from this list; the integer
		// RandomRange excludes its upper bound, so indices 0 to 10 are all reachable.
		if ( team == AITeam.None )
		{
			int[] skinColorIds = new int[] {	3, 4, 5, 6, 7, 10, 8, 9, 11, 12, 15  };
			int randomIndex = UnityEngine.Random.RandomRange( 0, skinColorIds.Length );
			int skinColorId = skinColorIds[ randomIndex ];
			
			c = System_Main.SkinColorIdToColor( skinColorId );
		}

		////////// for webgl  or post character or in other mode
		var skinnedBlockModel = this.GetComponent<BlockyCharacter>();
		if ( skinnedBlockModel != null )
		{
			skinnedBlockModel.setClothesColor( c );
		}


		var skinnedModel = this.GetComponent<CharacterClothes>();
		
		// Clothes are randomised first, then the colour is painted over either the single TABS
		// body or the legs, shirt and shoes.
		if ( skinnedModel != null )
		{
			/////////////
			skinnedModel.SetRandomClothes();
			
			/////////////
			if ( skinnedModel.bTabs )
			{
				skinnedModel.setTabsBodyColor( c );
			}
			else
			{
				skinnedModel.setShirtSupportingColors();
				skinnedModel.setLegsSupportingColors();
				skinnedModel.setLegsColor( c );
				skinnedModel.setShirtColor( c );
				skinnedModel.setShoesColor( c );
			}
		}


		if ( this.myPC != null )
		{
			if ( 
				CurrentProjectType.type == ProjectType.TABSBattleRoyale 
			)
			{
				CharacterClothes clothes = this.GetComponent<CharacterClothes>();
				if ( clothes != null )
				{
					clothes.setFromPrefs();
					clothes.setTabsBodyColor(  c ); // set team color
				}
				
				////// set player skin color
				if ( NetGame.state == NetGameState.Offline )
				{
					
					// Offline, only modes where everyone fights alone or against the player get
					// the saved skin; team modes keep the team colour just applied.
					if (  GameMode_Base.isEveryoneUnitedAgainstPlayer()
						||  GameMode_Base.aiGameMode == AIGameMode.Deathmatch 
						||  GameMode_Base.aiGameMode == AIGameMode.MazeGame
						||  GameMode_Base.aiGameMode == AIGameMode.DropOutGame
						||  GameMode_Base.aiGameMode == AIGameMode.Arena
					)
					{
						this.setPlayerSkinColorFromPrefsTABS();
					}
				}
				else if ( ! NetGame.isTeamGame() ) // not team game for webgl
				{
					this.setPlayerSkinColorFromPrefsTABS();
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the saved skin-colour id, converts it to a colour and applies saved clothing plus that
	/// body colour; without a CharacterClothes component nothing changes.
	/// </summary>
	private void setPlayerSkinColorFromPrefsTABS()
	{
		int skinId = System_SimplyData.GetInt("skin_color_id");
		
		Color c = System_Main.SkinColorIdToColor( skinId );
		
		CharacterClothes clothes = this.GetComponent<CharacterClothes>();
			if ( clothes != null )
			{
				clothes.setFromPrefs();
				clothes.setTabsBodyColor(  c );
			}

	}
	
	/// <summary>
	/// Sets the base maximum, recomputes the upgraded cap and fills health to it. Example: newMax
	/// 300 with a 20-point health upgrade gives health 320.
	/// </summary>
	public void setupHealth( float newMax )
	{
		this.maxHealth = newMax;
		this.updateMaxUpgradedHealth();
		this.health = this.maxHealthIncludingUpgrades;
	}
	

	///////////////////////////////
	// returns: true - if there is at least 1 character alive of team t, within distance 'dst' from point p
	internal static bool isAnyCharWithinRange( 
		AITeam t, 
		Vector3 p, 
		float dst 
	)
	{
		// Compares squared distances to avoid square roots; the test is strict, so a character
		// exactly at dst does not count. Dead characters and other teams are skipped, and the
		// first match returns true.
		float dstSq = dst * dst;

		for ( int i = 0;  i < chars.Count; i++ )
		{
			Character ch = chars[ i ];
			
			if ( ch.isAlive() == false )
			{
				continue;
			}
			
			if ( ch.team != t )
			{
				continue;
			}
			
			Vector3 d = p - ch.transform.position;

			float sqdist = d.sqrMagnitude;

			if ( sqdist < dstSq )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Creates a child text label two units above the character at quarter scale for the name tag;
	/// updateDebugText later fills, hides or destroys it.
	/// </summary>
	void setupDebugText()
	{
		
		this.debugText = new GameObject( "DebugText" );
		this.debugText.AddComponent<TextRotation>();
		this.debugText.transform.SetParent( this.transform,false );
		this.debugText.transform.position = this.transform.position + Vector3.up * 2;
		
		this.debugText.transform.localScale = Vector3.one * 0.25f;
		this.debug_tm = this.debugText.AddComponent<TextMesh>();
		this.debug_tm.fontSize = 12;
		this.debug_tm.characterSize = 0.2f;
		this.debug_tm.alignment = TextAlignment.Center;
		this.debug_tm.anchor = TextAnchor.MiddleCenter;
	}
	
	
	/// <summary>
	/// Casts 0.25 units down from 0.1 above the feet against mask 1, the Default layer, so ground
	/// counts when it lies within 0.15 below the feet; bOnGround is overwritten either way.
	/// </summary>
	internal void doForcedRayGroundCheck()
	{
		
		float rayStartHeight = 0.1f;
		
		Ray r = new Ray( this.transform.position + Vector3.up * rayStartHeight, -Vector3.up );
				
		float rayLength = 0.25f;
		
		if ( Physics.Raycast( r, rayLength, 1 ) )
		{
			this.bOnGround = true;
		}
		else
		{
			this.bOnGround = false;
		}
		
	}


	internal void onNavmeshModified()
	{
		if ( this.myAI != null )
		{
			this.myAI.onNavmeshModified();
		}
	}

	/// <summary>
	/// Drops the dead follower's character from this leader's list; List.Remove does nothing if it
	/// is absent.
	/// </summary>
	internal void onFollowerDeath( CharacterAI characterAI )
	{
		if ( this.followers != null )
		{
			this.followers.Remove( characterAI.ch );
		}
	}

	/// <summary>
	/// A trigger on layer 17 deals 10000 Tank damage to this character. A trigger under a vehicle
	/// with no driver does nothing; one under no vehicle hurts with no owner. The driver is
	/// credited with a kill, and the player with a stat, only when teams differ. Any trigger also
	/// makes the AI replan its path.
	/// </summary>
	public void OnTriggerEnter(
		Collider other
	)
	{
		GameObject go = other.gameObject;
		
		if ( go == null )
		{
			return;
		}
		
		if ( go.layer == 17 )
		{
			Vehicle veh = go.GetComponentInParent<Vehicle>();
									
			Character damageOwner = null;

			if ( veh != null )
			{
				if ( veh.owner == null )
				{
					return;
				}
				
				damageOwner = veh.owner;
			}

			// Defaults to true so an ownerless trigger still counts as hostile; with no owner no
			// kill is credited anyway.
			bool bPassingCharIsEnemy = true;
			if ( damageOwner != null)
			{
				bPassingCharIsEnemy = damageOwner.team != this.team;
			}

			// Tank damage skips the per-mode friendly-fire block in applyDamage_offline, so
			// teammates can be hit; only the kill credit is filtered by team here.
			if ( this.applyDamage_offline( damageOwner, 10000, ItemType.Tank, this.transform.position ) )
			{
				if ( damageOwner != null )
				{
					if ( bPassingCharIsEnemy )
					{
						damageOwner.addKill();

						if ( damageOwner.myPC != null )
						{
							System_Main.IncreaseStat( StatCode.EnemiesRanOverWithTank, 1 );
						}
					}
				}
			}
		}
		
		if ( this.myAI != null )
		{
			this.myAI.refreshNavPath();
		}
	}


	internal bool isKnuckles()
	{
		return this.characterType == CharacterType.Knubles;
	}
	
	/// <summary>
	/// Smallest squared distance from p to any registered character, dead or alive; an empty list
	/// yields float.MaxValue and a null list 0.
	/// </summary>
	internal static float findMinDistSQUAREToAnyChar(Vector3 p)
	{
		if ( chars == null )
		{
			return 0;
		}

		float minD = float.MaxValue;
		
		for ( int i = 0; i < chars.Count; i++ )
		{
			var d = chars[i].transform.position - p;
			
			float mag = d.sqrMagnitude;
			
			if ( minD  > mag )
			{
				minD = mag;
			}
		}

		return minD;
	}

	/// <summary>
	/// Same search ignoring height: a character 3 units above and 4 across gives 16 rather than 25.
	/// </summary>
	internal static float findMinDistXZSQUAREToAnyChar(Vector3 p)
	{
		if ( chars == null )
		{
			return 0;
		}
		
		float minD = float.MaxValue;
		
		for ( int i = 0; i < chars.Count; i++ )
		{
			Vector3 vd = ( chars[ i ].transform.position - p );

			vd.y = 0.0f;

			float mag = vd.sqrMagnitude;
			
			if ( minD  > mag )
			{
				minD = mag;
			}
		}

		return minD;
		
	}

	/// <summary>
	/// Counts living characters that have no myPC.
	/// </summary>
	internal static int countAlivesExceptPlayer()
	{
		if ( chars == null )
		{
			return 0;
		}
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[i].myPC != null )
			{
				continue;
			}
			
			if ( chars[ i ].isAlive() )
			{
				retVal++;
			}
		}

		return retVal;
	}

	/// <summary>
	/// Swims when more than 0.8 below water level, except when grounded less than 1.4 deep, so a
	/// character standing on the bottom keeps walking. Example: 1.0 below and grounded returns
	/// false; 1.5 below returns true. Without a controller any depth past 0.8 swims.
	/// </summary>
	internal bool hasSwimmingAnim()
	{
		
		float waterLevel = System_Water.getWaterLevel();
		
		float dst = this.transform.position.y - waterLevel;
		
		if ( dst < -0.8f )
		{
			if ( this.controller != null )
			{
				if ( this.controller.isGrounded &&  dst > -1.4f )
				{
					return false;
				}
			}

			return true;
		}
		else
		{
			return false;

		}
		
	}


	/// <summary>
	/// Like countAlivesExceptPlayer but also skips AI characters that have a leader.
	/// </summary>
	internal static int countAlivesExceptPlayerOrQueen()
	{
		
		if ( chars == null )
		{
			return 0;
		}
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[i].myPC != null )
			{
				continue;
			}
			
			if ( 
				chars[i].myAI != null           && 
				chars[i].myAI.myLeader != null )
			{
				continue;
			}
			
			if ( chars[ i ].isAlive() )
			{
				retVal++;
			}
		}

		return retVal;
	}
	
	/// <summary>
	/// applyDamage_offline uses this for a dying character's rank after clamping the victim's
	/// health to 0, so the victim is not counted.
	/// </summary>
	internal static int countAlives()
	{
		if ( chars == null )
		{
			return 0;
		}
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[ i ].isAlive() )
			{
				retVal++;
			}
		}

		return retVal;
	}
	
	internal static int countDeads()
	{
		if ( chars == null )
		{
			return 0;
		}
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[ i ].isAlive() == false )
			{
				retVal++;
			}
		}

		return retVal;
	}
	
	
	/// <summary>
	/// Matches skin texture, eye colour and the blocky model's zombie state to the current team:
	/// texture 1 with red eyes for zombies, texture 0 with white eyes otherwise, on whichever
	/// components exist.
	/// </summary>
	internal void setZombieSkinIfNeeded()
	{
		var skinnedModel = this.GetComponent<CharacterClothes>();
		if ( skinnedModel != null )
		{
			if ( this.team == AITeam.Zombies )
			{
				skinnedModel.SetSkinTexture( 1 );
				skinnedModel.SetEyesColor( Color.red );
			}
			else
			{
				skinnedModel.SetSkinTexture( 0 );
				skinnedModel.SetEyesColor( Color.white );
			}
		}
			
		var skinnedBlockModel = this.GetComponent<BlockyCharacter>();
		if ( skinnedBlockModel != null )
		{
			if ( this.team == AITeam.Zombies )
			{
				skinnedBlockModel.setZombieState( true );
			}
			else
			{
				skinnedBlockModel.setZombieState( false );
			}
		}
	}

	public void setBAllowHeadLook( bool b )
	{
		this.ca.setBAllowHeadLook( b );
	}
	
	
	/// <summary>
	/// Spawns a chute from the characters manager, parents it at a height chosen by project type,
	/// and replaces any existing chute. isParachuting and the parachute branch of Update key off
	/// this field, and landing calls detachParachute.
	/// </summary>
	public void enableParachute()
	{
		GameObject p = CharactersManager.instance.instantiateChute();
		
		if ( p == null )
		{
			return;
		}

		p.transform.SetParent( this.transform,false );
		p.transform.localPosition = Vector3.zero;

		if ( CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale )
		{
			p.transform.localPosition = new Vector3( 0,2,0 );
		}
		else if ( CurrentProjectType.type == ProjectType.BlockyBattleRoyale )
		{
			p.transform.localPosition = new Vector3( 0,-0,0 );
		}
		else
		{
			p.transform.localPosition = new Vector3( 0,4,0 );
		}

		// The old chute is destroyed only after the new one exists, so a failed spawn keeps the
		// current chute.
		if ( this.parachute != null )
		{
			Destroy( this.parachute );
		}
		
		this.parachute = p;

	}


	/// <summary>
	/// Resets the character for a new life: snaps the local player to ground and navmesh unless
	/// parachuting, refills health and stamina, destroys weapons, rebuilds the controller,
	/// re-enables animation, makes ragdoll bodies kinematic, reapplies skins, and in spectator mode
	/// disables and hides the body. Start calls it once. Online, the player's inventory is then
	/// replaced with starting items by game type.
	/// </summary>
	internal void handleRespawn(
		bool bUsePara = false,
		bool bSpectatorMode = false
	)
	{
		timeUntilDebugTextUpdate = 0.0f;

		if ( this.bLocalPlayer )
		{
			if ( ! bUsePara )
			{
				RaycastHit hit;
				// Drops up to 1000 units straight down on the Default layer, then moves to the
				// nearest navmesh point within 10000 over all areas (mask -1), so the player lands
				// on walkable ground.
				bool bHit = Physics.Raycast(
					new Ray()
					{
						origin = this.transform.position,
						direction = -Vector3.up
					},
					out hit,
					1000,
					1 // Default layer
				);
				
				if ( bHit )
				{
					this.transform.position = hit.point;
				
					NavMeshHit navMeshHit;
					
					if ( 
						NavMesh.SamplePosition( 
							this.transform.position, 
							out navMeshHit, 
							10000,
							-1
						) 
					)
					{
						this.transform.position = navMeshHit.position;
					}
				}
			}
		}

		
		this.setupHealth( this.maxHealth );
		// Stamina is reset to base, raised by updateMaxSprintTime, and then refilled to the
		// upgraded maximum, in that order.
		this.maxSprintTimeWithUpgrades = this.maxSprintTime;
		
		this.updateMaxSprintTime();
		
		this.updateMaxUpgradedHealth();
		this.curSprintTime = 	this.maxSprintTimeWithUpgrades;
		
		this.wpState = CharWeaponState.NoWeapon;
		/////////////
		if ( this.curWeapon != null )
		{
			Destroy( this.curWeapon.gameObject );
			this.curWeapon = null;
		}
		
		if ( this.nextWeapon != null )
		{
			Destroy( this.nextWeapon.gameObject );
			this.nextWeapon = null;
		}
		
		
		////////////////
		if ( this.myPC != null )
		{
			Camera cam = Camera.main;
					if ( bSpectatorMode )
					{
						this.myPC.startSpectator();
					}
					else
					{
						SpectatorCamera specCam = cam.GetComponent<SpectatorCamera>();
					if ( specCam != null )
					{
						GameObject.DestroyImmediate( specCam );
					}
					
					System_Interaction.singleton.SetActive( true );
						System_HUD.singleton.uiHud.SetSpecMode( false );
					}
		}
		
		// Swaps in a fresh CharacterController with the same height, radius, step offset and
		// centre, which starts with zero velocity; the field is updated so later calls use the new
		// component.
		if ( this.bLocalPlayer )
		{
			
			// reset CharacterController
			CharacterController controller = this.GetComponent<CharacterController>();
			float controller_height = controller.height;
			float controller_radius = controller.radius;
			float controller_stepOffset = controller.stepOffset;
			Vector3 controller_center = controller.center;
			
			GameObject.DestroyImmediate( controller );
			controller = this.gameObject.AddComponent<CharacterController>();
			
			controller.height = controller_height;
			controller.radius = controller_radius;
			controller.stepOffset = controller_stepOffset;
			controller.center = controller_center;
			
			this.controller = controller;
		}


		////////////////////////
		// restore animator
		CharacterAnimator charA = this.GetComponent<CharacterAnimator>();
		if ( charA != null )
		{
			charA.enabled = true;
		}
		else
		{
			Debug.Log ( "ERROR [" + this.name + "] - handleRespawn - character had NULL CharacterAnimator!" );
		}
		this.ca = charA;
		
		
		Animator animator = this.GetComponent<Animator>();
		if ( animator != null )
		{
			animator.enabled = true;
		}
		else
		{
			Debug.Log ( "ERROR [" + this.name + "] - handleRespawn - character had NULL Animator!" );
		}
		
		if ( this.bLocalPlayer )
		{
			this.controller.enabled = true;
		}
		
		// Needs ragdollBodies to be set, since removeRagdoll nulls it. Each body returns to
		// kinematic on the Hitboxes layer with no spin, and for the local player takes the new
		// controller's velocity.
		for ( int i = 0; i < this.ragdollBodies.Length; i++ )
		{
			if (  this.ragdollBodies[ i ] == null )
			{
				continue;
			}
			
			{
				Rigidbody rb = this.ragdollBodies[ i ];
				
				rb.isKinematic = true;
				
				rb.angularVelocity = Vector3.zero;
				
				if ( this.bLocalPlayer )
				{
					rb.velocity = this.controller.velocity;
				}
				
				rb.gameObject.layer = LayerMask.NameToLayer( "Hitboxes" );
			}
		}
		
		this.setupSkinForTeamIfRequired();
		

		if ( bUsePara )
		{
			enableParachute();
		}
		
		this.onHealthChange();

		if ( this.ca != null )
		{
			this.ca.onRespawn();
		}

		

		// Recentres direct children that carry a SkinnedMeshRenderer at the character's local
		// origin.
		for ( int i = 0; i < this.transform.childCount; i++ )
		{
			Transform ch = this.transform.GetChild(i );
			
			
			GameObject child = ch.gameObject;
			
			SkinnedMeshRenderer r = child.GetComponent<SkinnedMeshRenderer>();
			
			if ( r != null )
			{
				child.transform.localPosition = Vector3.zero;
			}
		}
		
		

		// For the local player, toggles the Animator culling mode, its enable flag and each
		// skinned mesh's updateWhenOffscreen, ending with always-animate and update-when-offscreen
		// set.
		if ( this.bLocalPlayer )
		{
			Animator a = this.GetComponent<Animator>();
				a.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
				a.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			
			a.enabled = false;
			a.enabled = true;
			

			foreach ( var skinnedMesh in this.GetComponentsInChildren<SkinnedMeshRenderer>() )
			{
				skinnedMesh.updateWhenOffscreen = false;
				skinnedMesh.updateWhenOffscreen = true;
			}
		}

		this.recalcEyes();



		if ( bSpectatorMode )
		{
				charA.enabled = false;

				animator.enabled = false;	
			
			if ( this.controller != null )
			{
				this.controller.enabled = false;
			}
			
			this.enabled = false; // so camera wont be moved / rotated
			
			if ( Camera.main != null )
			{
				Camera.main.transform.position = this.transform.position;
			}
			
			foreach ( SkinnedMeshRenderer r in this.GetComponentsInChildren<SkinnedMeshRenderer>() )
			{
				r.enabled = false;
		
				GameObject.Destroy( r.gameObject );
			}

		
		}

		
		// Offline bots in the blocky project get a new random model each life.
		if ( this.myPC == null )
		{
			if ( NetGame.state == NetGameState.Offline )
			{
				if ( CurrentProjectType.type == ProjectType.BlockyBattleRoyale )
				{
					var blockyChar = this.GetComponent<BlockyCharacter>();
					
					
					if ( blockyChar != null )
					{
						blockyChar.SetRandomModel();
					}
				}
			}
		}
		
		this.respawnCount ++;
		
		// Online, the player's inventory is wiped on each respawn: endless team and free-for-all
		// deathmatch give any weapon, no-fighting games give nothing, and other game types give a
		// pistol.
		if ( this.myPC != null )
		{
			if ( NetGame.state != NetGameState.Offline )
			{
				System_Inventory.singleton.deleteAllIventorySlots();
				
				if( NetGame.gameType == MultiGameType.NOFIGHTING )
				{
					// no starting items in non-fighting games
				}
				else if ( NetGame.gameType == MultiGameType.ENDLESS_TDM ) 
				{
					this.myPC.giveStartingItems_anyWeapon();
					
				}
				else if ( NetGame.gameType == MultiGameType.ENDLESS_DM )
				{
					this.myPC.giveStartingItems_anyWeapon();
				}
				else
				{
					this.myPC.giveStartingItems_pistol();
				}
			}
		}
		
	}
	

	/// <summary>
	/// Adds 0.1 s of stamina per stamina upgrade point: 10 base with 5 points gives 10.5.
	/// Non-players keep the value handleRespawn set.
	/// </summary>
	internal void updateMaxSprintTime()
	{
		if ( this.myPC != null )
		{
			this.maxSprintTimeWithUpgrades =  this.maxSprintTime + this.myPC.upgrade_stamina * 0.1f;
		}
	}

	/// <summary>
	/// Counts a kill, bumps the Kills stat for the player and refreshes the game mode's player
	/// counts; callers use it when applyDamage_offline returns true.
	/// </summary>
	internal void addKill()
	{
		if ( this.myPC != null )
		{
			System_Main.IncreaseStat( StatCode.Kills, 1 );
		}
		this.kills++;
		GameMode_Base.Singleton.refreshPlayerCounts();
	}

	/// <summary>
	/// Pushes every ragdoll body except one on the root object; forces affect them only once
	/// startRagdollMode has made them non-kinematic. A null array after removeRagdoll is ignored.
	/// </summary>
	internal void applyRagdollForce( Vector3 force )
	{
		if ( this.ragdollBodies == null )
		{
			return;
		}
		
		for ( int i = 0; i < this.ragdollBodies.Length; i++ )
		{
			if ( this.ragdollBodies[ i ] == null )
			{
				continue;
			}
			
			Rigidbody rb = this.ragdollBodies[ i ];
			
			if ( rb.gameObject == this.gameObject )
			{
				continue;
			}
			
			rb.AddForce( force );
		}
	}

	/// <summary>
	/// Caches the weapon's descendant named Muzzle, or null; each weapon change calls it so
	/// doFiring and getMuzzleRay use the right transform.
	/// </summary>
	public void refreshMuzzleRef()
	{
		if ( curWeapon == null )
		{
			this.curWeaponMuzzle = null;
			return;
		}
		
		this.curWeaponMuzzle = curWeapon.transform.FindDeepChild( "Muzzle" );
	}
	
	
	internal int getCurWewaponMaxClipCount()
	{
		if ( this.curWeapon == null )
		{
			return 0;
		}

		return this.curWeapon.maxClip;
	}
	
	internal ItemType getCurWeaponItemType()
	{
		if ( this.curWeapon == null )
		{
			return ItemType.None;
		}
		
		return this.curWeapon.itemType;
	}
	
	internal bool isUsingPistol()
	{
		if ( this.curWeapon == null )
		{
			return false;
		}
		
		if ( this.curWeapon.weaponClass == WeaponClass.WP_Pistol )
		{
			return true;
		}
		
		return false;
	}
	
	
	
	/// <summary>
	/// Invoked 0.25 s after a punch starts. Picks the nearest other character whose eyes are within
	/// 2 units in height and 2.5 across, needing it to be roughly in front beyond 0.8 units; dead
	/// characters are not filtered out here. Zombies deal 10 in maze and drop-out modes and 40
	/// elsewhere, others 15; offline the hit applies directly, online it goes to NetGame.
	/// </summary>
	private void doMeleeDamage()
	{
		// Starts at 100 so the first candidate within the 2.5 limit always becomes the target.
		float nearestDist = 100;
		Character target = null;

		for ( int i = 0; i < Character.chars.Count; i++ )
		{
			var ch = chars[ i ];
			
			if ( ch == this )
			{
				continue;
			}
			
			Vector3 toTarget = ch.getEyes() - this.getEyes();
			
			// Rejects targets whose eyes differ by more than 2 units in height, then flattens the
			// vector to the ground plane.
			if ( Mathf.Abs( toTarget.y ) > 2.0f )
			{
				continue;
			}
			
			toTarget.y = 0;
			
			// toTarget is not normalised, so this is distance times the cosine. Example: at 2.0 units a
			// target must lie within about 72 degrees of forward.
			float forwardDot = Vector3.Dot( toTarget, this.transform.forward );
			
			float dist = toTarget.magnitude;
					
			if ( dist > 2.5f )
			{
				continue;
			}
			
			// Within 0.8 units any direction is accepted, so a character pressed against the
			// attacker can be hit from behind.
			if ( dist > 0.8f && forwardDot < 0.6f )
			{
				continue;
			}
			
			if ( dist < nearestDist )
			{
				target = ch;
				
				nearestDist = dist;
			}
		}

		if ( target != null )
		{
			int meleeDamageToGive;
			
			if ( this.team == AITeam.Zombies )
			{
				if ( GameMode_Base.aiGameMode == AIGameMode.MazeGame )
				{
					meleeDamageToGive = 10;
				}
				else if ( GameMode_Base.aiGameMode == AIGameMode.DropOutGame )
				{
					meleeDamageToGive = 10; 
				}
				else
				{
					meleeDamageToGive = 40;
				}
			}
			else
			{
				meleeDamageToGive = 15;
			}
		
			if ( NetGame.state == NetGameState.Offline )
			{
				if ( 
					target.applyDamage_offline(
						this,
						meleeDamageToGive,
						ItemType.Fists,
						this.transform.position
					)
				)
				{
					// A fist kill by a non-zombie player adds to KilledWithFists; the kill is
					// credited either way.
					if ( this.myPC != null )
					{
						if ( this.team != AITeam.Zombies )
						{
							System_Main.IncreaseStat( StatCode.KilledWithFists, 1 );
						}
					}
					this.addKill();
				}
			}
			else
			{
				if ( NetGame.Singleton != null )
				{
					NetGame.Singleton.onCharacterHitCharacter(
						this,
						target,
						meleeDamageToGive
					);	
				}
				
			}
			
		}
		
	}

	
	internal bool isQueen()
	{
		if ( this.characterType == CharacterType.Queen )
		{
			return true;
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Chooses the motion source by kind: the navmesh agent's velocity for AI, the idle timer for
	/// network players, and the CharacterController otherwise. The 0.001 squared threshold treats
	/// speeds below about 0.032 units per second as still.
	/// </summary>
	internal bool hasVelocity()
	{
		if ( this.myAI != null )
		{
			if ( this.myAI.agent == null )
			{
				return false;
			}
			
			float sqrSpeed = this.myAI.agent.velocity.sqrMagnitude;
			
			if ( sqrSpeed < 0.0010f )
			{
				return false;
			}

			return true;
		}

		
		if ( this.myNetPlayer != null )
		{
			if ( this.myNetPlayer.timeSinceDeltaBecameZero > 0.25f )
			{
				return false;
			}

			return true;
		}
		
		if ( this.controller == null )
		{
			return false;
		}

		float controllerSqrSpeed = this.controller.velocity.sqrMagnitude;
		
		if ( controllerSqrSpeed < 0.0010f )
		{
			return false;
		}

		return true;

	}



	/// <summary>
	/// Counts registered characters on team t regardless of health.
	/// </summary>
	internal static int countTeamLiveOrDead( AITeam t )
	{
		if ( chars == null )
		{
			return 0;
		}
		
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[ i ].team == t )
			{
				retVal++;
			}
		}

		return retVal;

	}
	
	internal static int countTeamAlive( AITeam t )
	{
		if ( chars == null )
		{
			return 0;
		}
		
		int retVal = 0;

		for ( int i = 0; i < chars.Count; i++ )
		{
			if ( chars[ i ].isAlive() == false )
			{
				continue;
			}
			
			if ( chars[ i ].team == t )
			{
				retVal++;
			}
		}

		return retVal;

	}



	/// <summary>
	/// Hands the body to physics: health is forced to 0, animation and controller are disabled,
	/// non-root ragdoll bodies turn dynamic on the Character layer with the controller's velocity
	/// and enabled colliders, and this component stops updating. A disabled controller, as after a
	/// first call or while seated in a vehicle or turret, returns right after zeroing health. The
	/// local player drops its items to the server and clears its inventory.
	/// </summary>
	internal void startRagdollMode()
	{
		this.health = 0;
		
		CharacterAnimator charA = this.GetComponent<CharacterAnimator>();

		if ( this.controller != null )
		{
			if ( this.controller.enabled == false )
			{
				return;
			}
		}

		charA.enabled = false;
		
		Animator a = this.GetComponent<Animator>();
		{
			a.enabled = false;
		}


		if ( this.controller != null )
		{
			this.controller.enabled = false;
		}
		
		for ( int i = 0; i < this.ragdollBodies.Length; i++ )
		{
			Rigidbody rb = this.ragdollBodies[ i ];
			
			if ( rb == null )
			{
				continue;
			}
			
			if ( rb.gameObject == this.gameObject )
			{
				continue;
			}
			
			{
				rb.isKinematic = false;
				
				rb.gameObject.layer = LayerMask.NameToLayer( "Character" );
				
				rb.angularVelocity = Vector3.zero;
				
				if ( this.controller != null )
				{
					rb.velocity = this.controller.velocity;
				}

				Collider[] cols = rb.gameObject.GetComponents<Collider>();
				
				foreach ( Collider col in cols )
				{
					col.enabled = true;
				}
			}
		}

		this.enabled = false;

		
		if ( this.bLocalPlayer )
		{
			this.myPC.sendAllItemsDropToServer();
		
			System_Inventory.singleton.deleteAllIventorySlots();	
		}
	}

	/// <summary>
	/// Collects ragdoll bodies from the first child, so the rig must be child 0, then registers
	/// this instance in chars.
	/// </summary>
	private void Awake()
	{
		this.ragdollBodies = this.transform.GetChild( 0 ).GetComponentsInChildren<Rigidbody>();

		this.addons = this.GetComponent<CharacterAddons>();
		
		chars.Add( this );
	}
	
	public void SetSkin(int id) {
		CharacterFullBodySkins skin = this.GetComponent<CharacterFullBodySkins>();
		if ( skin != null ) {
			skin.SetSkin(id);
		}
	}
	

	/// <summary>
	/// Toggles materials named KnucklesMat... between the zone shader with white at 0xA3/255 alpha
	/// (about 64%) and the lit matcap shader with plain white, on rigs without the bb_male_Spine
	/// bone that have a CharacterFullBodySkins. Renderer.materials returns per-renderer copies, so
	/// the shared asset is untouched.
	/// </summary>
	public void SetTransparencyMode(bool state) {
		Shader zoneShader = Shader.Find("NB/Zone");
		Shader litShader = Shader.Find("MatCap/Vertex/Textured Lit");
		
		if ( null == this.transform.FindDeepChild( "bb_male_Spine" )  ) {
		CharacterFullBodySkins skin = this.GetComponent<CharacterFullBodySkins>();
		if ( skin != null ) {

			// change render type
			foreach (SkinnedMeshRenderer rend in this.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				Material[] mats = rend.materials;
				for (int mati=0;mati<mats.Length;mati++) 
				{
					Material mat = mats [mati];
					if (mat.name.StartsWith ("KnucklesMat")) {
						if (state) {
							mat.shader = zoneShader;
							Color c = Color.white;
							c.a = 0xA3 / 255.0f;
							mat.SetColor ("_Col", c);
						} else {
							mat.shader = litShader;
							mat.color = Color.white;
						}
					}
					mats [mati] = mat;
				}
				rend.materials = mats;
			}
		}
		}
	}
	

	/// <summary>
	/// Reapplies the look for the current team across rig types: saved blocky model for the player,
	/// TABS team colours, online zombie or saved skins, blocky clothes colours, per-team textures
	/// on KnucklesMat materials, and the saved skin for the local player in solo-style modes.
	/// Online games that are neither zombie nor team games return after the saved skin, skipping
	/// the rest.
	/// </summary>
	public void setupSkinForTeamIfRequired()
	{
		if ( myPC != null )
		{
			if ( CurrentProjectType.type == ProjectType.BlockyBattleRoyale )
			{
				var blockyChar = this.GetComponent<BlockyCharacter>();
				
				if ( blockyChar != null )
				{
					blockyChar.setModelAndSkinColorFromPrefs();
				}
			}
		}
		
		if ( CurrentProjectType.type == ProjectType.TABSBattleRoyale )
		{
			this.setTeamColors();
		}
		
		
		if ( NetGame.state != NetGameState.Offline )
		{
			if ( NetGame.isZombieGame() )
			{
				if ( team == AITeam.Zombies )
				{
					this.SetSkin( 2 );
				}
				else
				{
					this.SetSkin( 0 );
				}
			}
			else if ( ! NetGame.isTeamGame() )
			{
				if ( myPC != null )
				{
					this.SetSkin( System_SimplyData.GetInt( "skin_id" ) );
				}
				
				return;
			}
		}
		
		{
			var charModel = this.GetComponent<BlockyCharacter>();
			
			if ( charModel != null )
			{
				if ( team == AITeam.Reds )
				{
					charModel.setZombieState( false );
					charModel.setClothesColor( Color.red );
				}
				else if ( team == AITeam.Blues )
				{
					charModel.setZombieState( false );
					charModel.setClothesColor( Color.blue );
				}
				else if ( team == AITeam.Zombies )
				{
					charModel.setZombieState( true );
				}
			}
		}
		
		if ( null == this.transform.FindDeepChild( "bb_male_Spine" )  )
		{
		
		var skin = this.GetComponent<CharacterFullBodySkins>();
		if ( skin != null )
		{
		
				// change textures
			foreach (SkinnedMeshRenderer rend in this.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				Material[] mats = rend.materials;
				for (int mati=0;mati<mats.Length;mati++) {
					Material mat = mats[mati];
					if (mat.name.StartsWith("KnucklesMat") ) {
						// The material is cloned before its texture changes, so the new texture
						// goes onto a fresh copy.
						mat = Material.Instantiate(mat);


						AITeam textureTeam;
						
						
						// In maze and drop-out modes the texture ignores the real team: zombies
						// look like zombies, the player uses the Reds texture and all others
						// Blues.
						if ( GameMode_Base.aiGameMode == AIGameMode.MazeGame ||
							GameMode_Base.aiGameMode == AIGameMode.DropOutGame 
						)
						{
							if ( this.team == AITeam.Zombies )
							{
								textureTeam = AITeam.Zombies;
							}
							else if ( this.myPC != null )
							{
								textureTeam = AITeam.Reds;
							}
							else
							{
								textureTeam = AITeam.Blues;
							}
						}
						else
						{
							textureTeam = this.team;
						}
						
						mat.mainTexture = skin.pickTextureForTeam(textureTeam);
					}
					mats[mati] = mat;
				}
				rend.materials = mats;
			}
		}
		}
		
		// Zombie players keep the zombie look; other local players in these modes wear their saved
		// skin, overriding the team textures set above.
		if ( this.bLocalPlayer )
		{
			if (
				GameMode_Base.aiGameMode == AIGameMode.Deathmatch
				|| GameMode_Base.aiGameMode == AIGameMode.AllVsPlayer 
				|| GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer 
				|| GameMode_Base.aiGameMode == AIGameMode.DropOutGame 
				|| GameMode_Base.aiGameMode == AIGameMode.TankAttack 
				|| GameMode_Base.aiGameMode == AIGameMode.MazeGame
				|| GameMode_Base.aiGameMode == AIGameMode.Arena
			)
			{
				if ( this.team != AITeam.Zombies )
				{
					SetSkin( System_SimplyData.GetInt( "skin_id" ) );
				}
			}
		}
		
	}
	
	/// <summary>
	/// Any non-zero index freezes horizontal movement in Update until stopCustomAnim resets it to
	/// 0.
	/// </summary>
	internal void startCustomAnim(
		int animIndex
	)
	{
		this.customAnimIndex = animIndex;
	}

	internal void stopCustomAnim()
	{
		this.customAnimIndex = 0;
	}

	/// <summary>
	/// Winds the mode down by cutting the remaining time to at most half a second rather than zero;
	/// a shorter remaining time is left alone. updateSpecialConditions then lets it expire and
	/// shows the end notice.
	/// </summary>
	internal void stopFlyingMode()
	{
		const float endingTime = 0.5f;
		if ( this.remainingFlyingModeTime > endingTime )
		{
			this.remainingFlyingModeTime = endingTime;
		}
	}

	
	/// <summary>
	/// Same half-second wind-down for invisibility; updateSpecialConditions restores opaque
	/// materials when the timer runs out.
	/// </summary>
	internal void stopInvisibleMode()
	{
		float endingTime 		= 0.5f;
		if ( this.remainingInvisibleModeTime > endingTime )
		{
			this.remainingInvisibleModeTime 	= endingTime;
		}
	}
	
	/// <summary>
	/// Same half-second wind-down for super jump.
	/// </summary>
	internal void stopJumpMode()
	{
		float endingTime 		= 0.5f;
		if ( this.remainingSuperJumpModeTime > endingTime )
		{
			this.remainingSuperJumpModeTime 	= endingTime;
		}
	}
	
	/// <summary>
	/// Same half-second wind-down for super speed.
	/// </summary>
	internal void stopSpeedMode()
	{
		float endingTime 					= 0.5f;
		
		if ( this.remainingSuperSpeedModeTime > endingTime )
		{
			this.remainingSuperSpeedModeTime 	= endingTime;
		}
		
	}

	/// <summary>
	/// Configures ragdoll joints, caches components and the shootable mask, respawns in place (with
	/// a parachute only if one exists already), settles the controller on the ground, applies team
	/// colours and skins, gives zombies their health, sets whether water kills, and builds the name
	/// label. Controller, input and animator are cached before handleRespawn, which uses them.
	/// </summary>
	private void Start()
	{
		Joint[] joints =  this.gameObject.GetComponentsInChildren<Joint>();
		foreach (var joint in joints)
		{
			// Preprocessing off and projection on for every joint, so joints that drift apart are
			// pulled back toward their constraints.
			joint.enablePreprocessing = false;
				
			if (joint is CharacterJoint)
			{
				var charJoint = joint as CharacterJoint;
				charJoint.enableProjection = true;
			}
			
			if (joint is ConfigurableJoint)
			{
				var charJoint = joint as ConfigurableJoint;
				charJoint.projectionMode = JointProjectionMode.PositionAndRotation;
			}
		}

			
		this.addons = this.GetComponent<CharacterAddons>();
		
		shootableMaskInteger = LayerMask.GetMask( shootableMaskStr );


		// Awake already added this instance; the check prevents a second entry.
		if ( chars.IndexOf( this ) == -1 )
		{
			chars.Add( this );
		}

		this.ca = this.GetComponent<CharacterAnimator>();

		this.controller = this.GetComponent<CharacterController>();


		this.inp =  this.GetComponent<CharacterInput>();
		
		handleRespawn( this.parachute != null, false );


		if ( GameMode_Base.Singleton != null )
		{
			GameMode_Base.Singleton.refreshPlayerCounts();
		}
		
		if ( this.controller != null )
		{
			// Twenty 10-unit downward moves; CharacterController.Move stops at collisions, so this
			// settles the character on whatever lies within 200 units below.
			for ( int i = 0; i < 20; i++ )
			{
				this.controller.Move( Vector3.up * -10 );
			}
		}
		
		if ( NetGame.state == NetGameState.Offline )
		{
			if (
				GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch 
				|| GameMode_Base.aiGameMode == AIGameMode.DefendBeach 
			)
			{
			this.setTeamColors();	
			}
		}
		
		
		this.setZombieSkinIfNeeded();
		this.setupSkinForTeamIfRequired();

		if ( this.team == AITeam.Zombies )
		{
			this.setupHealth( ZOMBIE_HEALTH );
		}
		
		onHealthChange();
		
		
		// Water kills in the WorldTest map and always in Arena; updateZoneDamage reads this flag.
		bKillUnderWater = Scene_Play.requestedMapName == "WorldTest";
		
		if ( GameMode_Base.aiGameMode == AIGameMode.Arena )
		{
			bKillUnderWater = true;
		}
		
		this.setupDebugText();
	}

	/// <summary>
	/// First registered character with an AI, dead or alive, or null.
	/// </summary>
	internal static Character getFirstAI()
	{
		for ( int i = 0; i < Character.chars.Count; i++ )
		{
			CharacterAI ai = Character.chars[ i ].myAI;
			
			if ( ai != null )
			{
				return Character.chars[ i ];
			}
		}

		return null;
	}
	

	private void OnDestroy()
	{
		chars.Remove( this );
	}


	/// <summary>
	/// Invoked 0.5 s after a grenade attack begins; it hides the held grenade, and onThrowAnimDone
	/// later destroys it and returns to NoWeapon.
	/// </summary>
	public void detachAndThrowGrenade()
	{
		Core.DebugLog( "Detaching grenade from hand!" );
		if ( this.curWeapon != null )
		{
			this.curWeapon.gameObject.active = false;
		}

	}

	public string getWeaponName()
	{
		if ( this.curWeapon == null )
		{
			return "None";
		}
		
		return this.curWeapon.uiName;
	}
	
	
	/// <summary>
	/// Records a jump for the next Update and resets the player's AFK timer; the flag is cleared at
	/// the end of that Update whether or not the jump happened.
	/// </summary>
	public void onButtonJump()
	{
		if ( this.myPC != null )
		{
			myPC.afkTime = 0;
		}
		
		
		this.bJumpFlag = true;
	}

	public void onButtonAttack()
	{
	}


	/// <summary>
	/// Standing up is always allowed; crouching is refused while sprinting.
	/// </summary>
	public void toggleCrouch()
	{

		if ( isSprinting() )
		{
			if ( this.bCrouch == false )
			{
				// cannot crouch while sprinting!
				return;
			}
		}
		
		{
			this.bCrouch = ! this.bCrouch;
		}
	}


	internal bool isInArmedVehicle()
	{
		if ( this.currentVehicle == null )
		{
			return false;
		}
		
		if ( this.currentVehicle.isArmed()  )
		{
			return true;
		}
		
		
		return false;
		
		
	}

	/// <summary>
	/// Fixed switches read by doFiring: auto-reload is on, so an empty clip requests a reload, and
	/// semi-auto is off, so the attack-change gate never blocks a shot.
	/// </summary>
	public bool isAutoReloadEnabled()
	{
		return true;
	}
	
	public bool isSemiAutoEnabled()
	{
		return false;
	}
	
	
	private void ejectShell(
		Ray r
	)
	{
	}
	
	
	/// <summary>
	/// Builds the firing ray: from the muzzle along its right axis, or from a position and
	/// direction saved on a FixedMuzzlePosition when present; with no muzzle, from the weapon along
	/// its right axis, or from the character along its forward axis.
	/// </summary>
	public Ray getMuzzleRay(
		Transform muzzle
	)
	{
		Ray r;
		
		if ( muzzle == null )
		{
			///////////////////////////
			if ( this.curWeapon == null )
			{
				r = new Ray( this.transform.position, transform.forward );
			}
			else
			{
				r = new Ray( ( this.curWeapon.transform.position ), curWeapon.transform.right );
			}
			///////////////////////////
			
		}
		else
		{
			FixedMuzzlePosition fixedSavedMuzzle = muzzle.GetComponent<FixedMuzzlePosition>();
			
			if ( fixedSavedMuzzle == null )
			{
				r = new Ray( muzzle.position, muzzle.right );
			}
			else
			{
				r = new Ray(  fixedSavedMuzzle.savedPosition, fixedSavedMuzzle.savedRight );
			}
		}


		return r;
	}


	/// <summary>
	/// Vehicle bots defer to their vehicle AI; otherwise any health above zero is alive, so a burn
	/// leaving 0.01 still counts.
	/// </summary>
	internal bool isAlive()
	{
		if ( this.myAIVeh != null )
		{
			return this.myAIVeh.isAlive();
		}
		
		if ( health <= 0 )
		{
			return false;
		}
	
		return true;
	}

	// squared
	private static float getCamDistToPointSQUARED(
		Vector3 p
	)
	{
		// Needs a main camera; the squared result is compared against maxFxDistSq.
		Vector3 dir = Camera.main.transform.position - p;
				
		return dir.sqrMagnitude;
	}
	

	/// <summary>
	/// Fires one shot of curWeapon, which must be set: the local player first spends a round from
	/// the active slot, then the shot resolves as a rocket, four flamer rays, or raycast pellets.
	/// Hits on vehicles, characters and buildables apply offline or go through NetGame online.
	/// Afterwards it flashes the muzzle, records the attack counter, and notifies the player
	/// controller, audio and AI manager.
	/// </summary>
	public void doFiring()
	{
		if ( NetGame.state != NetGameState.Offline &&
			NetGame.gameType == MultiGameType.NOFIGHTING )
		{
			return;
		}
		
		// Semi-auto gate: the shot needs the attack counter to have changed since the last shot,
		// which happens on release. Turret users bypass it.
		if ( 
			this.usingTurret == null &&
			curWeapon.bSemiAuto &&
			this.isSemiAutoEnabled()
		)
		{
			if ( this.attackChangeCounter == this.lastAttackChangeCount )
			{
				return;
			}
		}
		
		if ( bLocalPlayer )
		{
			
		SlotType slotType = System_Characters.getActiveSlotType();

		InventorySlot ivItem = System_Inventory.singleton.getInventorySlotOfSlotType(
			slotType
		);

		// A null slot skips ammo accounting and fires anyway; an empty one requests a reload,
		// plays a dry fire and returns before any cooldown starts.
		if ( ivItem != null )
		{
			if ( ivItem.count == 0 )
			{
				if ( isAutoReloadEnabled() )
				{
					this.myPC.requestReload();
				}

				this.chrAudio.OnDryFireShoot(bLocalPlayer, getCurWeaponItemType(), this.curWeapon);

				return;
			}

			ivItem.count--;
			System_Inventory.singleton.onInventoryModified();
		}
		
		System_Characters.Trigger_OnLocalPlayerFire( slotType );
		}

		timeUntilNextAttack = curWeapon.fireRate;

		//////////////////////
		// muzzles...
		Ray camRay;
		{
			Ray muzzleRay = getMuzzleRay(this.curWeaponMuzzle);
			
			if ( this.myPC != null && bLocalPlayer )
			{
				// The player aims through the screen centre; everyone else aims along the muzzle
				// ray.
				camRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));
			}
			else
			{
				camRay = muzzleRay;
			}

			if ( curWeapon.ammoType == ItemType.Ammo_Rocket )
			{
				Ray rocketRay = new Ray();
				
				// The rocket starts 0.2 units behind the muzzle and is steered toward what the
				// camera ray hits, or toward a point 100 units along it, so it converges on the
				// aim point.
				rocketRay.origin = muzzleRay.origin - muzzleRay.direction * 0.2f;
				
				RaycastHit hit;
				
				int maskInt = LayerMask.GetMask( shootableMaskStr );
				
				bool bCamRayHit = Physics.Raycast( camRay, out hit, 9999, maskInt );
				
				Vector3 bulletTarget = camRay.origin + camRay.direction * 100;
				
				if ( bCamRayHit )
				{
					Vector3 toAimPoint =  hit.point - rocketRay.origin;
					
					rocketRay.direction =  toAimPoint.normalized;
				}
				else
				{
					Vector3 toAimPoint =  bulletTarget - rocketRay.origin;
					
					rocketRay.direction = toAimPoint.normalized;
				}

				bool bTooClose;
				

				if ( bCamRayHit is false )
				{
					bTooClose = false;
				}
				else
				{
					float dist = hit.distance;
						
					// A camera hit nearer than 5 units marks the rocket shot as too close.
					if ( dist < 5 )
					{
						bTooClose = true;
					}
					else
					{
						bTooClose = false;
					}
				}
				
				WeaponManager.Singleton.doRocketAttack( rocketRay, this, bTooClose );
			
			}
			else if ( curWeapon.ammoType == ItemType.Ammo_Flamer )
			{
				// Flamer: the ray starts at the muzzle, and for a player its direction is three
				// parts muzzle plus one part camera aim. Four rays fan left, right, up and down;
				// the random forward scale of 4 to 8 sets the spread, a larger scale giving a
				// narrower cone.
				Ray flameRay = camRay;
				
				camRay = muzzleRay;
				
				if ( this.myPC != null )
				{
					camRay.direction = camRay.direction * 3 + flameRay.direction;
				}

				curWeapon.showFlamerEmitter();
				
				Vector3 moveTurnLeft = Vector3.Cross( camRay.direction, Vector3.up );
				
				Vector3 moveTurnUp = Vector3.Cross( camRay.direction, moveTurnLeft );

				int rnd = UnityEngine.Random.RandomRange( 4, 9 );

				doFlamerRay( camRay.origin, camRay.direction * rnd + moveTurnLeft );
				
				doFlamerRay( camRay.origin, camRay.direction * rnd - moveTurnLeft );
				
				doFlamerRay( camRay.origin, camRay.direction * rnd + moveTurnUp );
				
				doFlamerRay( camRay.origin, camRay.direction * rnd - moveTurnUp );
			}
			else
			{
				// Pellets per shot: 12 for the shotgun, 2 for the turret gun, 1 otherwise; each
				// pellet is its own raycast with its own damage.
				int pelletCount = 1;
				
				if ( curWeapon.itemType == ItemType.WP_Shotgun )
				{
					pelletCount = 12;
				}
				
				if ( curWeapon.itemType == ItemType.WP_Turret1 )
				{
					pelletCount = 2;
				}
				
				for ( int pellet = 0; pellet < pelletCount; pellet++ )
				{
					int damage  = curWeapon.damage;
					
					// AI snipers deal half damage in SnipersAllVsPlayer and a quarter elsewhere,
					// at least 1; integer division turns 90 into 45 or 22.
					if ( myAI != null )
					{
						if ( curWeapon.itemType == ItemType.WP_Sniper )
						{
							if ( GameMode_Base.aiGameMode == AIGameMode.SnipersAllVsPlayer )
							{
								damage  /= 2;
							}
							else
							{
								damage  /= 4;
							}
							
							if ( damage <= 0 )
							{
								damage = 1;
							}
						}
					}

										
					RaycastHit hit;
										
					Ray pelletRay;
					
					if ( curWeapon.itemType == ItemType.WP_Shotgun )
					{
						pelletRay = new Ray();
						pelletRay.origin = camRay.origin;
						pelletRay.direction = camRay.direction;
											
						// Spread is added along two axes perpendicular to the aim, up to 0.12 each
						// for the shotgun; Ray normalises the direction on each assignment.
						Vector3 moveRight = Vector3.Cross( 
							Vector3.up,  
							camRay.direction 
						);
											
						Vector3 moveUp = Vector3.Cross (   
							moveRight, 
							camRay.direction 
						);
											
					
						float range = 0.12f;
											
						pelletRay.direction += moveRight * UnityEngine.Random.RandomRange( -range, +range );
						pelletRay.direction += moveUp * UnityEngine.Random.RandomRange( -range, +range );
					}
					else if ( curWeapon.itemType == ItemType.WP_Turret1 )
					{
						pelletRay = new Ray();
						
						pelletRay.origin = camRay.origin;
						pelletRay.direction = camRay.direction;
											
						Vector3 moveRight = Vector3.Cross( 
							Vector3.up,  
							camRay.direction 
						);
											
						Vector3 moveUp = Vector3.Cross (   
							moveRight, 
							camRay.direction 
						);
											
					
						// The turret gun uses a tighter 0.025 per axis.
						float range = 0.025f;
											
						pelletRay.direction += moveRight * UnityEngine.Random.RandomRange( -range, +range );
						pelletRay.direction += moveUp * UnityEngine.Random.RandomRange( -range, +range );
					}
					else
					{
						pelletRay = camRay;
					}
					
					float maxFxDistSq = 0;

					// maxFxDistSq is a squared distance. Hit effects show within about 141 units of the
					// camera for the local player and about 45 for others.
					if ( bLocalPlayer )
					{
						maxFxDistSq = 20000;
					}
					else
					{
						maxFxDistSq = 2000;
					}
					
					// Bullets use the cached mask and reach 9999 units. Layer 15 is looked up for
					// a Vehicle, layer 20 for a Character, BuildSystem.layer_buildable for a
					// Buildable; anything else only gets an impact effect.
					bool bHit = Physics.Raycast( pelletRay, out hit, 9999, shootableMaskInteger );
					if ( bHit == true )
					{
						// vehicle hit
						if (hit.collider.gameObject.layer == 15 )
						{
							Vehicle veh = hit.collider.GetComponent<Vehicle>();
							
							if ( veh != null )
							{
								if ( NetGame.state == NetGameState.Offline )
                                {
                                    veh.applyDamage_offline( this, damage, getCurWeaponItemType() );
                                }
                                else
                                {
                                    NetGame.OnLocalPlayerHitVehicle( veh, damage, getCurWeaponItemType() );
                                }

							}

							
							// Impact effects are skipped when the hit is farther from the camera
							// than maxFxDistSq allows.
							if ( getCamDistToPointSQUARED( hit.point ) < maxFxDistSq )
							{
								WeaponManager.Singleton.doFX_BulletHit( hit.point, hit.normal, false );
							}
						}
						else if ( hit.collider.gameObject.layer == 20 )
						{
							Character ch = hit.collider.gameObject.GetComponentInParent<Character>();
							
							if ( ch != this && ch != null )
							{
								if ( NetGame.state == NetGameState.Offline )
								{
									// Offline helmet check: for the listed bullet weapons, a hit
									// within 0.3 units of head-bone height on a helmeted character
									// does no damage and costs the helmet 10 points. At zero or
									// below, the local player's head slot is deleted with a
									// notice, or a bot's helmet is removed.
									bool bHelmet = false;
									
									CharacterAnimator ch_anim = ch.ca;
									
									if ( ch_anim != null )
									{
										if ( ch_anim.curHelmet != null )
										{
											if ( ch_anim.bone_head != null )
											{
												if (
													curWeapon.itemType == ItemType.WP_Ak47 ||
													curWeapon.itemType == ItemType.WP_G36 ||
													curWeapon.itemType == ItemType.WP_HeavyMachineGun ||
													curWeapon.itemType == ItemType.WP_Makarov  ||
													curWeapon.itemType == ItemType.WP_Revolver
												)
												{
													if (
														Mathf.Abs( ( hit.point - ch_anim.bone_head.transform.position ).y  ) < 0.3f
													)
													{
														damage = 0;
														
														ch_anim.helmetHp -= 10;
														
														ch.chrAudio.OnHelmetHit();
														
														if ( ch_anim.helmetHp <= 0 )
														{
															if( ch.bLocalPlayer )
															{
																var helmetSlot = System_Inventory.singleton.getInventorySlotOfSlotType( SlotType.Head );
																
																if ( helmetSlot != null )
																{
																	System_Inventory.singleton.deleteIventorySlot( helmetSlot );
																	
																	System_HUD.singleton.TriggerFastNotifcation
																	(
																		"Your helmet was destroyed!",
																		string.Empty, 
																		System_HUD.DefaultFastNotifDuration
																	);
																}
															
															}
															else
															{
																ch_anim.setHelmet( ItemType.None );
															}
														}
														
														bHelmet = true;
													}
												}
											}
										}
									}
									
									
									// The flesh sound plays only when no helmet absorbed the shot;
									// a zero-damage helmet hit still goes through
									// applyDamage_offline.
									if ( !bHelmet )
									{
										ch.chrAudio.OnFleshHit( ch.bLocalPlayer );
									}
									
									if ( ch.applyDamage_offline( this, damage,  getCurWeaponItemType(),  hit.point ) )
									{
										this.addKill();
									}
								}
								else
								{
									NetGame.Singleton.onCharacterHitCharacter(
										this,
										ch,
										damage
									);
								}
								
								
								// Online, blood shows at any distance.
								if ( getCamDistToPointSQUARED( hit.point ) < maxFxDistSq || NetGame.state != NetGameState.Offline )
								{
									WeaponManager.Singleton.stream_blood.StreamParticleAt( hit.point, Quaternion.LookRotation( hit.normal )  );
								}
							}
						}
						else if ( hit.collider.gameObject.layer == BuildSystem.layer_buildable )
						{
							if ( getCamDistToPointSQUARED( hit.point ) < maxFxDistSq )
							{
								WeaponManager.Singleton.doFX_BulletHit( hit.point, hit.normal, false );
							}

							// Buildable hits are reported only by the local player and only
							// online; offline they just get the impact effect.
							if ( bLocalPlayer && NetGame.state != NetGameState.Offline )
							{
								Buildable buildable = hit.collider.GetComponentInParent<Buildable>();

								if (buildable != null)
								{
								NetGame.onBuildableHitByLocalPlayer(
									this,
									buildable.netBuildID
								);
								}
							}
						}
						else
						{
							if ( getCamDistToPointSQUARED( hit.point ) < maxFxDistSq )
							{
								WeaponManager.Singleton.doFX_BulletHit( hit.point, hit.normal, false );
							}
						}
						
					}
					
					
				}
			}
		}

		// Every weapon but the flamer shows its muzzle object for 0.15 s through a HideAfterTime
		// component added on first use.
		if ( curWeapon.ammoType != ItemType.Ammo_Flamer && curWeaponMuzzle != null)
		{
		
			HideAfterTime hideMuzzle;
			
			hideMuzzle = curWeaponMuzzle.GetComponent<HideAfterTime>();
			
			if ( hideMuzzle == null )
			{
				hideMuzzle = curWeaponMuzzle.gameObject.AddComponent<HideAfterTime>();
			}
			
			hideMuzzle.timeToHide = 0.15f;
			
			curWeaponMuzzle.gameObject.active = true;
		}

		// Stored so the semi-auto gate can tell when attack has been released since this shot.
		lastAttackChangeCount = this.attackChangeCounter;

		if ( this.myPC != null )
		{		
			this.myPC.OnShoot( this, camRay , this.curWeapon );

		}
		
		this.chrAudio.OnShoot(true, curWeapon.itemType, this.curWeapon);
		
		if ( System_AI.aiMgr != null )
		{
			System_AI.aiMgr.OnCharacterShoot( 
				this, camRay, this.curWeapon
			);
		}
		
	}

	
	/// <summary>
	/// Burn state: seconds left and who gets the kill; updateCharacterBurning deals 0.5 damage per
	/// second while time remains.
	/// </summary>
	private float					burningDamage_timeLeft		= 0;
	private Character				burningDamage_inflictor		= null;
	
	
	internal bool isBurning()
	{
		if ( this.burningDamage_timeLeft > 0 )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Players are never stunned by fire; other characters are while burning.
	/// </summary>
	internal bool isStunnedBurning()
	{
		if ( this.myPC != null )
		{
			return false;
		}
		
		if ( this.burningDamage_timeLeft > 0 )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Casts one 14-unit ray; a character hit on layer 20 starts burning with this attacker
	/// credited, its burn time grows by 1 s with a 2 s floor, its fire effect shows, and it takes 2
	/// damage. Example: 0.5 s left becomes 2 s; 3 s becomes 4 s. Damage lands only offline, since
	/// applyDamage_offline returns false online.
	/// </summary>
	void doFlamerRay(
		Vector3 origin,
		Vector3 direction
	)
	{
		int damagePerRay = 2;
		
		Ray r;
		r = new Ray( origin, direction.normalized );
		RaycastHit hit;
	
		int maskInt = LayerMask.GetMask( shootableMaskStr );
		const float flamerRayDistance = 14f;
		
		bool bHit = Physics.Raycast( r, out hit, flamerRayDistance, maskInt );
			
		if ( ! bHit )
		{
			return;
		}
			
		if ( hit.collider == null )
		{
			return;
		}
				
			
		GameObject go = hit.collider.gameObject;
	
		// Check if we hit a character
		if ( go.layer == 20 )
		{
			///
			Character ch = hit.collider.gameObject.GetComponentInParent<Character>();
			
			if ( ch != null )
			{
				ch.burningDamage_inflictor = this;
				ch.burningDamage_timeLeft ++;
				
				float minBurnTime = 2f;
				if ( ch.burningDamage_timeLeft < minBurnTime )
				{
					ch.burningDamage_timeLeft = minBurnTime;
				}
				
				ch.allocBurningFire();
				
				if ( ch.applyDamage_offline( this, damagePerRay, getCurWeaponItemType(), this.transform.position ) )
				{
					if ( this.myPC != null )
					{
						System_Main.IncreaseStat( StatCode.BurnedEnemies, 1 );
					}
					this.addKill();
				}	
			}
		}
		
	}
	
	/// <summary>
	/// Creates the fire effect once, parented at the character's origin, and afterwards only
	/// reactivates it; updateCharacterBurning hides it when the burn ends.
	/// </summary>
	void allocBurningFire()
	{
		if ( burning_fire == null )
		{
			if ( WeaponManager.Singleton != null )
			{
				if ( WeaponManager.Singleton.pfb_fire1 != null )
				{
					burning_fire = Instantiate( WeaponManager.Singleton.pfb_fire1 );
				
					burning_fire.transform.SetParent( this.transform );
					
					burning_fire.transform.localPosition  = new Vector3( 0, 0, 0 ); 
					burning_fire.transform.localRotation  = Quaternion.identity; 
					
					
				}
			}
		}
		
		if ( burning_fire != null )
		{
			burning_fire.active = true;
		}
		
	}
		


	/// <summary>
	/// Destroys joints immediately first, since a Joint requires its Rigidbody, then disables and
	/// destroys each ragdoll body's colliders and the body itself, and nulls the array;
	/// applyRagdollForce tolerates the null array.
	/// </summary>
	internal void removeRagdoll()
	{
		foreach ( var j in this.GetComponentsInChildren<Joint>() )
		{
			GameObject.DestroyImmediate( j );
		}
			
		for ( int i = 0; i < ragdollBodies.Length; i++ )
		{

			if ( this.ragdollBodies[ i ] == null )
			{
				continue;
			}
			
			GameObject go = this.ragdollBodies[ i ].gameObject;

			var cols = go.GetComponents<Collider>();
				
			for ( int j = 0; j < cols.Length; j++ )
			{
				cols[ j ].enabled = false;
				
				GameObject.Destroy( cols[ j ] );
			}
					
			this.ragdollBodies[i].isKinematic = true;
					
			GameObject.Destroy( this.ragdollBodies[ i ] );
		}
		
		this.ragdollBodies = null;
	}

	/// <summary>
	/// Same joint-first order, then destroys every child rigidbody except the root's and every
	/// collider except the CharacterController.
	/// </summary>
	public void removeRigidBodiesAndColliders()
	{
		foreach ( var j in this.gameObject.GetComponentsInChildren<Joint>() )
		{
			GameObject.DestroyImmediate( j );
		}

		{
		var rbs = this.gameObject.GetComponentsInChildren<Rigidbody>();
		
		for ( int i = 0; i < rbs.Length; i++ )
		{
			if ( rbs[ i ].gameObject == this.gameObject )
			{
				continue;
			}
			
			GameObject.Destroy( rbs[ i ] );
		}
		
			
		var cols = this.gameObject.GetComponentsInChildren<Collider>();

		for ( int j = 0; j < cols.Length; j++ )
		{
			if ( cols[ j ] is CharacterController )
			{
				continue;
			}
			
			GameObject.Destroy( cols[ j ] );
		}
		
		}
		
	}

	internal GameObject getVehicleGameObject()
	{
		if ( this.currentVehicle == null )
		{
			return null;
		}

		return this.currentVehicle.gameObject;
	}

	/// <summary>
	/// Offline damage entry point. Returns false when the hit is ignored (online, vehicle bots,
	/// self, leader and follower pairs, per-mode friendly fire, already dead, absorbed by a
	/// vehicle, skipped by difficulty) or leaves the victim alive. Returns true only when this hit
	/// kills or, in zombie games, infects a non-zombie, so the caller credits the attacker. Damage
	/// is scaled by difficulty, weapon, mode and ammo before subtraction.
	/// </summary>
	public bool applyDamage_offline(
		Character attacker,
		float dmg,
		ItemType atkWpn,
		Vector3 hitPoint
	)
	{
		if ( NetGame.state != NetGameState.Offline )
		{
			return false;
		}
		
		// if is bot
		if ( this.myAIVeh != null )
		{
			return false;
		}
		
		if ( this == attacker )
		{
			return false;
		}

		// Zone damage reaches the AI before any filtering, so a bot reacts even if the hit is
		// later ignored.
		if ( atkWpn == ItemType.Zone )
		{
			if ( this.myAI != null )
			{
				this.myAI.onZoneDamageTaken( dmg );
			}
		}

		if ( this.myAI != null )
		{
			if ( attacker != null )
			{
				if ( this.myAI.myLeader == attacker )
				{
					return false;
				}
			}
		}

		// Easy and Medium halve damage to the player, at least 1, except a zombie player on
		// Medium. Example: 15 becomes 7.5 and 1.5 becomes 1; zero stays zero.
		if ( this.myPC != null )
		{
			if ( DifficultyManager.difficulty == Difficulty.Easy ||
				 DifficultyManager.difficulty == Difficulty.Medium )
			{
				bool doReduceDamage = true;
				
				if ( this.team == AITeam.Zombies )
				{
					if ( DifficultyManager.difficulty == Difficulty.Medium )
					{
						doReduceDamage = false;
					}
				}
				
				if ( doReduceDamage )
				{
				
					if ( dmg > 0 )
					{
						dmg /= 2;
				
						if ( dmg < 1 )
						{
							dmg = 1;
						}
					}
				}
			}
		}
		
		//flamer
		if ( this.myPC != null )
		{
			// Further player protection: flamer damage divided by 4 on Easy or 3 otherwise,
			// bazooka scaled by 0.25 on Easy or 0.75 on Medium, each floored at 0.125. Example: a
			// 2-point flamer ray on Easy is halved to 1, then divided to 0.25.
			if ( atkWpn == ItemType.WP_Flamer )
			{
				if ( DifficultyManager.difficulty == Difficulty.Easy )
				{
					dmg /= 4;
				}
				else
				{
					dmg /= 3;
				}

				if ( dmg < 0.125f )
				{
					dmg = 0.125f;
				}
			}

			if ( atkWpn == ItemType.WP_Bazooka )
			{
				if ( DifficultyManager.difficulty == Difficulty.Easy )
				{
					dmg *= 0.25f;
				}
				else if ( DifficultyManager.difficulty == Difficulty.Medium )
				{
					dmg *= 0.75f;
				}

				if ( dmg < 0.125f )
				{
					dmg = 0.125f;
				}
			}
		}


		// A player is never hurt by its own followers.
		if(
			this.myPC != null &&
			attacker != null &&
			attacker.myAI != null &&
			attacker.myAI.myLeader == this
		)
		{
			return false;
		}
			
		// Bazooka hits on zombies deal five times damage in drop-out, maze and arena modes.
		if ( this.team == AITeam.Zombies )
		{
			if ( atkWpn == ItemType.WP_Bazooka )
			{
				if ( 
					GameMode_Base.aiGameMode == AIGameMode.DropOutGame 
					 || GameMode_Base.aiGameMode == AIGameMode.MazeGame 
					  || GameMode_Base.aiGameMode == AIGameMode.Arena
				)
				{
					dmg *= 5;
				}
			}
		}
			
		// Zombies never hurt each other, even with Tank damage.
		if ( 
			attacker != null &&
			attacker.team == this.team
		)
		{
			if ( this.team == AITeam.Zombies )
			{
				return false;
			}
		}
		
		
		
		// Tank damage skips these per-mode friendly-fire rules; in the maze the attacking AI's
		// shouldAttackOther decides instead of teams.
		if ( atkWpn != ItemType.Tank )
		{
			if ( 
				GameMode_Base.aiGameMode == AIGameMode.TeamDeathMatch 
				
				|| GameMode_Base.aiGameMode == AIGameMode.DefendBeach
				|| GameMode_Base.aiGameMode == AIGameMode.TankAttack
			)
			{
				if ( 
					attacker != null &&
					attacker.team == this.team
				)
				{
					return false;
				}
			}

			if ( GameMode_Base.isZombieGame() )
			{
				if (
					attacker != null &&
					attacker.team == this.team
				)
				{
					return false;
				}
			}
			
			if ( GameMode_Base.aiGameMode == AIGameMode.MazeGame )
			{
				if (
						attacker != null &&
						attacker.myAI != null &&
						attacker.myAI.shouldAttackOther( this ) == false
					)
					{
						return false;
					}
			}
			
			if ( GameMode_Base.aiGameMode == AIGameMode.DropOutGame )
			{
				if ( 
						attacker != null &&
						attacker.team == this.team
					)
					{
						return false;
					}
			}
			
		}
		
		// The rule needs both sides to be AI, so damage from or to the player still passes in
		// these modes.
		if (
				GameMode_Base.aiGameMode == AIGameMode.Arena ||
				GameMode_Base.aiGameMode == AIGameMode.BaseBuilding ||
				GameMode_Base.aiGameMode == AIGameMode.ParachutesAttack
				)
		{
			// bots don't hurt each other, except queens
			if (
				this.myAI != null &&
				attacker != null &&
				attacker.myAI != null
				&&
				!this.isQueen()
				&&
				!attacker.isQueen()
				)
				{
					return false;
				}
			
		}
		
		
		
		// Dead characters ignore further hits; everything above still ran for them, including the
		// zone callback.
		if ( this.health <= 0 )
		{
			return false;
		}

		// The vehicle receives the damage already scaled above.
		if ( this.currentVehicle != null )
		{
			this.currentVehicle.applyDamage_offline( attacker, dmg, atkWpn );
			
			// the vehicle takes the damage instead
			return false;
		}

		// The animator hears about every hit that gets this far, before the difficulty skip below.
		this.ca.onDamageTaken( attacker, dmg, atkWpn );


		if ( this.myPC != null )
		{
			if ( atkWpn != ItemType.WP_Bazooka )
			{
				// Difficulty may make a non-bazooka shot on the player have no effect.
				if ( DifficultyManager.shouldSkipThisPlayerShot() == true )
				{
					return false;
				}
			}
		}

		// Example: 40 zombie damage to a follower becomes 4. The random 5 to 9 replacement applies
		// only when the result is zero or negative.
		if ( this.myAI != null )
		{
			if ( this.myAI.myLeader != null )
			{
				if ( attacker != null )
				{
					if ( attacker.isZombie() )
					{
						// zombies do reduced damage to the player's followers
						dmg /= 10;
						
						if ( dmg <= 0 )
						{
								dmg = UnityEngine.Random.RandomRange( 5, 10 );
						}
					}
				}
			}
		}


		// Lethal-hit protection: above 80 health, a hit that would kill the player is cut to 78,
		// leaving more than 2. Example: at 90 health a 200 hit leaves 12.
		if ( this.myPC != null )
		{
			if ( this.health > 80 )
			{
				if ( dmg >= this.health )
				{
					dmg = 78;
				}
			}
		}

		// When the attacker is the player and holds at most one 9mm round, non-bazooka damage
		// doubles.
		if ( attacker != null )
		{
			if ( attacker.myPC != null )
			{
				if ( atkWpn != ItemType.WP_Bazooka )
				{
					int ammoCount =  System_Inventory.singleton.getItemCount( ItemType.Ammo_9mm );
	
					if ( ammoCount <= 1 )
					{
						dmg *= 2;
					}
				}
			}
		}
		
		if ( this.myAI != null )
		{
			this.myAI.onDamageTakenFrom( attacker, dmg, atkWpn  );
		}
		
		// Restarts the regeneration delay; player regeneration resumes 3 s after this.
		this.timeSinceLastDamage = 0;
		if ( this.myPC != null )
		{
			System_Main.IncreaseStat( StatCode.TotalDamageTaken, (int)dmg );
		}
		
		if ( attacker != null )
		{
			if ( attacker.myPC != null )
			{
				System_Main.IncreaseStat( StatCode.TotalDamageInflicted, (int)dmg );
			}
		}
		
		this.health -= dmg;
		
		// With no attacker the damage indicator gets a zero position and the Zone source.
		if ( bLocalPlayer )
		{
			if ( attacker != null )
			{
				System_Characters.Trigger_OnLocalPlayerDamage( attacker.transform.position, DamageSource.Character );
			}
			else
			{
				System_Characters.Trigger_OnLocalPlayerDamage( Vector3.zero, DamageSource.Zone );
			}
		}

		if ( this.health <= 0 )
		{
			// In zombie games a non-zombie's death becomes infection: health resets to
			// ZOMBIE_HEALTH, the team changes, skins update, and for the player, followers turn
			// too and weapons and inventory are cleared. It still returns true so the attacker is
			// credited.
			if ( GameMode_Base.isZombieGame() )
			{
				if ( team != AITeam.Zombies )
				{
					setupHealth( ZOMBIE_HEALTH );
					
					this.team = AITeam.Zombies;
					
					if ( this.myPC != null )
					{
						System_Main.IncreaseStat( StatCode.ZombifiedTimes, 1 );
					}
				
					if ( attacker != null )
					{
						if ( attacker.myPC != null )
						{
							System_Main.IncreaseStat( StatCode.InfectedOtherTimes, 1 );
						}
					}

					var skinnedModel = this.GetComponent<CharacterClothes>();
					
					if ( skinnedModel != null )
					{
						skinnedModel.SetSkinTexture( 1 );
						skinnedModel.SetEyesColor( Color.red );
					}
					var skinnedBlockModel = this.GetComponent<BlockyCharacter>();
					
					if ( skinnedBlockModel != null )
					{
						skinnedBlockModel.setZombieState( true );
					}
					
					this.setupSkinForTeamIfRequired();


					GameMode_Base.Singleton.refreshPlayerCounts();
					if ( this.myPC != null )
					{
						for ( int i = 0; i < this.followers.Count; i++ )
						{
							this.followers[ i ].forceTeamChange( AITeam.Zombies );
						}
						
						immediatelyRemoveNextOrCurWeapon();
						
						System_Inventory.singleton.deleteAllIventorySlots();
					
						System_HUD.singleton.TriggerFastNotifcation
						(
							"You have been infected. Now you're zombie!",
							string.Empty, 
							System_HUD.DefaultFastNotifDuration
						);
					}

					if ( this.myAI != null )
					{
						this.myAI.resetCharacterAI();
					}
					
					this.onHealthChange();
					return true;
				}
			}

			if ( this.myPC != null )
			{
				System_Main.IncreaseStat( StatCode.Deaths, 1 );
			}

			// Health is clamped to 0 before countAlives runs, so the victim is excluded and rank
			// equals the number of survivors.
			this.health = 0;
			
			this.rank = countAlives();


			if ( this.myAI != null )
			{
				this.myAI.onCharacterDeath( attacker );
			}
			
			// Non-player corpses get a timeout: a queen is removed after 15 s and her leader
			// notified, defend-beach and tank-attack corpses are removed after 10 s, and others
			// are hidden after 60 s.
			if ( ! this.bLocalPlayer )
			{
				if ( this.isQueen() )
				{
					System_UINotification.SafeShow( "" + PlayerCharacter.getQueenName() + " has been defeated! Don't worry, you can respawn her again in Extras Menu!" );
					
					float corpseTimeout = 15f;
					RemoveAfterTime raf = this.gameObject.AddComponent<RemoveAfterTime>();
					
					raf.timeout = corpseTimeout;
					
					
					if ( this.myAI != null )
					{
						if ( this.myAI.myLeader != null )
						{
							this.myAI.myLeader.onFollowerDeath( this.myAI );
						}
					}
				}
				else if (
							GameMode_Base.aiGameMode == AIGameMode.DefendBeach
							||
								GameMode_Base.aiGameMode == AIGameMode.TankAttack
						)
				{
					// short timeout
					float corpseTimeout = 10;
					RemoveAfterTime raf = this.gameObject.AddComponent<RemoveAfterTime>();
					
					raf.timeout = corpseTimeout;
				}
				else
				{
					float corpseTimeout = 60;
					CharacterHideAftertime cha = this.gameObject.AddComponent<CharacterHideAftertime>();
					
					cha.timeout = corpseTimeout;
				}
				
			}

			if ( NetGame.state == NetGameState.Offline )
			{
				// The attacker's name is "Zone" when there is no attacker.
				string victimName = this.getNickName();

				string attackerName;
				if ( attacker != null )
				{
					attackerName = attacker.getNickName();
				}
				else
				{
					attackerName = "Zone";
				}

				System_Characters.Trigger_OnPlayerDeath( victimName, attackerName, atkWpn);
			}

			GameMode_Base.Singleton.refreshPlayerCounts();

			if ( this.myPC != null )
			{
				this.myPC.onPlayerDeath(true);
			}

			this.onHealthChange();

			return true;
		}

		this.onHealthChange();

		return false;
	}

	/// <summary>
	/// Switches team and, for AI, clears the current enemy and sets timeSinceSeenEnemy to 10000.
	/// </summary>
	private void forceTeamChange(
		AITeam newTeam
	)
	{
		this.team = newTeam;
		
		if ( this.myAI != null )
		{
			this.myAI.enemy = null;
			this.myAI.timeSinceSeenEnemy = 10000;
		}
	}

	private bool isZombie()
	{
		if ( this.team == AITeam.Zombies )
		{
			return true;
		}
		
		return false;
	}



	/// <summary>
	/// The local player's saved name wins, then the AI nickname, then the network player's name
	/// when online, else a fixed placeholder.
	/// </summary>
	public string getNickName()
	{
		if ( this.bLocalPlayer )
		{
			return System_SimplyData.GetString( "playername" );
		}

		if ( this.myAI != null )
		{
			return this.myAI.nickName;
		}
		else if ( NetGame.state != NetGameState.Offline && this.myNetPlayer != null )
		{
			return this.myNetPlayer.playerName;
		}

		{
			return  "UnnamedPlayer";
		}
	}



	/// <summary>
	/// Only two results: None when airborne unless forced, otherwise Default.
	/// </summary>
	public CharacterAudio.GroundType detectGroundType( bool bForced )
	{
		if ( ! bForced )
		{
			if ( isInAir() )
			{
				return CharacterAudio.GroundType.None;
			}
		}
		
		return CharacterAudio.GroundType.Default;
	}

	
	/// <summary>
	/// Counts down each power-up timer by frame time and refreshes the HUD text when any
	/// whole-second value changes, or every 0.5 s online. When a timer crosses zero a notice shows,
	/// and invisibility restores opaque materials. Timers may end slightly negative, which every
	/// check treats as off.
	/// </summary>
	public void updateSpecialConditions()
	{
		bool bNeedRefreshText = false;
		// if true , call this::refreshSpecialConditionsText()
		
		
		if ( NetGame.state != NetGameState.Offline )
		{
			this.timeSinceNetTextRefresh += Time.deltaTime;
			
			const float refreshInterval = 0.5f;
			
			if ( this.timeSinceNetTextRefresh > refreshInterval )
			{
				bNeedRefreshText = true;
				this.timeSinceNetTextRefresh = 0;
			}
		}
			
		if ( this.remainingInvisibleModeTime > 0 )
		{
			this.remainingInvisibleModeTime -= Time.deltaTime;

			// The cast truncates toward zero: 2.7 s shows 2, and the last fraction shows 0, which
			// refreshSpecialConditionsText leaves out.
			int wholeSecondsLeft = (int)this.remainingInvisibleModeTime;
			
			if ( wholeSecondsLeft != this.lastRemainingInvisibleModeTime )
			{
				bNeedRefreshText = true;
				
				this.lastRemainingInvisibleModeTime = wholeSecondsLeft;
			}
			
			
			if ( this.remainingInvisibleModeTime <= 0 )
			{
				SetTransparencyMode( false );
				System_UINotification.SafeShow(
					"Your invisibility mode has ended! Now everyone can see you!"
				);
			}
		}

		if ( this.remainingSuperJumpModeTime > 0 )
		{
			this.remainingSuperJumpModeTime -= Time.deltaTime;

			
			int wholeSecondsLeft = (int)this.remainingSuperJumpModeTime;
			
			if ( wholeSecondsLeft != this.lastRemainingSuperJumpModeTime )
			{
				bNeedRefreshText = true;
			
				this.lastRemainingSuperJumpModeTime = wholeSecondsLeft;
			}
			
			
			if ( this.remainingSuperJumpModeTime <= 0  )
			{
				System_UINotification.SafeShow(
					"Your super jump mode has ended! Now you are feeling heavy!"
				);
			}
		}
		
		
		if ( this.remainingSuperSpeedModeTime > 0 )
		{
			this.remainingSuperSpeedModeTime -= Time.deltaTime;
			
			
			int wholeSecondsLeft = (int)this.remainingSuperSpeedModeTime;
			
			if ( wholeSecondsLeft != this.lastRemainingSuperSpeedModeTime )
			{
				bNeedRefreshText = true;
				
				this.lastRemainingSuperSpeedModeTime = wholeSecondsLeft;
			}
			
			
			if ( this.remainingSuperSpeedModeTime <= 0  )
			{
				System_UINotification.SafeShow(
					"Your super speed mode has ended! Now you are as slow as ebola!"
				);
			}
			
		}

		if ( this.remainingFlyingModeTime > 0 )
		{
			this.remainingFlyingModeTime -= Time.deltaTime;

			
			int wholeSecondsLeft = (int)this.remainingFlyingModeTime;
			
			if ( wholeSecondsLeft != this.lastRemainingFlyModeTime )
			{
				bNeedRefreshText = true;
				
				this.lastRemainingFlyModeTime = wholeSecondsLeft;
			}
			
			if ( this.remainingFlyingModeTime <= 0  )
			{
				System_UINotification.SafeShow(
					"Your flying mode has ended! Now you will hit the ground!"
				);
			}
		}

		if ( bNeedRefreshText )
		{
			this.refreshSpecialConditionsText();
		}
	
	}
	
	

	/// <summary>
	/// Deals 0.5 damage per second while burn time remains, crediting the inflictor on a kill. A
	/// player below 10 health is spared and the timer pauses. For a player the 0.125 floor in
	/// applyDamage_offline outweighs the per-frame amount, so at 60 fps burning costs about 7.5
	/// health per second unless difficulty skips the hit.
	/// </summary>
	private void updateCharacterBurning()
	{
		if ( burningDamage_timeLeft <= 0 )
		{
			return;
		}
		
		if ( this.myPC != null )
		{
			if ( this.health < 10 )
			{
				return;
			}
		}
		
		burningDamage_timeLeft -= Time.deltaTime;
				
		if ( burningDamage_timeLeft <= 0 )
		{
			if ( burning_fire != null )
			{
				burning_fire.active = false;
			}
		}
				
		float burnDmgPerSec = 0.5f;

		if ( this.applyDamage_offline(
			this.burningDamage_inflictor,
			burnDmgPerSec * Time.deltaTime,
			ItemType.WP_Flamer,
			this.transform.position
		) )
		{
			if ( this.burningDamage_inflictor.myPC != null )
			{
				System_Main.IncreaseStat( StatCode.BurnedEnemies, 1 );
			}
			
			this.burningDamage_inflictor.addKill();
		}
	}



	bool isReloading()
	{
		return this.wpState == CharWeaponState.Reload;
	}


	
	/// <summary>
	/// Per-frame weapon logic: counts down the cooldown, hides the flamer effect once attack is
	/// released or a reload starts, fires ranged weapons while attack is held, not sprinting, off
	/// cooldown and Idle, and otherwise starts grenade throws or punches. Punches alternate normal
	/// and mirrored animation by the counter's parity, and their damage lands 0.25 s later.
	/// </summary>
	void updateCharacterWeapon()
	{
		
		// The countdown and the flamer-hide check are exclusive, so the flamer hides only on
		// frames after the cooldown has gone negative.
		if ( timeUntilNextAttack >= 0 )
		{
			timeUntilNextAttack -= Time.deltaTime;
		}
		else if ( this.curWeapon != null )
		{
			// check for !attack
			
			if ( this.inp.bAttack == false || this.isReloading() )
			{
				if ( this.curWeapon.ammoType == ItemType.Ammo_Flamer )
				{
					this.curWeapon.hideFlamerEmitter();
				}
			}
		}

		if ( this.curWeapon != null && ! this.hasMeleeWeapon() )
		{
			if ( inp.bAttack &&
				! this.isSprinting() &&
				timeUntilNextAttack <= 0 &&
				this.wpState == CharWeaponState.Idle
			)
			{
				if ( this.curWeapon.weaponClass == WeaponClass.Grenade )
				{
					this.wpState = CharWeaponState.ThrowGrenade;
					
					Invoke( "detachAndThrowGrenade", 0.5f );
				}
				else
				{
					this.doFiring();
				}
			}

		}
		else
		{	
			if ( inp.bAttack )
			{
				
				if (
					this.wpState == CharWeaponState.NoWeapon  ||
					( this.wpState == CharWeaponState.Idle && this.hasMeleeWeapon() )
				)
				{
					// attack
					Invoke( "doMeleeDamage", 0.25f );
					
					if ( this.attackChangeCounter % 2 == 0 )
					{
						wpState = CharWeaponState.Melee;
					}
					else
					{
						wpState = CharWeaponState.MeleeMirrored;	
					}
				}
			}
		}
	}

	/// <summary>
	/// Only the living player reacts: offline it takes 1000 zone damage, online its inventory is
	/// cleared and a kill-plane event is queued for the server.
	/// </summary>
	private void onKillBelowThisPlaneYEntered()
	{
		if ( this.isAlive() )
		{
			if ( this.myPC != null )
			{
				if ( NetGame.state == NetGameState.Offline )
				{
					applyDamage_offline( null, 1000, ItemType.Zone, this.transform.position );
				}
				else
				{
						System_Inventory.singleton.deleteAllIventorySlots();
					NetGame.Singleton.eventsQueue.addEvent_FellBelowKillPlaneY();
				}
			}
		}
	}
	
	
	/// <summary>
	/// Environment damage: the kill plane fires once per crossing below it, water deals 1550 when
	/// the flag is set and the character is over 1 below the level, leaving the game zone costs 1
	/// (10 for AI zombies) every 0.5 s, and drop-out and tank-attack modes add fall-out damage.
	/// Apart from the kill-plane event, all of it passes through applyDamage_offline and does
	/// nothing online.
	/// </summary>
	private void updateZoneDamage()
	{
		if ( KillBelowThisPlaneY.Singleton != null )
		{
			Vector3 killBelowPos = KillBelowThisPlaneY.Singleton.transform.position;

			if ( killBelowPos.y > this.transform.position.y )
			{
				if ( bPassedKillBelowPlaneY == false )
				{
					onKillBelowThisPlaneYEntered();
					
					bPassedKillBelowPlaneY = true;
				}
			}
			else
			{
				bPassedKillBelowPlaneY = false;
			}
		}
		else
		{
			bPassedKillBelowPlaneY = false;
		}

				if ( this.bKillUnderWater && System_Water.isWaterEnabled() )
				{
					if ( System_Water.singleton.waterManager.waterLevel - 1 > this.transform.position.y )
					{
						this.applyDamage_offline( null, 1550, ItemType.Zone, this.transform.position );
					}
				}

				if ( System_GameZone.gameZone != null )
				{
					if ( System_GameZone.isWithinGameZone( this.transform.position ) == false )
					{
						
						// The timer only advances outside the zone and is not reset on return, so
						// the next exit may hurt sooner than 0.5 s.
						this.timeSinceLastZoneDamage += Time.deltaTime;
						
						if ( this.timeSinceLastZoneDamage > 0.5f )
						{
							int zoneDamage = 1;
							
							if ( this.myAI != null && this.team == AITeam.Zombies )
							{
								zoneDamage = 10;
							}
							
							this.applyDamage_offline( null, zoneDamage, ItemType.Zone, this.transform.position );

							this.timeSinceLastZoneDamage = 0;
						}
					}
				}

				
				
				if (
					GameMode_Base.aiGameMode == AIGameMode.DropOutGame
				)
				{
					Vector3 pos = this.transform.position;

					if ( pos.y < -10 )
					{
						this.applyDamage_offline( null, 50, ItemType.Zone, this.transform.position );
					}
				}
				
				if ( GameMode_Base.aiGameMode == AIGameMode.TankAttack )
				{
					
					if ( System_Water.isWaterEnabled() )
					{
						if ( System_Water.singleton.waterManager.waterLevel - 1 > this.transform.position.y )
						{
							this.applyDamage_offline( null, 1550, ItemType.Zone, this.transform.position );
						}
					}
					else
					{
						if ( this.transform.position.y < -100 )
						{
							this.applyDamage_offline( null, 50, ItemType.Zone, this.transform.position );
						}
					}

				}

	}

	
	/// <summary>
	/// Unparents the chute and gives it its own falling behaviour; clearing the field makes
	/// isParachuting false and returns Update to normal gravity.
	/// </summary>
	public void detachParachute()
	{
		if ( this.parachute == null )
		{
			return;
		}
		Core.DebugLog( "Detaching chute!" );
		this.parachute.transform.SetParent( null );
		this.parachute.AddComponent<ParachuteFallWithoutPlayer>();

		this.parachute = null;
	}
	
	
	/// <summary>
	/// Once a second manages the name label: the player's own label and all offline labels are
	/// destroyed, online team games show friends and hide enemies, no-fighting games show all, and
	/// other online games destroy labels. Remaining labels show the nickname.
	/// </summary>
	void updateDebugText()
	{
		
		this.timeUntilDebugTextUpdate -= Time.deltaTime;
			
		if ( this.timeUntilDebugTextUpdate > 0.0f )
		{
			return;
		}
		
		this.timeUntilDebugTextUpdate = 1.0f;

		if ( this.debug_tm != null )
		{
			if ( this.myPC != null )
			{
				UnityEngine.Object.Destroy( this.debug_tm.gameObject );
				this.debug_tm = null;
				
				return;
			}
			
			this.debug_tm.characterSize = 0.4f;
			
			string txt = "";
			string tmTxt = "";

			if ( NetGame.state != NetGameState.Offline )
			{
				if ( PlayerCharacter.Singleton != null )
				{
					if ( NetGame.isTeamGame() )
					{
						tmTxt = "Team: " + this.team.ToString() + Environment.NewLine;
		
						if ( PlayerCharacter.Singleton.ch == this && this.myPC != null )
						{
							txt = "Yourself" + Environment.NewLine;
						}
						else
						{
							bool iAmFriendly = PlayerCharacter.Singleton.ch.team == this.team;
							
							if ( iAmFriendly )
							{
								this.debug_tm.gameObject.active = true;
								this.debug_tm.color = Color.white;
								txt = "Friend" + Environment.NewLine;
							}
							else
							{
								this.debug_tm.gameObject.active = false;
								this.debug_tm.color = Color.red;
								txt = "Enemy" + Environment.NewLine;
							}
						}
					}
					else if ( NetGame.gameType == MultiGameType.NOFIGHTING )
					{
						if ( this.debug_tm != null )
						{
							this.debug_tm.gameObject.active = true;
						}
					}
					else
					{
						if ( this.debug_tm != null )
						{
							UnityEngine.Object.Destroy( this.debug_tm.gameObject );
							this.debug_tm = null;
						}
						return;
					}
				}
			}
			else
			{
				if ( this.debug_tm != null )
				{
					UnityEngine.Object.Destroy( this.debug_tm.gameObject );
					this.debug_tm = null;
				}

				return;
			}
			
			string nickName = this.getNickName();
			
			if ( nickName == null )
			{
				nickName = string.Empty;
			}

			this.debug_tm.text = nickName;
		}
	}
	
	/// <summary>
	/// Per-frame driver: skips all but the camera while paused, handles vehicle bots, zombie
	/// regeneration and release counting, then branches: AI runs weapons, burning and zone damage
	/// and ragdolls on death; turret users are pinned to the gun and steer it; network players run
	/// weapons. Only characters with an enabled controller continue to movement, stamina, jumping,
	/// gravity, parachute, regeneration, power-up timers and walk events.
	/// </summary>
	void Update()
	{

		this.updateDebugText();
		
		// gameSpeed below 0.01 counts as paused; only the player camera updates.
		if ( System_Main.gameSpeed < 0.01f )
		{
			if ( this.myPC != null )
			{
				this.myPC.updatePlayerCam();
			}
			
			return;
		}

		if ( this.myAIVeh != null )
		{
			recalcEyes();
			return;
		}
		
		if ( team == AITeam.Zombies )
		{
			if ( this.isAlive() )
			{
				if ( GameMode_Base.aiGameMode != AIGameMode.Arena )
				{
					if ( this.health < ZOMBIE_HEALTH )
					{
						this.health += ZOMBIE_HEALTH_REGEN_SPEED * Time.deltaTime;
						
						if ( this.health > ZOMBIE_HEALTH )
						{
							this.health = ZOMBIE_HEALTH;
						}
					
						this.onHealthChange();
					}
				}
			}
		}


		// Counts releases only: pressing changes nothing, letting go increments the counter.
		if ( this.inp.bAttack != this.bPrevBAttack )
		{
			if ( this.inp.bAttack == false )
			{
				this.attackChangeCounter++;
			}

			this.bPrevBAttack = this.inp.bAttack;
		}

		if ( this.myAI != null )
		{
			// AI characters are always treated as grounded.
			this.bOnGround = true;

			this.recalcEyes();

			this.updateCharacterWeapon();

			this.updateCharacterBurning();

			this.updateZoneDamage();
			
			
			if ( this.hasVelocity() )
			{
				chrAudio.OnPlayerWalking( this.bLocalPlayer, CharacterAudio.GroundType.Default, 3 );
			}
			
			if ( this.health <= 0 )
			{
				this.startRagdollMode();
				
				return;
			}
		}


		if ( this.usingTurret != null )
		{
			// A player on a turret has a disabled controller and returns at the check below before
			// updateCharacterWeapon, so the cooldown counts down here.
			if ( timeUntilNextAttack >= 0 )
			{
				timeUntilNextAttack -= Time.deltaTime;
			}
			
			if ( this.controller != null )
			{
				this.controller.enabled = false;
			}

			this.transform.position = this.usingTurret.getGunnerPosition();
			Vector3 gunDir = this.usingTurret.getFacinggDir();
			
			gunDir.y = 0;
			
			gunDir.Normalize();
			
			this.transform.forward = gunDir;


			// is player
			if ( this.bLocalPlayer && this.myPC != null )
			{
				this.myPC.updatePlayerCam();
			}

			if ( this.myPC != null )
			{
				// The +90 and -90 yaw offsets and negated pitch convert between camera or network
				// angles and turret angles; network gunners turn at most 45 degrees per second.
				this.usingTurret.setYaw( this.myPC.getCamYaw() + 90 );
				this.usingTurret.setPitch( -this.myPC.getCamPitch() );
			}
			else if ( this.myNetPlayer != null )
			{
				const float turnSpeed = 45;
				
				float maxTurn = turnSpeed * Time.deltaTime;
				
				usingTurret.moveYawTo  ( myNetPlayer.tgYaw - 90, maxTurn );
				
				usingTurret.movePitchTo  (-myNetPlayer.tgPitch, maxTurn );
				
			}
			


			if ( this.inp != null )
			{
				if ( this.inp.bAttack )
				{
					this.usingTurret.onAttackHeld();
				}
			}

		}

		
		if ( this.myNetPlayer != null )
		{
			recalcEyes();
		
			this.updateCharacterWeapon();
			
			if ( this.health <= 0 )
			{
				this.startRagdollMode();
				
				return;
			}
		}


		if ( this.controller == null )
		{
			return;
		}

		if ( this.controller.enabled == false )
		{
			return;
		}
		
		// Falling below -1000 deals a fatal 5000 zone damage.
		if ( this.transform.position.y < -1000 )
		{
			this.applyDamage_offline( null, 5000, ItemType.Zone, this.transform.position );
		}

		this.updateZoneDamage();


		this.groundType = this.detectGroundType(false);


		if ( this.health <= 0 )
		{
			this.startRagdollMode();

			return;
		}

		this.updateCharacterWeapon();

		this.updateCharacterBurning();

		if ( DebugText.Singleton != null )
		{
			{
				if ( myPC != null )
				{
					UnityEngine.UI.Text txt = DebugText.Singleton.txt;
					
					txt.text = "1. No weapon" + Environment.NewLine +
								"2. Rifle" + Environment.NewLine +
								"3. WP_Pistol" + Environment.NewLine +
								"4. Grenade" + Environment.NewLine +
								"O - switch character" + Environment.NewLine +
								"LMB - fire" + Environment.NewLine +
								"RMB - aim TPS" + Environment.NewLine +
								"Q - aim FPS" + Environment.NewLine +
								"Shift - sprint (doesnt work while switching weapon)" + Environment.NewLine +
								"Weapon: " + getWeaponName() + Environment.NewLine +
								"Weapon state: " + this.wpState.ToString();

					if ( NetGame.Singleton != null )
					{
						if ( NetGame.state == NetGameState.Playing )
						{
							txt.text +=  
										Environment.NewLine +
										"Time since last server packet: " + NetGame.Singleton.timeSinceLastServerPacket + "s" 
										+ Environment.NewLine;
						}

					}
				}
			}
		}

		// A landing sound plays after more than 0.2 s in the air.
		if ( this.controller.isGrounded )
		{
			if (this.timeSinceInAir > 0.2f)
			{
				groundType = detectGroundType(true);
				chrAudio.OnPlayerLanded( this.bLocalPlayer, groundType );
			}
			
			this.timeSinceInAir = 0;
		}
		else
		{
			this.timeSinceInAir += Time.deltaTime;
		}


		this.timeSinceLastDamage	+= Time.deltaTime;

		// Player regeneration: after 3 s without damage and below 50 health, heal at 1 plus 0.1
		// per regen upgrade point per second, so 2 points give 1.2 per second; it stops once
		// health reaches 50.
		if ( this.timeSinceLastDamage > 3.0f  )
		{
			if ( this.myPC != null && this.health < 50 )
			{
				if ( this.team != AITeam.Zombies )
				{
					this.health += Time.deltaTime * ( PLAYER_HEALTH_REGEN_SPEED + this.myPC.upgrade_healthRegenSpeed * 0.1f );
				
					this.onHealthChange();
				}
			}
		}

		this.distToWater = this.transform.position.y - System_Water.getWaterLevel();
		
		// More than 0.8 below the water level counts as swimming, the same threshold as
		// hasSwimmingAnim.
		bool bInWater = this.distToWater < -0.8f;
		
		updateSpecialConditions();

		this.bOnGround = this.timeSinceInAir < this.minNotOnGroundTime;
		
		
		float speed = 0;
		
		// Flying and swimming move at 10, or 40 with super speed, along the camera direction and
		// sideways to it; this branch reads myPC.dirToCam, so it requires a PlayerCharacter.
		if ( this.isFlying() || bInWater )
		{
			speed = 10;
			
			if ( this.isSuperSpeed() )
			{
				speed *= 4f;
			}


			Vector3 dirToCam = -this.myPC.dirToCam;

			Vector3 moveRightVec = Vector3.Cross( Vector3.up, dirToCam );
			
			this.moveDirectionXZ = dirToCam  * this.inp.forwardMove + moveRightVec * this.inp.sideMove;
			
			this.moveDirectionXZ.Normalize();
		
			this.moveDirectionXZ *= speed; 
			
			this.moveDirection = this.moveDirectionXZ;
			
			
			// Swimming holds the character near 1.2 below the surface: when shallower, a vertical
			// push of 15 per unit of error is added. Example: 0.9 below gives an error of -0.3 and
			// a push of -4.5.
			if ( bInWater )
			{
				float swimDepth = -1.2f;
				
				
				if (  this.distToWater > swimDepth )
				{
					float depthError    =   swimDepth   -   this.distToWater;
					this.moveDirection.y += depthError * 15;
				}
			}
			
			// Height is clamped to 200 while flying or swimming.
			float maxFlyHeight = 200;

			if ( this.transform.position.y > maxFlyHeight )
			{
				Vector3 clampedPos = this.transform.position;
				clampedPos.y = maxFlyHeight;
				this.transform.position = clampedPos;
			}
		}
		else if ( this.controller.isGrounded )
		{
			if ( this.parachute )
			{
				this.detachParachute();
			}
			
			
			// Ground movement is rebuilt from input in local space each frame, discarding the
			// previous horizontal velocity.
			this.moveDirectionXZ = new Vector3( this.inp.sideMove, 0, this.inp.forwardMove ); 
			this.moveDirectionXZ = this.transform.TransformDirection( this.moveDirectionXZ );

			
			if ( this.isSprinting() == false )
			{
				if ( Mathf.Abs( this.inp.sideMove ) < 0.01f &&
					 Mathf.Abs( this.inp.forwardMove ) < 0.01f )
				{
					speed = 0;
				}
				else if ( this.isAiming() )
				{
						speed = walkSpeed;
				}
				else
				{
					speed = runSpeed;
				}
					
					
				if ( this.bCrouch ) 
				{
					speed /= 2;
				}
					
				// Strafing slows the move: full sideways input scales speed to 0.65, half input to
				// 0.825.
				float forwardSpeedModifier = Mathf.Lerp( 
					1.0f, 
					0.65f, 
					Mathf.Clamp( 
						Mathf.Abs( 
							this.inp.sideMove
						), 
						0, 
						1.0f 
					)
				);
		
				speed *= forwardSpeedModifier;

				// Stamina recovers at 0.75 per second when not sprinting, and the lockout counts
				// down here only, while grounded.
				this.curSprintTime += Time.deltaTime * 0.75f;
				
				if ( this.curSprintTime > this.maxSprintTimeWithUpgrades )
				{
					this.curSprintTime = this.maxSprintTimeWithUpgrades;
				}
				
				if ( this.forcedNoSprintTime > 0 )
				{
					this.forcedNoSprintTime -= Time.deltaTime;
				}
			}
			else
			{
				this.curSprintTime -= Time.deltaTime;
				
				// Dropping below 1 s, twice the 0.5 s start threshold, sets a 3-second lockout,
				// which makes isSprinting false from the next frame.
				if ( this.curSprintTime < 2 * this.minSprintTimeToStartSprint )
				{
					this.forcedNoSprintTime = 3f;
				}
				
				speed = sprintSpeed;
			}

			if ( this.isSuperSpeed() )
			{
				speed *= 4f;
			}
			
			if ( this.myPC != null )
			{
				// Each run-speed upgrade point adds 0.025, after the super-speed multiplier; it is
				// added even to zero speed, but a zero input vector keeps the motion zero.
				speed += this.myPC.upgrade_runSpeed * 0.025f;
			}
			
			
			if ( this.bLocalPlayer )
			{
				// Both fractions use the same current stamina: 6 s with base 10 and upgraded 12
				// gives 0.6 and 0.5.
				float baseStaminaFrac = this.curSprintTime / this.maxSprintTime;
				float upgradedStaminaFrac = this.curSprintTime / this.maxSprintTimeWithUpgrades;
				System_HUD.singleton.UpdateStaminaBar( baseStaminaFrac,  upgradedStaminaFrac );
			}
			
			this.moveDirectionXZ *= speed;
			
			this.moveDirection = this.moveDirectionXZ;

			if ( this.bJumpFlag )
			{
				// A jump needs ground within 0.5 units below the feet on Default or Buildable,
				// sloped at most 45 degrees; otherwise the request is dropped.
				int layerGround = LayerMask.GetMask( "Default", "Buildable" );
				
				RaycastHit hit;
				
				bool bHit = Physics.Raycast( 
					this.transform.position + Vector3.up * 0.5f,
					-Vector3.up,
					out hit,
					1,
					layerGround
				);
				
				float angle = Vector3.Angle( hit.normal, Vector3.up );
				bool canJump = false;
				
				if ( Mathf.Abs( angle ) > 45 || bHit == false )
				{
					canJump = false;
				}
				else
				{
					canJump = true;
				}
				
				
				if ( canJump == false )
				{
					bJumpFlag = false;
				}
				else
				{
					this.chrAudio.OnJump( this.bLocalPlayer );
					
					if ( this.isSuperJump() )
					{
						this.moveDirection.y = superJumpSpeed;
					}
					else
					{
						this.moveDirection.y = jumpSpeed;
					}

					// Each jump-force upgrade point adds 0.05 to the jump speed.
					if ( this.myPC != null )
					{
						this.moveDirection.y += (this.myPC.upgrade_jumpForce * 0.05f);
					}
					timeSinceJump = 0;			
				}

		
			}
		}
		timeSinceJump += Time.deltaTime;

		// Without a chute the body faces the input yaw. With gravity 15, falling accelerates at 30
		// units per second squared, rising to 180 while timeSinceInAir is under 0.1 and the last
		// jump is over 0.2 s old.
		if ( this.parachute == null )
		{
			this.angles.y = this.inp.yaw;
			this.setAnglesFast( this.angles	);


			if ( this.isFlying() == false )
			{
				if ( bInWater == false )
				{
					this.moveDirection.y -= this.gravity * Time.deltaTime * 2;
					
					if ( this.timeSinceInAir < 0.1f && this.timeSinceJump > 0.2f )
					{
						this.moveDirection.y -= this.gravity * Time.deltaTime * 10;
					}
				}
			}
		}
		else
		{
			// Under a chute, sideways input turns at 45 degrees per second, forward input targets
			// 30 units per second, and horizontal velocity eases toward it by frame time; descent
			// gains 0.1 per second squared while gliding and 1.5 otherwise.
			const float openChuteTurn = 45;
			
			this.angles.y += this.inp.sideMove * Time.deltaTime * openChuteTurn; 
			this.setAnglesFast( this.angles );
			
			float openChuteMoveScale = 30;

			Vector3 paraMove = this.transform.forward * this.inp.forwardMove * openChuteMoveScale;
			
			float chuteGravity;
			
			if ( paraMove.sqrMagnitude > 0 )
			{
				// moving: glide
				chuteGravity = 0.1f;
			}
			else
			{
				// not moving: fall like a parachute should
				chuteGravity = 1.5f;
			}
			
			this.moveDirection.x = Mathf.Lerp( this.moveDirection.x, paraMove.x, 1 * Time.deltaTime );
			
			this.moveDirection.z = Mathf.Lerp( this.moveDirection.z, paraMove.z, 1 * Time.deltaTime );

			// gravity
			this.moveDirection.y -=  chuteGravity * Time.deltaTime;
			
			
			if ( this.parachute != null )
			{
				// tilt the canopy between straight up and against the movement
				Vector3 oppositeMotion = -this.moveDirection;
				Vector3 desireDirection = Vector3.up;
				// Example: falling straight down, the opposite motion is up and the canopy stays
				// vertical; drifting purely sideways tilts it 45 degrees away from the motion.
				Vector3 chuteUp = ( desireDirection + oppositeMotion.normalized ).normalized;

				parachute.transform.up = chuteUp;
			}
		}
		
		if ( this.customAnimIndex != 0 )
		{
			this.moveDirection.x = 0;
			this.moveDirection.z = 0;
		}



		this.recalcEyes();


		// AI with movement disabled skip Move only while grounded, so they still fall.
		bool bSkipMove = false;

		if ( this.myAI != null )
		{
			if ( this.myAI.bMovementDisabled )
			{
				if ( this.controller.isGrounded )
				{
					// no need to move, already on the ground
					bSkipMove = true;
				}
			}
		}
		
		
		if ( ! bSkipMove )
		{
		Vector3 prevPos = this.transform.position;

		this.controller.Move(
			this.moveDirection * Time.deltaTime
		);
	
		lastMoveDirectionUsedForCharMove = this.moveDirection;
		lastMoveDirectionUsedForCharMove.Normalize();
		
		lastMoveDirectionUsedForCharMoveXZ = this.moveDirection;
		lastMoveDirectionUsedForCharMoveXZ.y = 0;
		lastMoveDirectionUsedForCharMoveXZ.Normalize();

		// Reversed displacement actually achieved this frame; walk events and footsteps are
		// skipped when collisions held the character in place.
		Vector3 pushedAtDir = prevPos - this.transform.position;
		
		
		this.recalcEyes();


		if ( System_AI.aiMgr != null )
		{

			// AI walk events fire at most once per interval and only when both intended speed and
			// real displacement pass their thresholds; footsteps use the same test each frame.
			// Both sit inside the AI-manager check, so without an AI manager neither runs here.
			if ( timeUntilNextWalkEvent <= 0 )
			{
				if ( Mathf.Abs( speed ) > minWalkSpeed )
				{
					float movedSqrDist = pushedAtDir.sqrMagnitude;
					
					
					if ( movedSqrDist > minMovedSqrDist )// "really moved"
					{
						System_AI.aiMgr.OnCharacterWalking( 
							this,
							groundType,
							speed
						);
						
						
						timeUntilNextWalkEvent = INTERVAL_BETWEEN_AI_WALK_SOUND_EVENTS;
					}
				}
			}
			else
			{
				timeUntilNextWalkEvent -= Time.deltaTime;
			}
			
			if ( Mathf.Abs( speed ) > minWalkSpeed )
			{
				float movedSqrDist = pushedAtDir.sqrMagnitude;
					
					
				if ( movedSqrDist > minMovedSqrDist )// "really moved"
				{
					this.chrAudio.OnPlayerWalking(
						this.bLocalPlayer,
						groundType,
						speed
					);
				}
			}
			
		}
		}
				
		bJumpFlag = false;

		if ( this.myPC != null )
		{
			this.myPC.updatePlayerCam();
		}
		
	}
	
	/// <summary>
	/// Seconds between AI walk notifications.
	/// </summary>
	private float INTERVAL_BETWEEN_AI_WALK_SOUND_EVENTS = 1.0f;
	

	public bool hasMeleeWeapon()
	{
		if ( this.curWeapon == null )
		{
			return false;
		}
		
		if ( this.curWeapon.weaponClass == WeaponClass.Melee )
		{
			return true;
		}
		
		return false;
	}

	
	/// <summary>
	/// Rebuilds the left HUD label from the whole seconds stored by updateSpecialConditions,
	/// skipping zeros, plus each follower's truncated health labelled with the queen name; needs
	/// the HUD singleton.
	/// </summary>
	public void refreshSpecialConditionsText()
	{
		string txt = string.Empty;
		
		if ( this.isInvisible() )
		{
			if ( this.lastRemainingInvisibleModeTime > 0 )
			{
				txt += "INVISIBILITY: " + this.lastRemainingInvisibleModeTime + "\n";
			}
		}

		if ( this.isFlying() )
		{
			{
			if ( this.lastRemainingFlyModeTime > 0 )
			{
				txt += "FLYING: " + this.lastRemainingFlyModeTime + "\n";
			}
			
			}
		}

		if ( this.isSuperSpeed() )
		{
			{
			if ( this.lastRemainingSuperSpeedModeTime > 0 )
			{
				txt += "SUPER SPEED: " + this.lastRemainingSuperSpeedModeTime + "\n";
			}
			}
		}

		if ( this.isSuperJump() )
		{
			{
			if ( this.lastRemainingSuperJumpModeTime > 0 )
			{
				txt += "SUPER JUMP: " + this.lastRemainingSuperJumpModeTime + "\n";
			}
			}
		}
		
		
		for ( int i = 0; i < this.followers.Count; i++ )
		{
			Character c = this.followers[ i ];
			if ( c != null )
			{
				txt += PlayerCharacter.getQueenName().ToUpper() + ": " + (int)c.health + "HP \n";
			}
		}

			System_HUD.singleton.uiHud.UpdateLeftScreenLabel(
				txt
			);
	}
	
	/// <summary>
	/// Percent of base maxHealth, truncated; upgraded health can exceed 100, so 110 of 100 gives
	/// 110.
	/// </summary>
	int getHealthPercentage()
	{
		float fraction =    this.health  / this.maxHealth;
		
		return (int)(fraction * 100);
	}

	bool isSuperSpeed()
	{
		if ( this.remainingSuperSpeedModeTime > 0 )
		{
			return true;
		}
		
		return false;
	}

	
	
	public Vector3 getEyes()
	{
		
		return this.lastEyes;
	}

	/// <summary>
	/// Eye point used for melee targeting and range queries: 1.1 above the origin standing, 0.75
	/// crouched, 0.2 below it in a vehicle. Update recomputes it before and after moving.
	/// </summary>
	internal void recalcEyes()
	{
		
		float camHeight;
		
		if ( this.currentVehicle != null )
		{
			camHeight = -0.2f;
		}
		else if ( this.bCrouch )
		{
			camHeight = 0.75f;
		}
		else
		{
			camHeight = 1.1f;
		}
		
		
		this.lastEyes = this.transform.position + Vector3.up * camHeight;

		
	}



	public bool isFlying()
	{
		return remainingFlyingModeTime > 0;
	}



	public bool isInvisible()
	{
		return remainingInvisibleModeTime > 0;
	}


	/// <summary>
	/// Power-up timers in seconds, each active while positive; the last... fields hold the
	/// whole-second values last shown on the HUD.
	/// </summary>
	public float remainingInvisibleModeTime = 0;
	public int lastRemainingInvisibleModeTime;
	public int lastRemainingSuperSpeedModeTime;
	public float remainingSuperSpeedModeTime;
	private float remainingSuperJumpModeTime;
	public int lastRemainingSuperJumpModeTime;
	public int lastRemainingFlyModeTime;
	public float remainingFlyingModeTime;

	/// <summary>
	/// Invisibility replaces the remaining time while the other modes add to it: invisibility for 5
	/// with 3 left gives 5, super speed for 5 with 3 left gives 8. The AI manager is told at once.
	/// </summary>
	internal void enableInvisibleMode(
		float seconds
	)
	{
		remainingInvisibleModeTime = seconds;
			
		AIManager.onCharacterBecameInvisible( this );
	}

	internal void enableSuperSpeedMode(
		float seconds
	)
	{
		this.remainingSuperSpeedModeTime += seconds;
	}

	internal void enableSuperJumpMode(
		float seconds
	)
	{
		this.remainingSuperJumpModeTime += seconds;
	}

	public bool isSuperJump()
	{
		if ( this.remainingSuperJumpModeTime > 0 )
		{
			return true;
		}
		
		return false;
	}

	internal void enableFlyingMode(
		float seconds
	)
	{
		this.remainingFlyingModeTime += seconds;
	}
	
	private Vector3 lastAppliedAngles;
	
	/// <summary>
	/// Skips yaw changes under 0.1 degree for the local player and under 1 degree for others,
	/// comparing only y; when applied, the whole vector is written. lastAppliedAngles starts at
	/// zero, so a first target within that margin of 0 is not applied.
	/// </summary>
	private void setAnglesFast(Vector3 newAngles)
	{
		
		if ( this.bLocalPlayer )
		{
			if ( Mathf.Abs( newAngles.y - lastAppliedAngles.y ) < 0.1f )
			{
				return;
			}
		}
		else
		{
			if ( Mathf.Abs( newAngles.y - lastAppliedAngles.y ) < 1 )
			{
				return;
			}
		}

		this.transform.eulerAngles = newAngles;
		lastAppliedAngles = newAngles;
	}
	
	/// <summary>
	/// Animation-event end of a punch: returns to Idle with a melee weapon or NoWeapon bare-handed.
	/// Holding attack bare-handed bumps attackChangeCounter, flipping the next punch's side so held
	/// punches alternate.
	/// </summary>
	private void onAnyMeleePunchFinished()
	{
		if ( this.wpState == CharWeaponState.MeleeMirrored ||
			this.wpState == CharWeaponState.Melee )
		{
			if ( this.inp.bAttack )
			{
				if ( this.curWeapon == null )
				{
					this.attackChangeCounter++;	
				}
			}
			
			if ( this.hasMeleeWeapon() )
			{
				this.wpState = CharWeaponState.Idle;
			}
			else
			{
				this.wpState = CharWeaponState.NoWeapon;
			}
		}
	}

	internal void onMeleePunchMirroredFinished() // animevent
	{
		onAnyMeleePunchFinished();
	}

	internal void onMeleePunchFinished() // animevent
	{
		onAnyMeleePunchFinished();
	}

	public bool isWithinGameZone()
	{
		return System_GameZone.isWithinGameZone( this.transform.position );
	}

	/// <summary>
	/// Clamps to the base maxSprintTime; with the default 10-second base, 8 plus 5 gives 10.
	/// </summary>
	internal void addStamina(int val)
	{
		this.curSprintTime += val;
		
		if ( this.curSprintTime > this.maxSprintTime )
		{
			this.curSprintTime = this.maxSprintTime;
		}
	}

	/// <summary>
	/// Adds and clamps to the upgraded cap: 90 plus 25 with a cap of 100 gives 100.
	/// </summary>
	internal void addHealth(int val)
	{
		this.health += val;
		
		if ( this.health > this.maxHealthIncludingUpgrades )
		{
			this.health = this.maxHealthIncludingUpgrades;
		}
		
		if ( val > 0 )
		{
			if ( this.myPC != null )
			{
				// healing puts out the fire
				this.burningDamage_timeLeft = 0;
			}
		}
		
		this.onHealthChange();
	}


	internal void onWeaponReloadFinished()
	{
		if ( this.wpState == CharWeaponState.Reload )
		{
			this.wpState = CharWeaponState.Idle;
		}
	}

	/// <summary>
	/// Removes one weapon without animation: a pending next weapon takes priority and cancels a
	/// Raise, otherwise the held one goes. Ignored while on a turret.
	/// </summary>
	internal void immediatelyRemoveNextOrCurWeapon()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.nextWeapon != null )
		{
			Destroy( nextWeapon.gameObject );

			if ( this.wpState == CharWeaponState.Raise )
			{
				this.wpState = CharWeaponState.NoWeapon;
			}
			
			nextWeapon = null;
		}
		else if ( this.curWeapon != null )
		{
			Destroy( curWeapon.gameObject );
			curWeapon = null;
			
			this.wpState = CharWeaponState.NoWeapon;
		}

		refreshMuzzleRef();
	}

	/// <summary>
	/// Updates the local player's HP bar: in a vehicle both bars show vehicle health; on foot the
	/// side bar is health over base max and the main bar health over the upgraded cap. Example: 110
	/// health, base 100, cap 120 gives 1.1 and about 0.92.
	/// </summary>
	internal void onHealthChange()
	{
		if ( this.bLocalPlayer )
		{
			float mainFr;
			float sideFr;
			
			if ( this.currentVehicle != null )
			{
				mainFr = this.currentVehicle.getHealthFrac();
				sideFr = this.currentVehicle.getHealthFrac();
			}
			else
			{
				sideFr = health / this.maxHealth;
				
				
				mainFr = health / this.maxHealthIncludingUpgrades;
			}
			
			
			if ( System_HUD.singleton != null )
			{
				System_HUD.singleton.UpdateHpBar( sideFr, mainFr );
			}
			
			
		}
	}

	/// <summary>
	/// Unlike immediatelyRemoveNextOrCurWeapon this ignores nextWeapon and always ends in NoWeapon.
	/// </summary>
	internal void removeCurrentWeapon()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.curWeapon == null )
		{
			return;
		}
		
		Destroy( curWeapon.gameObject );
		curWeapon = null;
		
		this.wpState = CharWeaponState.NoWeapon;
		
		refreshMuzzleRef();
	}


	/// <summary>
	/// -1 when the object has no NetPlayer component.
	/// </summary>
	internal int getNetClientId()
	{
		var netDude = this.GetComponent<NetPlayer>();

		if ( netDude == null )
		{
			return -1;
		}

		return netDude.playerID;
	}

	internal bool isUsingScope()
	{
		if ( this.curWeapon == null )
		{
			return false;
		}
		
		if ( this.inp.bAimScope )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Sprinting needs the input, an Idle or NoWeapon state (not switching, reloading or
	/// attacking), and with limits on, no lockout and more than 0.5 s of stamina.
	/// </summary>
	internal bool isSprinting()
	{
		if ( this.inp == null )
		{
			return false;
		}

		if ( this.inp.bSprint == false )
		{
			return false;
		}


		if ( this.wpState != CharWeaponState.Idle && this.wpState != CharWeaponState.NoWeapon )
		{
			return false;
		}

		if ( this.bSprintLimitEnabled )
		{
			if ( this.forcedNoSprintTime > 0 )
			{
				return false;
			}
			
			if ( this.curSprintTime <= this.minSprintTimeToStartSprint )
			{
				return false;
			}
		}


		return true;
	}

	/// <summary>
	/// Called 1 second after startReload. Moves ammo from the inventory into
	/// the active slot's clip. Example: clip 30 with 12 loaded needs 18; with only 10 owned, 10 are
	/// loaded.
	/// </summary>
	private void ReloadFillClip()
	{
		// The delayed call may arrive after death or a weapon change, so only a living local
		// player still holding a weapon loads.
		if ( ! this.bLocalPlayer )
		{
			return;
		}

		if ( this.curWeapon == null )
		{
			return;
		}

		if ( this.isAlive() == false )
		{
			return;
		}

		Core.DebugLog( "Character::startReload: ReloadFillClip called" );
		
		var slotType = System_Characters.getActiveSlotType();

		var activeSlot = System_Inventory.singleton.getInventorySlotOfSlotType(
			slotType
		);
		
		if ( activeSlot == null )
		{
			return;
		}

/////////////

		ItemType ammType = curWeapon.ammoType;

		
		
		int maxYouCanLoadInClip = this.curWeapon.maxClip - activeSlot.count;
		Core.DebugLog( "ReloadfillClip: MaxClip is "+ this.curWeapon.maxClip+", cur is "+activeSlot.count + ", so i need to get " +  maxYouCanLoadInClip + " bullets" );
		
		int howMuchYouCanActuallyLoad;
		
		int ownedAmmoCountTotal = System_Inventory.singleton.getItemCount( ammType );
		
		if ( ownedAmmoCountTotal <= maxYouCanLoadInClip )
		{
			howMuchYouCanActuallyLoad = ownedAmmoCountTotal;
		}
		else
		{
			howMuchYouCanActuallyLoad = maxYouCanLoadInClip;
		}
		Core.DebugLog( "Player has "+ownedAmmoCountTotal + " rounds, so I will load " + howMuchYouCanActuallyLoad );
		// subtract it.
		
		if ( ! System_Inventory.singleton.takeFunds(
			ammType,
			howMuchYouCanActuallyLoad )
		)
		{
			Core.DebugLog( "startReload: somehow takeFunds failed?!");
			
			return;
		}

		// The clip grows only after the inventory has paid. wpState stays Reload;
		// onWeaponReloadFinished returns it to Idle.
		activeSlot.count += howMuchYouCanActuallyLoad;
		
		System_Characters.Trigger_OnLocalPlayerChangedActiveWeapon( slotType );
		
		System_Inventory.singleton.onInventoryModified();

	}
	
	/// <summary>
	/// Enters Reload and schedules ReloadFillClip 1 s later; calls while already reloading, on a
	/// turret or without a weapon are ignored.
	/// </summary>
	internal void startReload()
	{
		
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.curWeapon == null )
		{
			Core.DebugLog( "Character::startReload: can't start reload because weapon is null" );
			
			return;
		}
		
		if ( this.wpState == CharWeaponState.Reload )
		{
			Core.DebugLog( "Character::startReload: alreaedy reloading" );
			
			return;
		}

		wpState = CharWeaponState.Reload;
		
		
		
		Invoke( "ReloadFillClip", 1.0f );
		
		chrAudio.OnReload( bLocalPlayer, curWeapon.itemType, curWeapon );
	}

	internal int getCurWeaponID()
	{
		if ( curWeapon == null )
		{
			return -1;
		}

		return curWeapon.weaponId;
	}
	
	internal int getNextWeaponID()
	{
		if ( this.nextWeapon == null )
		{
			return -1;
		}

		return this.nextWeapon.weaponId;
	}

	/// <summary>
	/// Parents the weapon to a right-hand bone found by name, creating a positioned dummy child
	/// under other hand-bone names when needed, then applies a fixed local offset, rotation and
	/// scale by weapon class and uiName, and activates it. If no hand bone is found the weapon is
	/// not reparented but still gets the offsets.
	/// </summary>
	public void attachWeapon(
		Weapon w
	)
	{
		if ( w == null )
		{
			return;
		}

		Transform boneRight = this.transform.FindDeepChild( "bb_male_RightHand" );

		if ( boneRight == null )
		{
			// The dummy is searched before being created, so each rig gets at most one.
			string dummyName = "MyGunBoneFixDummy";
			
			// weapon fix
			boneRight = this.transform.FindDeepChild( dummyName );

			if ( boneRight == null )
			{
				Transform handBone = this.transform.FindDeepChild( "Hand_R" );
				
				if ( handBone != null )
				{
					GameObject dummy = new GameObject( dummyName );
					// make dummy
					dummy.transform.SetParent( handBone );
								
					dummy.transform.localPosition = new Vector3( 0.164f, 0.007f ,0.011f );
					dummy.transform.localEulerAngles = new Vector3( 87.337f, 217.902f, 136.632f );
					dummy.transform.localScale = Vector3.one * 0.04f;

					boneRight = dummy.transform;
				}
				else
				{
					handBone = this.transform.FindDeepChild( "Chr_RightHand" );
					if ( handBone != null )
					{
						GameObject dummy = new GameObject( dummyName );
						// make dummy
						dummy.transform.SetParent( handBone );
							
						dummy.transform.localPosition = Vector3.zero;
						dummy.transform.localEulerAngles = new Vector3( 0, 0, 90 );
						dummy.transform.localScale = Vector3.one * 0.01f;
							
						
						boneRight = dummy.transform;
					}
					else
					{
						handBone = this.transform.FindDeepChild( "Hand_Right_jnt" );
						if ( handBone != null )
						{
							GameObject dummy = new GameObject( dummyName );
						// make dummy
							dummy.transform.SetParent( handBone );
							
							dummy.transform.localPosition = Vector3.zero;
							dummy.transform.localEulerAngles = new Vector3( 0, 0, 180 );
							dummy.transform.localScale = Vector3.one * 2.0f;
							
						
							boneRight = dummy.transform;
						}
					}
				}
			}
		}

/////////////////
		if ( boneRight != null )
		{
			w.transform.SetParent( boneRight.transform,false);
		}
		
		// Weapons are matched by class, then by uiName; a rifle with an unlisted name falls to the
		// last branch.
		if ( w.weaponClass == WeaponClass.Rifle )
		{
			if ( w.uiName.CompareTo( "Rifle" ) == 0 ) 
			{
				
				w.transform.localPosition = new Vector3( 0.300f, -22.100f, -2.700f );
				w.transform.localEulerAngles = new Vector3( -174.215f, 173.674f, -160.177f );
				w.transform.localScale = ( 1.5f ) * Vector3.one * 0.45f / 0.009331432f;
			}
			else if ( w.uiName.CompareTo( "M249" ) == 0 )
			{
				
				w.transform.localPosition = new Vector3( -8.5f, 5.3f, 6.4f );
				w.transform.localEulerAngles = new Vector3( -11.547f, 82.383f, 94.597f );
				w.transform.localScale = Vector3.one * 110;
			}
			else if ( w.uiName.CompareTo( "G36" ) == 0 || w.uiName.CompareTo( "Bazooka" ) == 0 || w.uiName.CompareTo( "Flamer" ) == 0 || w.uiName.CompareTo( "Shotgun" ) == 0  || w.uiName.CompareTo( "Sniper" ) == 0 )
			{
				w.transform.localPosition = new Vector3( 0.100f, -20.600f, 2.500f );
				w.transform.localEulerAngles = new Vector3( 5.873f, -6.262f, -352.078f );
				w.transform.localScale = Vector3.one * 85;
				
				if ( w.itemType == ItemType.WP_Bazooka)
				{
					w.transform.localScale *= 1.5f;
					
				}
			}
			else
			{
				w.transform.localPosition = new Vector3( 0.300f, -22.100f, -2.700f );
				w.transform.localEulerAngles = new Vector3( -79.452f, -53.359f, -131.680f );
				w.transform.localScale = Vector3.one * 0.45f / 0.009331432f;
			}
			
		}
		else if ( w.weaponClass == WeaponClass.WP_Pistol )
		{
			if ( w.uiName.CompareTo( "Makarov" ) == 0 )
			{
				
				w.transform.localScale = Vector3.one * 3;
				w.transform.localEulerAngles = new Vector3( -109.767f, -205.584f, 28.207f );
				w.transform.localPosition = new Vector3( -2.730f, -17.670f, -1.760f );
			}
			else
			{
				
				w.transform.localPosition = new Vector3( -3.111449f, -11.62661f, 1.178442f );
				w.transform.localEulerAngles = new Vector3( 106.227f, -42.125f, -47.482f );
				w.transform.localScale = Vector3.one * 120;
			}
		}
		else if ( w.weaponClass == WeaponClass.Grenade )
		{
			
			w.transform.localScale = Vector3.one * 2;
			w.transform.localEulerAngles = new Vector3( 0, 0, 0 );
		}
		else if ( w.weaponClass == WeaponClass.Melee )
		{
			
			w.transform.localScale = Vector3.one * 150;
			w.transform.localEulerAngles = new Vector3( 5.765f,32.508f,3.662f );
			w.transform.localPosition = new Vector3( -12.300f,-13.400f, 44.800f );
		}
		
		w.transform.gameObject.SetActive( true );
	}

	/// <summary>
	/// True while a next weapon is pending or the state is Raise or Lower.
	/// </summary>
	public bool isSwitchingWeapon()
	{
		if ( this.nextWeapon != null )
		{
			return true;
		}

		if ( this.wpState == CharWeaponState.Raise )
		{
			return true;
		}

		if ( this.wpState == CharWeaponState.Lower )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Swaps in weapon immediately with no animation and leaves the character idle. A null weapon leaves the
	/// character idle with no weapon.
	/// </summary>
	public void setWeaponNow(
		Weapon weapon
	)
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( curWeapon != null )
		{
			Destroy( curWeapon.gameObject );
		}

		curWeapon = weapon;				

		if ( curWeapon != null )
		{
			attachWeapon( curWeapon );
		}

		nextWeapon = null;	
		
		this.wpState = CharWeaponState.Idle;
		
		refreshMuzzleRef();
	}

	internal bool isParachuting()
	{
		return this.parachute != null;
	}
	



	/// <summary>
	/// Animation callback at the end of lowering: cancels the delayed hide, destroys the old
	/// weapon, then either attaches the pending weapon and enters Raise with a delayed show, or
	/// goes unarmed. The delay shrinks with animation speed: at speed 2 the show comes after 0.4 s.
	/// </summary>
	public void onWeaponPutawayFinished()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.curWeapon == null )
		{
			return;
		}
		
		CancelInvoke("hideCurWeapon");
		
		this.curWeapon.gameObject.active = false;
		
		
		this.curWeapon.transform.SetParent( null );
		
		
		Destroy( this.curWeapon.gameObject );
		this.curWeapon = null;
		
		if ( nextWeapon != null )
		{
			Core.DebugLog( "onWeaponPutawayFinished: weapon pat away, so raisinh new one" );
			wpState = CharWeaponState.Raise;
			attachWeapon( nextWeapon );
			BuildSystem.refreshBuildingHUD();
			Invoke( "showNextWeapon", 0.8f  / CharacterAnimator.weaponChangeAnimSpeed	);
		}
		else
		{
			Core.DebugLog( "onWeaponPutawayFinished: weapon pat away, so now player is unarmed" );
			
			wpState = CharWeaponState.NoWeapon;
		}

		refreshMuzzleRef();
	}

	/// <summary>
	/// Ends a grenade throw only in ThrowGrenade: destroys the held grenade, which must still
	/// exist, and goes unarmed.
	/// </summary>
	internal void onThrowAnimDone()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.wpState != CharWeaponState.ThrowGrenade  )
		{
			return;
		}

		this.wpState = CharWeaponState.NoWeapon;

		Destroy(curWeapon.gameObject);
		curWeapon = null;
	}

	/// <summary>
	/// Completes a raise: cancels the pending delayed show, promotes nextWeapon to current, shows
	/// it and returns to Idle; other states or no pending weapon are ignored.
	/// </summary>
	internal void onWeaponRaiseFinished()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.wpState != CharWeaponState.Raise )
		{
			return;
		}
		
		if  ( nextWeapon == null )
		{
			return;
		}
		CancelInvoke( "showNextWeapon" );

		curWeapon = nextWeapon;

		nextWeapon = null;

		curWeapon.gameObject.SetActive( true );


		this.wpState = CharWeaponState.Idle;
		
		refreshMuzzleRef();
	}
	
	/// <summary>
	/// Invoke targets scheduled by setNextWeapon and onWeaponPutawayFinished; both recheck the
	/// turret and null, so a late call after mounting or clearing does nothing.
	/// </summary>
	private void hideCurWeapon()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( this.curWeapon != null )
		{
			this.curWeapon.gameObject.active = false;
		}
	}
	
	private void showNextWeapon()
	{
		if ( this.usingTurret != null )
		{
			return;
		}
		
		if ( nextWeapon != null )
		{
			nextWeapon.gameObject.active = true;
		}
	}
	
	// sets up in few frames
	public void setNextWeapon(
		Weapon w
	)
	{
		// Unarmed, the weapon is attached at once and raised with a delayed show; armed, the
		// current weapon is lowered with a delayed hide and the putaway callback later raises the
		// new one. Repeated calls during the same transition only replace nextWeapon, and a null
		// weapon while armed lowers to unarmed.
		if ( w == null && curWeapon == null )// prev weapon Null
		{
			return;
		}

		if ( curWeapon == null ) // previously no weapon
		{
			attachWeapon( w );
	
			if ( wpState != CharWeaponState.Raise )
			{
				Invoke( "showNextWeapon", 0.8f / CharacterAnimator.weaponChangeAnimSpeed );
				
				wpState = CharWeaponState.Raise;
				
				BuildSystem.refreshBuildingHUD();
				
				this.chrAudio.OnHideWeapon( this.bLocalPlayer, w.itemType );
			}
		}
		else
		{
			if ( wpState != CharWeaponState.Lower )
			{
				Invoke( "hideCurWeapon", 1.5f / CharacterAnimator.weaponChangeAnimSpeed );

				wpState = CharWeaponState.Lower;
				
				this.chrAudio.OnHideWeapon( this.bLocalPlayer, this.curWeapon.itemType );
			}
		}

		nextWeapon = w;
	}



	

	internal bool isInAir()
	{
		if ( this.bOnGround )
		{
			return false;
		}
		
		return true;
	}

	internal bool isCrouched()
	{
		if ( this.bCrouch )
		{
			return true;
		}

		return false;
	}

	internal bool isAttackHeld()
	{
		if ( this.inp.bAttack )
		{
			return true;
		}
		
		return false;
		
	}

	internal bool isAiming()
	{
		if ( this.inp.bAim )
		{
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Looks up the animator component on demand when ca is not yet cached.
	/// </summary>
	public void enableAnimationOverride()
	{
		if ( this.ca == null )
		{
			this.ca = this.GetComponent<CharacterAnimator>();
		}
		
		this.ca.enableAnimationOverride();
	}
	
	/// <summary>
	/// overrides any anim
	/// </summary>
	/// <param name="state"></param>
	public void setAnimation(
		CharacterState state
	)
	{
		this.ca.setAnimation( state, false );
	}

	public void setTorsoAnimation(
		CharacterTorsoState state 
	)
	{
		this.ca.setTorsoAnimation( state  );
	}

	/// <summary>
	/// Repairs the last vehicle used, even after leaving it; returns false when a repair ran and
	/// true when there was no vehicle.
	/// </summary>
	public bool repairLastUsedVehicle()
	{
		if ( this.lastUsedVehicle != null )
		{
			this.lastUsedVehicle.repairTank();
			
			return false;
		}
		
		return true;	
	}
	

	/// <summary>
	/// Seats the character: leaves any current vehicle, disables the controller, parents to the
	/// vehicle at the seat raised 0.5, or to the tank turret at the commander position when there
	/// is a turret, and plays the sitting animation. A null vehicle only ejects the character.
	/// </summary>
	public void warpToVehicle(
		Vehicle v,
		int seat
	)
	{
		
		// remove from old vehicle
		if ( this.currentVehicle != null )
		{
			this.removeFromVehicle();
		}
		
		
		if ( v == null )
		{
			return;
		}
		
		
		this.currentVehicle = v;
		this.lastUsedVehicle = this.currentVehicle;
		this.currentVehicleSeat = seat;

		this.currentVehicle.owner = this;

		if ( this.controller != null )
		{
			this.controller.enabled = false;
		}

		if ( v.turret == null)
		{
			this.transform.SetParent( v.transform );

			this.transform.localPosition = v.GetSeatLocalPosition( seat );
			
			this.transform.localPosition += new Vector3(
				0,
				0.5f,
				0
			);
			this.transform.localRotation = Quaternion.identity;
		}
		else
		{
			this.transform.SetParent( v.turret.transform );
			
			this.transform.localPosition = v.GetTankTurretCommanderLocalPos();
			
			this.transform.localRotation = Quaternion.identity;
		}

		if ( this.ca != null )
		{
			// sitting idle
			this.ca.setAnimation( CharacterState.SittingIdle, true );
		}
		
		this.onHealthChange();

		if ( this.bLocalPlayer )
		{
			this.myPC.updatePlayerCam();
		}
		
		recalcEyes();
	}
	
	/// <summary>
	/// Releases the turret and re-enables the controller; the weapon references are dropped without
	/// destroying anything.
	/// </summary>
	public void removeFromTurret()
	{
		if ( this.usingTurret == null )
		{
			return;
		}
		
		this.wpState = CharWeaponState.NoWeapon; // required for proper mount animations

		this.curWeapon = null;
		this.nextWeapon = null;
		
		this.usingTurret.owner = null;
		this.usingTurret = null;
		
		if ( this.controller != null )
		{
			this.controller.enabled = true;
		}
	}

	
	/// <summary>
	/// Unparents, clears ownership, moves the character to the vehicle's exit point for its seat,
	/// re-enables control and plays the unarmed idle animation.
	/// </summary>
	public void removeFromVehicle()
	{
		if ( this.currentVehicle == null )
		{
			return;
		}
		this.onHealthChange();
		
		this.transform.SetParent( null );
		
		this.currentVehicle.owner = null;
		
		this.transform.position = this.currentVehicle.GetNearVehiclePositionForSeat( this.currentVehicleSeat );
		
		this.currentVehicle = null;
		
		if ( this.controller != null )
		{
			this.controller.enabled = true;
		}
		if ( this.ca != null )
		{
			this.ca.setAnimation( CharacterState.UnarmedIdle, true );
		}
		
		recalcEyes();
	}
	
	public bool isInVehicle()
	{
		return this.currentVehicle != null;
	}

	public bool isInVehicleOrTurret()
	{
		if ( this.currentVehicle != null )
		{
			return true;
		}
		
		if ( this.usingTurret != null )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Collects every registered character, dead or alive, whose eye point lies strictly within
	/// radius of pos, comparing squared distances.
	/// </summary>
	public static List<Character> getCharactersInRange(
		Vector3 pos,
		float radius
	)
	{
		float rSqd = radius * radius;
		
		List<Character> retVal = new List<Character>();
		
		for ( int i = 0; i < chars.Count; i++ )
		{
			Character ch = chars[ i ];

			Vector3 actualWorldPos = ch.getEyes();
				
			Vector3 dd = actualWorldPos - pos;
				
			float sqdist = dd.sqrMagnitude;

			if ( sqdist < rSqd )
			{
				retVal.Add( ch );
			}
		}

		return retVal;
	}

}

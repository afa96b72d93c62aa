/*
 * Defines the game's control scheme on top of System_InputAction and reacts to its events. On
 * OnReady it registers as a listener, creates the look, move and button actions with keyboard,
 * mouse and touch binds, and subscribes to settings changes, which rebuild the look and move
 * binds. OnInputAction turns action events into player, weapon, building and menu calls, dropping
 * most of them while a menu or dialog is open. Each OnUpdate uses the same menu check to lock or
 * free the cursor, show or hide HUD parts, and set the game speed.
 */
using UnityEngine;

public class System_InputController : ISystem, IActionInputListener, IListener_Settings {
	public static System_InputController singleton;

	/// <summary>
	/// These are assigned in SetupInputs and are null before it runs; the Sprint hold handler reads
	/// actionMoveY.
	/// </summary>
	public static InputAction actionMoveX;
	public static InputAction actionMoveY;

	public static InputAction lookX;
	public static InputAction lookY;

	/// <summary>
	/// Look multipliers are these bases times the sensitivity setting, so sensitivity 1.5 gives 1.5
	/// for mouse look and 3.0 for touch-screen look.
	/// </summary>
	private float baseMouseLookSensitivity = 1.0f;
	private float baseScreenLookSensitivity = 2.0f;
	private float basePadLookSensitivity = 1.0f;

	public System_InputController() {
	}

	/// <summary>
	/// A control-mode change and a sensitivity change both rebuild the look and move binds, because
	/// sensitivity is baked into bind multipliers. Other setting names are ignored.
	/// </summary>
	public void OnSettingsChanged(string name) {
		if(name == "controll_mode") {
			UpdateControllMode();
		}
		if(name =="sensivity") {
			UpdateControllMode();
		}
	}

	/// <summary>
	/// Called by System_InputAction for every action event. OnDown runs the matching gameplay or
	/// menu call, while OnUp and Hold only manage the sprint and attack flags. Each branch compares
	/// against a different name, so one event reaches at most one branch here.
	/// </summary>
	public void OnInputAction(TypeActionInput actionInputType, string actionName, float value) {
		if(actionInputType == TypeActionInput.OnDown) {
			//pause menu - works always!
			if(actionName == "PauseMenu")
				System_PauseMenu.singleton.TogglePuaseMenu();
			if(!isAnyGUIBlockingInput()) {
				// The build actions do nothing while no BuildSystem exists.
				if(actionName.CompareTo("BackBuildable")==0 && BuildSystem.Singleton!= null)
					BuildSystem.Singleton.selectedPrevBuildable();

				if(actionName.CompareTo("NextBuildable")==0 && BuildSystem.Singleton!= null)
					BuildSystem.Singleton.selectedNextBuildable();

				if(actionName.CompareTo("RotateBuildable")==0 && BuildSystem.Singleton!= null)
					BuildSystem.Singleton.selectedNextRotation();

				if(actionName.CompareTo("ToggleCrouch")==0) {
					PlayerCharacter.Singleton.toggleCrouch();
				}

				if(actionName.CompareTo("UseConsumable")==0) {
					System_Characters.useConsumable();
				}

				if(actionName.CompareTo("ThrowThrowable")==0) {
					PlayerCharacter.Singleton.throwWeapon();
				}

				if(actionName.CompareTo("Aim")==0) {
					PlayerCharacter.Singleton.toggleAim();
				}
				if(actionName.CompareTo("lWeapon")==0) {
					Core.DebugLog("ACTION - lWeapon");
					System_Characters.onPrevWeaponButton();
				}
				if(actionName.CompareTo("rWeapon")==0) {
					Core.DebugLog("ACTION - rWeapon");
					System_Characters.onNextWeaponButton();
				}
				if(actionName.CompareTo("Reload")==0) {
					Core.DebugLog("ACTION - Reload");
					System_Characters.onReloadRequestButton();
				}
				if(actionName.CompareTo("ExitVehicle")==0) {
					PlayerCharacter.Singleton.ch.removeFromVehicle();
					PlayerCharacter.Singleton.ch.removeFromTurret();
				}

				// Starting a sprint also stands a crouching character up and clears both aim
				// flags.
				if(actionName.CompareTo("Sprint")==0) {
					PlayerCharacter.Singleton.inp.bSprint = true;
					if(PlayerCharacter.Singleton.ch.bCrouch) {
						PlayerCharacter.Singleton.ch.bCrouch = false;
					}

					PlayerCharacter.Singleton.inp.bAim = false;
					PlayerCharacter.Singleton.inp.bAimScope = false;
				}
				// Fire only raises the attack flag, and the flag stays raised until the Fire OnUp
				// below clears it.
				if(actionName.CompareTo("Fire")==0) {
					PlayerCharacter.Singleton.inp.bAttack = true;
				}
				if(actionName.CompareTo("Jump")==0) {
					PlayerCharacter.Singleton.onButtonJump();
				}
				if(actionName.CompareTo("Inventory")==0) {
					System_UIItems.singleton.ShowInventory();

				}
				if(actionName.CompareTo("OpenExtras")==0) {
					System_UIItems.singleton.ShowExtras();
				}
				if(actionName.CompareTo("OpenAnims")==0) {
					System_UIItems.singleton.ShowAnims();
				}
				if(actionName.CompareTo("OpenUpgrades")==0) {
					System_Upgrades.singleton.uiUpgrades.Show();
				}
				if(actionName.CompareTo("Crafting")==0) {
					System_UIItems.singleton.ShowCrafting();
				}
				if(actionName.CompareTo("Use")==0) {
					System_Interaction.singleton.TryDoInteraction();
				}

			}
		}
		// Releases are handled outside the menu check, so letting go of Sprint or Fire while a
		// menu is open still clears the flag instead of leaving it on.
		if(actionInputType == TypeActionInput.OnUp) {
			if(actionName.CompareTo("Sprint")==0) {
				PlayerCharacter.Singleton.inp.bSprint = false;
			}
			if(actionName.CompareTo("Fire")==0) {
				PlayerCharacter.Singleton.inp.bAttack = false;
			}




		}
		// Sprint is turned off while moving backwards, and not turned on behind a menu. MoveY is
		// registered before Sprint, so its value is already updated for this frame.
		if(actionInputType == TypeActionInput.Hold) {
			if(actionName.CompareTo("Sprint")==0) {
				if(actionMoveY.value < 0.0f) {
					PlayerCharacter.Singleton.inp.bSprint = false;
				} else if(!isAnyGUIBlockingInput()) {
					PlayerCharacter.Singleton.inp.bSprint = true;
				}
			}
		}			
	}
	
	public static SystemGroup __group = SystemGroup.Game;
	
	public override void Load() {
		singleton = this;

		base.Load();
	}
	
	/// <summary>
	/// SetupInputs needs System_InputAction.singleton, which that system's Load sets. It runs
	/// before the settings handler is added, so no settings event reaches UpdateControllMode while
	/// the look and move actions are unset.
	/// </summary>
	public override void OnReady() {
		base.OnReady();

		System_InputAction.singleton.RegisterListener(this);
		SetupInputs();
		System_Settings.eventHandlers.AddHandler(this);
	}
	/// <summary>
	/// Stops action and settings events and clears the singleton. The registered actions and binds
	/// stay in System_InputAction.
	/// </summary>
	public override void Unload() {
		base.Unload();

		System_InputAction.singleton.UnregisterListener(this);
		singleton = null;

		System_Settings.eventHandlers.RemoveHandler(this);
	}
	
	/// <summary>
	/// Each frame sets cursor, HUD and game speed from whether any blocking UI is open. Cursor
	/// state is written only when it differs from the wanted state.
	/// </summary>
	public override void OnUpdate() {
		if(isAnyGUIBlockingInput() == false) {

			if(Cursor.lockState != CursorLockMode.Locked || Cursor.visible) {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}

			if(System_HUD.singleton != null && System_HUD.singleton.uiHud.areHidablesHided)
				System_HUD.singleton.uiHud.ShowHUDHidables();

			System_Main.SetGameSpeed(1.0f);

		} else {
			// With a menu open the cursor is freed and the hideable HUD parts are hidden.
			if(Cursor.lockState != CursorLockMode.None || !Cursor.visible) {
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}

			if(System_HUD.singleton != null && !System_HUD.singleton.uiHud.areHidablesHided)
				System_HUD.singleton.uiHud.HideHUDHidables();

			// Time stops behind menus only in offline play, and not while the player summary
			// shows. Opening the inventory offline sets speed 0, but online it stays 1.
			if(System_GameSummary.singleton.ui_playerSummary.isVisible || NetGame.state != NetGameState.Offline) {
				System_Main.SetGameSpeed(1.0f);
			} else {
				System_Main.SetGameSpeed(0.0f);
			}

		}
	}
	
	/// <summary>
	/// Rebuilds the look and move binds for the current platform and control mode. Bind names are
	/// reused, so a second call retargets and rescales the same binds rather than adding new ones.
	/// On mobile, look uses "axis2" and move uses "axis1"; on desktop, look uses "axis1" for the
	/// mouse.
	/// </summary>
	private void UpdateControllMode() {
		int controll_mode = System_Settings.singleton.GetControllingMode();
		//0 - single touch - look/move
		//1 - single joystick
		//2 - dual joystick
		//3 - triple joystick - 2 movement/aiming
		float sensivity = System_Settings.singleton.GetSenivity();

		
		// Mouse look is bound only off mobile, scaled by the base mouse sensitivity times the
		// setting, e.g. 1.0 × 1.5 = 1.5.
		if(!Core.IsMobile()) {
			System_InputAction.singleton.AddBind(lookX, "axis1", "Mouse X",InputType.UnityAxis,baseMouseLookSensitivity * sensivity);
		}
		
		
		if( !Core.IsMobile()) {
			System_InputAction.singleton.AddBind(lookY, "axis1", "Mouse Y",InputType.UnityAxis,baseMouseLookSensitivity * sensivity);
		}

		// Move keys are bound on every platform. D gives +1 and A gives -1 on MoveX, and W gives
		// +1 and S gives -1 on MoveY, so holding D and A together averages to 0.
		System_InputAction.singleton.AddBind(actionMoveX, "left_key", "D",InputType.UnityKey,1.0f);
		System_InputAction.singleton.AddBind(actionMoveX, "right_key", "A",InputType.UnityKey,-1.0f);

		System_InputAction.singleton.AddBind(actionMoveY, "forward_key", "W",InputType.UnityKey,1.0f);
		System_InputAction.singleton.AddBind(actionMoveY, "backward_key", "S",InputType.UnityKey,-1.0f);
		
		// Each mode picks the custom touch inputs for look and move. A mode outside 0 to 3 adds no
		// touch binds, and binds set by an earlier mode stay, since nothing here removes a bind.
		if(Core.IsMobile()) {
			if(controll_mode == 0) {
				System_InputAction.singleton.AddBind(lookX, "axis2", "Touch_rightScreen_X",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				System_InputAction.singleton.AddBind(lookY, "axis2", "Touch_rightScreen_Y",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				
				System_InputAction.singleton.AddBind(actionMoveX, "axis1", "Touch_leftScreen_X_fixed",InputType.CustomInput,1.0f);
				System_InputAction.singleton.AddBind(actionMoveY, "axis1", "Touch_leftScreen_Y_fixed",InputType.CustomInput,1.0f);
				
			} else if(controll_mode == 1) {
				System_InputAction.singleton.AddBind(lookX, "axis2", "Touch_fullScreen_X",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				System_InputAction.singleton.AddBind(lookY, "axis2", "Touch_fullScreen_Y",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				
				System_InputAction.singleton.AddBind(actionMoveX, "axis1", "Touch_joystick1_X",InputType.CustomInput,1.0f);
				System_InputAction.singleton.AddBind(actionMoveY, "axis1", "Touch_joystick1_Y",InputType.CustomInput,1.0f);
				
			} else if(controll_mode == 2) {
				System_InputAction.singleton.AddBind(lookX, "axis2", "Touch_fullScreen_X",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				System_InputAction.singleton.AddBind(lookY, "axis2", "Touch_fullScreen_Y",InputType.CustomInput,baseScreenLookSensitivity * sensivity);
				
				System_InputAction.singleton.AddBind(actionMoveX, "axis1", "Touch_joystick2_X",InputType.CustomInput,1.0f);
				System_InputAction.singleton.AddBind(actionMoveY, "axis1", "Touch_joystick2_Y",InputType.CustomInput,1.0f);
			} else if(controll_mode == 3) {
				// This mode scales touch look by a further 5: sensitivity 1.5 gives 2.0 × 1.5 × 5
				// = 15.0, against 3.0 in the other modes.
				System_InputAction.singleton.AddBind(lookX, "axis2", "Touch_joystick3_X",InputType.CustomInput,baseScreenLookSensitivity * sensivity*5.0f);
				System_InputAction.singleton.AddBind(lookY, "axis2", "Touch_joystick3_Y",InputType.CustomInput,baseScreenLookSensitivity * sensivity*5.0f);

				System_InputAction.singleton.AddBind(actionMoveX, "axis1", "Touch_joystick1_X",InputType.CustomInput,1.0f);
				System_InputAction.singleton.AddBind(actionMoveY, "axis1", "Touch_joystick1_Y",InputType.CustomInput,1.0f);
			}
		}
		
	}
	
	/// <summary>
	/// Registration order here is the order System_InputAction updates actions in. The look and
	/// move actions must exist before UpdateControllMode binds them, and MoveY comes before Sprint,
	/// which the Sprint hold handler relies on.
	/// </summary>
	private void SetupInputs() {
		//look
		lookX = System_InputAction.singleton.RegisterAction("LookX");
		lookY = System_InputAction.singleton.RegisterAction("LookY");

		//move
		actionMoveX = System_InputAction.singleton.RegisterAction("MoveX");
		actionMoveY = System_InputAction.singleton.RegisterAction("MoveY");
		
		UpdateControllMode();
		
		// Most actions get a keyboard or mouse bind plus a touch-button bind. The mouse buttons
		// for Fire and Aim are skipped on mobile, while touch binds are added on every platform.
		InputAction actionFire = System_InputAction.singleton.RegisterAction("Fire");
		if(!Core.IsMobile()) {
			System_InputAction.singleton.AddBind(actionFire, "key", "Mouse0",InputType.UnityKey,1.0f);
		}
		System_InputAction.singleton.AddBind(actionFire, "touch_button", "Touch_buttonShoot",InputType.CustomInput,1.0f);



		InputAction actionAim = System_InputAction.singleton.RegisterAction("Aim");
		if(!Core.IsMobile()) {
			
			System_InputAction.singleton.AddBind(actionAim, "key", "Mouse1",InputType.UnityKey,1.0f);
		}
		System_InputAction.singleton.AddBind(actionAim, "touch_button", "Touch_buttonToggleAim",InputType.CustomInput,1.0f);
		
		
		InputAction actionReload = System_InputAction.singleton.RegisterAction("Reload");
		System_InputAction.singleton.AddBind(actionReload, "key", "R",InputType.UnityKey,1.0f);
		System_InputAction.singleton.AddBind(actionReload, "touch_button", "Touch_buttonReload",InputType.CustomInput,1.0f);
		
		InputAction actionCrouch = System_InputAction.singleton.RegisterAction("ToggleCrouch");
		System_InputAction.singleton.AddBind(actionCrouch, "key", "C",InputType.UnityKey,1.0f);
		System_InputAction.singleton.AddBind(actionCrouch, "touch_button", "Touch_buttonToggleCrouch",InputType.CustomInput,1.0f);
		
		InputAction actionJump = System_InputAction.singleton.RegisterAction("Jump");
		
		System_InputAction.singleton.AddBind(actionJump, "key", "Space",InputType.UnityKey,1.0f);
		System_InputAction.singleton.AddBind(actionJump, "touch_button", "Touch_buttonJump",InputType.CustomInput,1.0f);
		
		InputAction actionSprint = System_InputAction.singleton.RegisterAction("Sprint");
		System_InputAction.singleton.AddBind(actionSprint, "key", "LeftShift",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionSprint, "touch_button", "Touch_buttonSprint",InputType.CustomInput, 1.0f);
		
		InputAction actionInventory = System_InputAction.singleton.RegisterAction("Inventory");
		System_InputAction.singleton.AddBind(actionInventory, "key", "I",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionInventory, "touch_button", "Touch_buttonInventory",InputType.CustomInput, 1.0f);
		
		InputAction actionCrafting = System_InputAction.singleton.RegisterAction("Crafting");
		System_InputAction.singleton.AddBind(actionCrafting, "key", "N",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionCrafting, "touch_button", "Touch_buttonCrafting",InputType.CustomInput,1.0f);
		
		InputAction actionPauseMenu = System_InputAction.singleton.RegisterAction("PauseMenu");
		System_InputAction.singleton.AddBind(actionPauseMenu, "key", "Escape",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionPauseMenu, "touch_button", "Touch_buttonPauseMenu",InputType.CustomInput,1.0f);
		
		InputAction actionlWeapon = System_InputAction.singleton.RegisterAction("lWeapon");
		System_InputAction.singleton.AddBind(actionlWeapon, "key", "Q",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionlWeapon, "touch_button", "Touch_buttonLeftWeapon",InputType.CustomInput,1.0f);
		
		InputAction actionrWeapon = System_InputAction.singleton.RegisterAction("rWeapon");
		System_InputAction.singleton.AddBind(actionrWeapon, "key", "E",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionrWeapon, "touch_button", "Touch_buttonRightWeapon",InputType.CustomInput,1.0f);
		
		InputAction actionThrow = System_InputAction.singleton.RegisterAction("ThrowThrowable");
		System_InputAction.singleton.AddBind(actionThrow, "key", "G",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionThrow, "touch_button", "Touch_buttonThrow",InputType.CustomInput,1.0f);

		InputAction actionUseConsumable = System_InputAction.singleton.RegisterAction("UseConsumable");
		System_InputAction.singleton.AddBind(actionUseConsumable, "key", "F",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionUseConsumable, "touch_button", "Touch_buttonUseConsumable",InputType.CustomInput,1.0f);

		InputAction actionExitVehicle = System_InputAction.singleton.RegisterAction("ExitVehicle");
		// G is also bound to ThrowThrowable, so one G press raises OnDown for both actions.
		System_InputAction.singleton.AddBind(actionExitVehicle, "key", "G",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionExitVehicle, "touch_button", "Touch_buttonExitVehicle",InputType.CustomInput,1.0f);

		InputAction actionExtras = System_InputAction.singleton.RegisterAction("OpenExtras");
		System_InputAction.singleton.AddBind(actionExtras, "key", "H",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionExtras, "touch_button", "Touch_buttonExtras",InputType.CustomInput,1.0f);

		InputAction actionUpgrades = System_InputAction.singleton.RegisterAction("OpenUpgrades");
		System_InputAction.singleton.AddBind(actionUpgrades, "key", "U",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionUpgrades, "touch_button", "Touch_buttonUpgrades",InputType.CustomInput,1.0f);

		InputAction actionInteract = System_InputAction.singleton.RegisterAction("Use");
		System_InputAction.singleton.AddBind(actionInteract, "key", "Tab",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionInteract, "touch_button", "Touch_buttonUse",InputType.CustomInput, 1.0f);

		//building buttons
		InputAction actionNextBuildable = System_InputAction.singleton.RegisterAction("NextBuildable");
		System_InputAction.singleton.AddBind(actionNextBuildable, "key", "RightArrow",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionNextBuildable, "touch_button", "Touch_NextBuildable",InputType.CustomInput, 1.0f);

		InputAction actionBackBuildable = System_InputAction.singleton.RegisterAction("BackBuildable");
		System_InputAction.singleton.AddBind(actionBackBuildable, "key", "LeftArrow",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionBackBuildable, "touch_button", "Touch_BackBuildable",InputType.CustomInput, 1.0f);

		InputAction actionRotateBuildable = System_InputAction.singleton.RegisterAction("RotateBuildable");
		// R is also bound to Reload, so one R press raises OnDown for both actions.
		System_InputAction.singleton.AddBind(actionRotateBuildable, "key", "R",InputType.UnityKey, 1.0f);
		System_InputAction.singleton.AddBind(actionRotateBuildable, "touch_button", "Touch_RotateBuildable",InputType.CustomInput, 1.0f);

		// OpenAnims has only a keyboard bind, so no touch button can raise it.
		InputAction actionAnims = System_InputAction.singleton.RegisterAction("OpenAnims");
		System_InputAction.singleton.AddBind(actionAnims, "key", "K",InputType.UnityKey, 1.0f);
	}
	

	
	/// <summary>
	/// Returns true while any listed menu, dialog or chooser is visible. OnInputAction uses it to
	/// drop presses, and OnUpdate uses it to free the cursor, hide HUD parts and pause offline
	/// play. Some systems here are null-checked first, while others are used directly and must
	/// exist when this is called.
	/// </summary>
	internal bool isAnyGUIBlockingInput () {
		if(System_UIItems.singleton.ui_inventory.isVisible)
			return true;
		if(System_UIItems.singleton.ui_crafting.isVisible)
			return true;
		if(System_UIItems.singleton.ui_trade.isVisible)
			return true;
		if(System_PauseMenu.singleton.ui_pauseMenu.isVisible)
			return true;

		if(System_Settings.singleton.ui_settings.isVisible)
			return true;
		// The player summary counts as blocking, yet OnUpdate keeps the game speed at 1 while it
		// shows.
		if(System_GameSummary.singleton.ui_playerSummary.isVisible)
			return true;
		if(System_GameSummary.singleton.ui_gameSummary.isVisible)
			return true;
		if(Dialog_DialogFreeGun.Singleton != null && Dialog_DialogFreeGun.Singleton.gameObject.active)
			return true;
		if(UI_ActionChooser.singleton != null && UI_ActionChooser.singleton.AreShownActions())
			return true;
		
		if(System_UIItems.singleton.ui_extras.isVisible)
			return true;

		if(System_UIItems.singleton.ui_anims.isVisible)
			return true;

		if(System_Upgrades.singleton.uiUpgrades.IsVisibile())
			return true;
		
		if( Dialog_DialogFreeGun.Singleton != null && Dialog_DialogFreeGun.Singleton.IsVisible() )
			return true;

		if(System_Gold.singleton != null && System_Gold.singleton.ui_goldWindow.IsVisibile())
			return true;

		return false;
	}
}

/*
 * Turns raw inputs into named actions that raise down, hold and up events. Each action has named
 * binds, and each bind reads a Unity key, a Unity axis, or a slot of the static customInputs array
 * that on-screen buttons write into. OnUpdate samples every bind of every active action, scales
 * it, and tracks how many binds are pressed. It notifies each listener in registration order, and
 * actions are processed in registration order too, so an earlier action already has this frame's
 * value when a later one's events fire.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class System_InputAction : ISystem {
	public static System_InputAction singleton;
	private List<InputAction> actions = new List<InputAction>();
	private List<IActionInputListener> listeners = new List<IActionInputListener>();
	/// <summary>
	/// Magnitudes below this count as released; a bind reading 0.005 is stored as 0 and raises no
	/// event.
	/// </summary>
	private static float InputDeadZone = 0.01f;


	public System_InputAction() {
	}

	public void RegisterListener(IActionInputListener listener) {
		listeners.Add(listener);
	}

	public void UnregisterListener(IActionInputListener listener) {
		listeners.Remove(listener);
	}

	/// <summary>
	/// One slot per CustomInputCode value, indexed by the enum's integer value. It is static so
	/// input components can write to it without an instance.
	/// </summary>
	public static float[] customInputs = new float[Enum.GetValues(typeof(CustomInputCode)).Length];
	public static void UpdateCustomInput(CustomInputCode code,float value)
	{
		customInputs[(int)code] = value;
	}

	public override void Load() {
		singleton = this;

		Input.GetJoystickNames();
		// Starts with every custom slot at 0, so a slot written before Load does not read as
		// pressed.
		ResetInputs();
	}

	public void ResetInputs()
	{
		for(int i=0;i<customInputs.Length;i++)
			customInputs[i] = 0;
	}

	public override void Unload() {
		ResetInputs();
		Input.ResetInputAxes();
		singleton = null;
	}

	public static SystemGroup __group = SystemGroup.Engine;
	public static int __executeOrder = 0;


	/// <summary>
	/// Returns the existing action with this name rather than adding a second one, so repeat calls
	/// are harmless. New actions start active with no binds.
	/// </summary>
	public InputAction RegisterAction(string name) {
		InputAction action = GetAction(name);

		if(action == null) {
			action = new InputAction();
			action.name = name;
			action.binds = new List<InputBind>();
			action.SetActive(true);
			actions.Add(action);
		}

		return action;
	}

	/// <summary>
	/// Binds are matched by bindName within one action. A new bind is appended with no name set, so
	/// the caller must name it.
	/// </summary>
	private InputBind RegisterActionBind(InputAction bindAction, string bindName) {
		for(int i=0; i<bindAction.binds.Count; i++) {
			InputBind bind = bindAction.binds[i];

			if(bind.bindName == bindName)
				return bind;
		}

		InputBind newbind = new InputBind();
		bindAction.binds.Add(newbind);
		return newbind;
	}

	/// <summary>
	/// GetActionBindFromFile returns null, so the bind always comes from RegisterActionBind.
	/// Because that reuses a bind with the same name, calling again with the same bindName
	/// retargets and rescales the existing bind instead of adding one. The multiplier is refreshed
	/// on every call, and SetInput runs again only when the default name or type changed.
	/// </summary>
	public InputBind AddBind(InputAction action, string bindName, string defaultInputName, InputType defaultInputType,float multipler = 1.0f) {
		if(action == null) {
			Core.DebugLog("AddBind(): action is null");
			return null;
		}

		InputBind bind = GetActionBindFromFile(action, bindName);

		if(bind == null ) {
			bind = RegisterActionBind(action, bindName);
			bind.bindName = bindName;
			bind.multipler = multipler;
			bind.SetInput(defaultInputType,defaultInputName, false);
			bind.defaultInputName = defaultInputName;
			bind.defaultInputType = defaultInputType;
	} 

		if(bind != null) {
			bind.multipler = multipler;

			if(bind.defaultInputName != defaultInputName || bind.defaultInputType != defaultInputType) {
				bind.defaultInputName = defaultInputName;
				bind.defaultInputType = defaultInputType;
				bind.SetInput(defaultInputType, defaultInputName, false);
			}
		}

		
		return bind;
	}

	public void ResetBind(InputAction action, InputBind bind) {
			
		bind.SetInput(bind.defaultInputType, bind.defaultInputName, true);
		action.Reset();
	}

	public InputAction GetAction(string name) {
		for(int i=0; i< actions.Count; i++) {
			InputAction act = actions[i];

			if(act.name == name) 
				return act;
		}
		return null;
	}

	public InputBind GetActionBindFromFile(InputAction action, string bindName) {
		return null;
	}
	

	

	private bool IsZero(float val) {
		if(Mathf.Abs(val) < InputDeadZone)
			return true;

		return false;
	}

	private void TriggerInputAction(TypeActionInput inputActionType, string actionName, float value) {
		for(int i=0; i<listeners.Count; i++)
			listeners[i].OnInputAction(inputActionType, actionName, value);
	}

	public bool IsInput(InputType inputType, string inputName) {
		return false;

	}
	
	public override void OnUpdate() {
		for(int actionIndex = 0; actionIndex < actions.Count; actionIndex++)
		{
			InputAction action = actions[actionIndex];
			if(!action.GetActive()) 
				continue;

			float pressedValueSum = 0.0f;
			int pressedBindCount = 0;
			int prevDownCount = action.downCount;

			for(int bindIndex = 0; bindIndex < action.binds.Count; bindIndex++)
			{
				InputBind bind = action.binds[bindIndex];
				string inputName = bind.GetInputName();
				InputType type = bind.GetInputType();
				float oldBindvalue = bind.value;

				// Keys give 0 or 1 for the key code held in fastInputCode, axes give Unity's raw
				// value, and any other type reads the custom slot at fastInputCode.
				if(type == InputType.UnityKey)
					bind.value = (Input.GetKey((KeyCode)bind.fastInputCode)) ? 1 : 0;
				else if(type == InputType.UnityAxis)
					bind.value = Input.GetAxisRaw(inputName);
				else
					bind.value = System_InputAction.customInputs[bind.fastInputCode];

				bind.value *= bind.multipler;

				if(IsZero(bind.value) == false)
				{
					// Only a change from a stored 0 counts as a new press. This works because
					// released binds are stored as exactly 0 below.
					if(oldBindvalue == 0)
					{
						action.downCount++;
						if(action.downCount > action.binds.Count)
							action.downCount = action.binds.Count;
					}

					pressedValueSum += bind.value;
					pressedBindCount += 1;
				}
				else
				{
					if(oldBindvalue != 0)
					{
						action.downCount--;
						if(action.downCount < 0)
							action.downCount = 0;

					}

					// Storing exact zero keeps next frame's press test right when a reading sits
					// inside the dead zone.
					bind.value = 0.0f;
				}
			}
			
			// OnUp fires once, with value 0, on the frame the last pressed bind is released.
			if(prevDownCount > 0 && action.downCount <= 0)
			{
				action.downCount = 0;
				action.value = 0;
				TriggerInputAction(TypeActionInput.OnUp, action.name, action.value);
			}
			else if(action.downCount > 0)
			{
				// The value is the mean of the pressed binds. For example, W (+1) held alone gives
				// 1, while A (-1) and D (+1) held together give 0. Hold fires every frame while
				// down, including the frame that raised OnDown.
				action.value = pressedValueSum / pressedBindCount;

				if(prevDownCount <= 0)
					TriggerInputAction(TypeActionInput.OnDown, action.name, action.value);
				TriggerInputAction(TypeActionInput.Hold, action.name, action.value);
			}
		}
	}
}

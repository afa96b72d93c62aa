/*
 * Moves a remote player's character toward the targets received over the network: position, yaw,
 * pitch, weapon and the tgFlags bit mask. Update does nothing for a dead character. Inside a
 * vehicle the character is pinned to the vehicle. Otherwise it walks toward tgPos at 95% of its
 * run or sprint speed, turns toward the target angles, and maps each flag bit onto input or
 * character state.
 */
using System;
using UnityEngine;

public class NetPlayer : MonoBehaviour
{
	public int playerID = 0;
	public GameObject go = null;

	public CharacterInput inp;

	public Character ch;

	public Vector3 tgPos;

	public float tgYaw;

	public float tgPitch;

	public Vector3 angles;
	public int tgWeapon = 0;
	public Vector3 lastMoveDelta;

	public int tgFlags;

	public bool bMarkedForDelete = false;
	/// <summary>
	/// Accumulates seconds during which the player made no visible move toward tgPos; any movement
	/// resets it.
	/// </summary>
	public float timeSinceDeltaBecameZero = 0.0f;

	public string playerName;
	
	internal NetVehicle myNetVehicle = null;

	public void Clear()
	{
		UnityEngine.Object.Destroy(go);

		go = null;
		inp = null;
		ch = null;
	}

	public void Update()
	{
		if (ch.health <= 0)
		{
			return;
		}

		// Resetting the vehicle's timer each frame marks it as driven for as long as this player
		// is in it.
		if (myNetVehicle != null)
		{
			myNetVehicle.timeSinceHasNoDriver = 0.0f;

			ch.transform.position = myNetVehicle.transform.position;
		} else {
			float moveSpeed;
			float speedMult = 0.95f;

			inp.bSprint = (tgFlags & (int)GenericStateFlags.IS_SPRINT) != 0;

			if (inp.bSprint)
			{
				moveSpeed = ch.sprintSpeed * speedMult;
			}
			else
			{
				moveSpeed = ch.runSpeed * speedMult;
			}

			// change rotation speed
			float rotSpeed = 720;
			float pitchRotSpeed = 180;

			// A gap over 5 units is jumped at once instead of being walked over many frames.
			if (Vector3.Distance(transform.position, tgPos) > 5.0f)
			{
				Core.DebugLog(" fast position snap!");
				transform.position = tgPos;
			}

			// Steps at most speed times frame time, so the step never passes tgPos.
			Vector3 pos = Vector3.MoveTowards(transform.position, tgPos, Time.deltaTime * moveSpeed);
			// Points from the new position back to the old one. Normalize yields zero for a
			// vanishing step, so the small threshold detects "no movement".
			lastMoveDelta = transform.position - pos;
			lastMoveDelta.Normalize();
			if (lastMoveDelta.sqrMagnitude < 0.001f)
			{
				timeSinceDeltaBecameZero += Time.deltaTime;
			} else {
				timeSinceDeltaBecameZero = 0.0f;
			}
			transform.position = pos;

			// Turns at up to 720 degrees per second in yaw and 180 in pitch; MoveTowardsAngle
			// takes the short way across the 0/360 wrap.
			angles.y = Mathf.MoveTowardsAngle(angles.y, tgYaw, rotSpeed * Time.deltaTime);
			inp.pitch = Mathf.MoveTowardsAngle(inp.pitch, tgPitch, pitchRotSpeed * Time.deltaTime);
			// camYaw gets the previous frame's yaw, because inp.yaw is only updated after this
			// line.
			inp.camYaw = inp.yaw;

			transform.eulerAngles = angles;
			inp.yaw = angles.y;

			ch.bCrouch = (tgFlags & (int)GenericStateFlags.IS_CROUCH) != 0;
			ch.doForcedRayGroundCheck();

			inp.bAim = (tgFlags & (int)GenericStateFlags.IS_AIMING) != 0;

			inp.bAttack = (tgFlags & (int)GenericStateFlags.IS_FIRING) != 0;

			bool bReload = (tgFlags & (int)GenericStateFlags.IS_RELOADING) != 0;
			// A reload starts only from Idle, so a flag held over several frames does not restart
			// it.
			if (bReload)
			{
				if (ch.wpState == CharWeaponState.Idle)
				{
					ch.startReload();
				}
			}

			// A new weapon is requested only while no switch is in progress, so one mismatch
			// triggers one switch rather than one per frame.
			if (!ch.isSwitchingWeapon() && ch.getCurWeaponID() != tgWeapon)
			{
				Weapon newWeapon = WeaponManager.Singleton.instanceWeaponForId(tgWeapon);

				ch.setNextWeapon(newWeapon);
			}
		}
	}

	// set char skin
	internal void makeSureThatTeamGameSkinIsSet()
	{
		if (ch != null)
		{
			ch.setupSkinForTeamIfRequired();
		}
	}

}

/*
 * Callbacks for character events: damage, weapon changes and firing by the local player, any
 * player's death (victim, attacker, weapon) or spawn, and the local player becoming a spectator.
 */
using UnityEngine;

public interface IListener_Character
{
	void OnLocalPlayerDamage(Vector3 pos, DamageSource damageSource);

	void OnLocalPlayerChangedActiveWeapon(SlotType slot);

	void OnLocalPlayerFire(SlotType slot);

	void OnPlayerDeath(string nicknameVictim, string nicknameAttacker, ItemType weapon);

	void OnPlayerSpawn(PlayerCharacter character);

	void OnLocalPlayerBecameSpectator();
}

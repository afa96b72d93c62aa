/*
 * Multiplayer game types, with ERROR at zero before the real types.
 */
using UnityEngine;

public enum MultiGameType
{
	ERROR,
	ENDLESS_DM,
	ENDLESS_TDM,
	ROUNDS_DM,
	ROUNDS_TDM,
	NOFIGHTING,
	ROUNDS_ZOMBIES,
	CUSTOM_GAME
}

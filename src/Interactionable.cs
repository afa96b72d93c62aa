/*
 * Contract for interactable objects: target, position, hint text, icon type, a local-player
 * interaction handler and a boolean state.
 */
using UnityEngine;

public interface Interactionable
{
	GameObject GetTarget();

	Vector3 GetInteractionablePosition();

	string GetHint();

	InteractionIconType GetInteractionIcoType();

	void OnLocalPlayerInteraction();

	bool GetState();
}

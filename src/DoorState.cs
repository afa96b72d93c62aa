/*
 * States of a door cycle, including the Opening and Closing transitions.
 */
using UnityEngine;

internal enum DoorState
{
	Closed,
	Opening,
	Open,
	Closing
}

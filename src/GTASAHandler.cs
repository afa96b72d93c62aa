/*
 * Handling preset names, including three A45 variants and Bike.
 */
using UnityEngine;

public enum GTASAHandler
{
	Premier,
	Infernus,
	Huntley,
	Elegy,
	A45_RWD,
	A45_AWD,
	A45_FWD,
	Bike
}

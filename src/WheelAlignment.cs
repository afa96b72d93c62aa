/*
 * Wheel position bits: Front, Mid and Rear combine with Left or Right, and two masks select each
 * group.
 */
using System;

[Flags]
public enum WheelAlignment
{
	None = 0,
	Front = 1,
	Mid = 2,
	Rear = 4,
	Left = 8,
	Right = 16,
	LeftRightMask = 8 | 16,
	FrontMidRearMask = 1 | 2 | 4,
	RightFront = 16 | 1,
	LeftFront = 8 | 1,
	RightMid = 16 | 2,
	LeftMid = 8 | 2,
	RightRear = 16 | 4,
	LeftRear = 8 | 4,
	MidFront = 2 | 1,
	MidRear = 2 | 4
}

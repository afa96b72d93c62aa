/*
 * Bit flags for handling; USE_MAXSP_LIMIT is the only nonzero bit.
 */
using System;

[Flags]
public enum HandlingFlag
{
	None = 0x0,
	USE_MAXSP_LIMIT = 0x1
}

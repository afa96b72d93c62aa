/*
 * Bit flags for the six axis directions, one bit each. XAxis, YAxis and ZAxis each combine one
 * opposite pair, and All sets all six bits.
 */
using System;

namespace ProceduralToolkit
{
    [Flags]
    public enum Directions
    {
        None = 0,
        Left = 1,
        Right = 2,
        Down = 4,
        Up = 8,
        Back = 16,
        Forward = 32,
        XAxis = Left | Right, // 3
        YAxis = Down | Up, // 12
        ZAxis = Back | Forward, // 48
        All = Left | Right | Down | Up | Back | Forward // 63
    }
}

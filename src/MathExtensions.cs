using UnityEngine;
using System;

public static class MathExtensions
{
    // This method is used to emulate the rounding behaviour of the old Silverlight
    // game from the scoring calcualtions can be accurately compared.
    public static int RoundAwayFromZeroToInt(this float a_value)
    {
        // Rounds halves away from zero: 2.5 gives 3 and -2.5 gives -3, whereas Math.Round's
        // default would give 2 and -2.
        return (int)Math.Round(a_value, MidpointRounding.AwayFromZero);
    }
}

/*
 * Clamps a long into a range; for example, Clamp(12, 0, 10) takes Max(12, 0) = 12, then Min(12,
 * 10) = 10.
 */
using System;
using UnityEngine;

public class LongMath {

    public static long Clamp(long value, long lowerEnd, long higherEnd) {
        return Math.Min(Math.Max(value, lowerEnd), higherEnd);
    }

}

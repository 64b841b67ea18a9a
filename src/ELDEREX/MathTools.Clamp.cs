/*
 * Keeps a value inside [min, max], for doubles and ints.
 */
using System;

namespace ELDEREX
{
    public static partial class MathTools
    {
        /// <summary>The value kept inside [min, max].</summary>
        public static double Clamp(double value, double min, double max) => Math.Max(min, Math.Min(max, value));

        /// <summary>
        /// When min exceeds max, min is returned.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
    }
}

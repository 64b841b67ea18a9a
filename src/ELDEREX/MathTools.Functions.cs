using System;
using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    /// <summary>Periodic functions shaped like sin(x): period 2π, values in [-1, 1], 0 at x = 0.</summary>
    public static partial class MathTools
    {
        // Fraction of the period reached at x, in [0, 1[.
        private static double Phase(double x)
        {
            var turns = x / (2 * Math.PI);
            return turns - Math.Floor(turns);
        }

        /// <summary>Saw tooth: rises from -1 to 1 along each period, 0 at x = 0, drops back at x = π (mod 2π).</summary>
        public static Func<double, double> SawToothFunction()
        {
            return x => 2 * Phase(x + Math.PI) - 1;
        }

        public static List<double> SawToothFunction(List<double> values)
        {
            return values.Select(SawToothFunction()).ToList();
        }

        /// <summary>Inverse saw tooth: falls from 1 to -1 along each period, 0 at x = 0.</summary>
        public static Func<double, double> InverseSawToothFunction()
        {
            return x => 1 - 2 * Phase(x + Math.PI);
        }

        public static List<double> InverseSawToothFunction(List<double> values)
        {
            return values.Select(InverseSawToothFunction()).ToList();
        }

        /// <summary>Square wave: 1 where sin(x) is positive (first half period), -1 on the second half.</summary>
        public static Func<double, double> SquareFunction()
        {
            return x => Phase(x) < 0.5 ? 1.0 : -1.0;
        }

        public static List<double> SquareFunction(List<double> values)
        {
            return values.Select(SquareFunction()).ToList();
        }

        /// <summary>Triangle wave (zig zag): straight lines through 0 at x = 0, 1 at π/2, 0 at π, -1 at 3π/2.</summary>
        public static Func<double, double> TriangleWave()
        {
            return x => 4 * Math.Abs(Phase(x - Math.PI / 2) - 0.5) - 1;
        }

        public static List<double> TriangleWave(List<double> values)
        {
            return values.Select(TriangleWave()).ToList();
        }
    }
}

// Stand-in for RhinoCommon (Rhino's SDK), written from the plug-in's callers: plain math only.
using System;

namespace Rhino
{
    public static class RhinoMath
    {
        /// <summary>
        /// RhinoCommon's ZeroTolerance is 2^-32, about 2.3e-10. This stub's 1e-12 is far smaller,
        /// so tests against it are stricter here.
        /// </summary>
        public const double ZeroTolerance = 1e-12;
        public const double SqrtEpsilon = 1.490116119385e-8;
        public const double UnsetValue = -1.23432101234321e+308;
        public const float UnsetSingle = -1.234321e+38f;
        public const double DefaultAngleTolerance = Math.PI / 180.0;

        public static double ToRadians(double degrees) => degrees * Math.PI / 180.0;

        public static double ToDegrees(double radians) => radians * 180.0 / Math.PI;

        public static bool IsValidDouble(double x) => x != UnsetValue && !double.IsNaN(x) && !double.IsInfinity(x);

        public static bool IsValidSingle(float x) => x != UnsetSingle && !float.IsNaN(x) && !float.IsInfinity(x);

        public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;

        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static bool EpsilonEquals(double x, double y, double epsilon) => Math.Abs(x - y) <= epsilon;
    }

    public struct IndexPair
    {
        public IndexPair(int i, int j)
        {
            I = i;
            J = j;
        }

        public int I { get; set; }
        public int J { get; set; }

        public int this[int index] => index == 0 ? I : J;

        public override string ToString() => I + "," + J;
    }
}

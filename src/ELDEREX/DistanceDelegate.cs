using System;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Distances between points, to be used as a DistanceFunction.</summary>
    public static class DistanceDelegate
    {
        public static double Euclidean(Point3d a, Point3d b, double power) => a.DistanceTo(b);

        public static double Manhattan(Point3d a, Point3d b, double power) => Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y) + Math.Abs(a.Z - b.Z);

        public static double Chebyshev(Point3d a, Point3d b, double power) => Math.Max(Math.Abs(a.X - b.X), Math.Max(Math.Abs(a.Y - b.Y), Math.Abs(a.Z - b.Z)));

        // (|dx|^p + |dy|^p + |dz|^p)^(1/p); a power that is not above 0 is taken as 2.
        public static double Minkowski(Point3d a, Point3d b, double power)
        {
            var p = power > 0 ? power : 2;
            return Math.Pow(Math.Pow(Math.Abs(a.X - b.X), p) + Math.Pow(Math.Abs(a.Y - b.Y), p) + Math.Pow(Math.Abs(a.Z - b.Z), p), 1 / p);
        }
    }
}

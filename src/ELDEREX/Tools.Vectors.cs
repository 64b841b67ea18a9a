using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Tools
    {
        public static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        // Unit vectors spread uniformly over the cone of the given half angle (radian) around the direction, as the
        // rays of a sun seen as a disc.
        public static List<Vector3d> RandomVectorsSun(Vector3d direction, double halfAngle, int number, Random random)
        {
            var axis = direction;
            if (!axis.Unitize())
            {
                axis = Vector3d.ZAxis;
            }
            var plane = new Plane(Point3d.Origin, axis);
            var cosMax = Math.Cos(halfAngle);
            var vectors = new List<Vector3d>();
            for (var i = 0; i < number; i++)
            {
                var cosTheta = 1 - random.NextDouble() * (1 - cosMax);
                var sinTheta = Math.Sqrt(Math.Max(0, 1 - cosTheta * cosTheta));
                var phi = 2 * Math.PI * random.NextDouble();
                vectors.Add(plane.XAxis * (sinTheta * Math.Cos(phi)) + plane.YAxis * (sinTheta * Math.Sin(phi)) + axis * cosTheta);
            }
            return vectors;
        }
    }
}

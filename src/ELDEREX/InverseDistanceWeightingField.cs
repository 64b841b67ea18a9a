using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A vector field interpolating vectors given at points by inverse distance weighting (weights 1 / d^power).</summary>
    public class InverseDistanceWeightingField : IGH_FieldElement
    {
        private readonly List<Point3d> points;
        private readonly List<Vector3d> vectors;
        private readonly double power;

        public InverseDistanceWeightingField(List<Point3d> points, List<Vector3d> vectors, double power)
        {
            this.points = new List<Point3d>(points);
            this.vectors = new List<Vector3d>(vectors);
            this.power = power;
        }

        public Vector3d Force(Point3d location)
        {
            return Interpolate(points, vectors, power, location, double.MaxValue);
        }

        /// <summary>The weighted mean of the vectors of the points nearer than the maximum distance; zero when there is none.</summary>
        internal static Vector3d Interpolate(List<Point3d> points, List<Vector3d> vectors, double power, Point3d location, double maximumDistance)
        {
            var sum = Vector3d.Zero;
            var total = 0.0;
            for (var i = 0; i < points.Count; i++)
            {
                var distance = location.DistanceTo(points[i]);
                if (distance < 1e-12)
                {
                    return vectors[i];
                }
                if (distance > maximumDistance)
                {
                    continue;
                }
                var w = 1.0 / Math.Pow(distance, power);
                sum += vectors[i] * w;
                total += w;
            }
            return total > 0 ? sum / total : Vector3d.Zero;
        }
    }
}

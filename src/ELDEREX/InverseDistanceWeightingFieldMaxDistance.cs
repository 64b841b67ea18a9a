using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Inverse distance weighting of vectors given at points, using only the points within the maximum distance of
    /// effect; zero where there is none.
    /// </summary>
    public class InverseDistanceWeightingFieldMaxDistance : IGH_FieldElement
    {
        private readonly List<Point3d> points;
        private readonly List<Vector3d> vectors;
        private readonly double power;
        private readonly double maximumDistance;

        public InverseDistanceWeightingFieldMaxDistance(List<Point3d> points, List<Vector3d> vectors, double power, double maximumDistance)
        {
            this.points = new List<Point3d>(points);
            this.vectors = new List<Vector3d>(vectors);
            this.power = power;
            this.maximumDistance = maximumDistance;
        }

        public Vector3d Force(Point3d location)
        {
            return InverseDistanceWeightingField.Interpolate(points, vectors, power, location, maximumDistance);
        }
    }
}

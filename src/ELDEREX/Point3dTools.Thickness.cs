using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Point3dTools
    {
        // Fits a plane to the points (given back through plane) and returns how thick the cloud is across it:
        // the distance between the farthest points on either side. 0 when no plane fits (fewer than two distinct points).
        public static double PlaneThickness(List<Point3d> points, ref Plane plane)
        {
            if (Plane.FitPlaneToPoints(points, out var fit) == PlaneFitResult.Failure)
            {
                return 0;
            }
            plane = fit;
            var distances = points.Select(p => fit.DistanceTo(p)).ToList();
            return distances.Max() - distances.Min();
        }
    }
}

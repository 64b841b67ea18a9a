using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Point3dTools
    {
        // The points in order, leaving out each one closer than tolerance to the last one kept.
        public static List<Point3d> SuppressClosePoints(List<Point3d> points, double tolerance)
        {
            var result = new List<Point3d>();
            foreach (var p in points)
            {
                if (result.Count == 0 || result[result.Count - 1].DistanceTo(p) > tolerance)
                {
                    result.Add(p);
                }
            }
            return result;
        }
    }
}

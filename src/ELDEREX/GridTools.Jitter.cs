using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class GridTools
    {
        // Jittered grid over the face of the box that is square to the direction (its lowest along it): cells of
        // spacing by spacing from the box's corner, one point at random in each cell (repeatable through the seed).
        public static List<Point3d> GenerateJitteredGrid2D(Box box, double spacing, Vector3d direction, int seed)
        {
            var points = new List<Point3d>();
            if (!box.IsValid || !(spacing > 0) || !direction.Unitize())
            {
                return points;
            }
            var corners = box.GetCorners();
            var origin = corners[0];
            foreach (var c in corners)
            {
                if ((c - origin) * direction < 0) origin = c;
            }
            var x = box.Plane.XAxis - (box.Plane.XAxis * direction) * direction;
            if (x.Length < 0.5) x = box.Plane.YAxis - (box.Plane.YAxis * direction) * direction;
            x.Unitize();
            var y = Vector3d.CrossProduct(direction, x);
            double uMin = double.MaxValue, uMax = double.MinValue, vMin = double.MaxValue, vMax = double.MinValue;
            foreach (var c in corners)
            {
                var u = (c - origin) * x;
                var v = (c - origin) * y;
                uMin = Math.Min(uMin, u);
                uMax = Math.Max(uMax, u);
                vMin = Math.Min(vMin, v);
                vMax = Math.Max(vMax, v);
            }
            var random = new Random(seed);
            for (var v = vMin; v < vMax; v += spacing)
            {
                for (var u = uMin; u < uMax; u += spacing)
                {
                    var pu = u + random.NextDouble() * Math.Min(spacing, uMax - u);
                    var pv = v + random.NextDouble() * Math.Min(spacing, vMax - v);
                    points.Add(origin + pu * x + pv * y);
                }
            }
            return points;
        }
    }
}

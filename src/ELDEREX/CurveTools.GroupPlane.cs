using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Planar curves grouped by plane: two curves share a group when their normals differ by at most angleTolerance
        // (radians, either side) and the second lies within tolerance of the group's plane. Each curve gets the group's
        // plane moved to its start. Curves that are not planar are left out.
        public static Tuple<List<List<Curve>>, List<List<Plane>>> GroupCurvesByPlane(List<Curve> curves, double tolerance, double angleTolerance)
        {
            var groups = new List<(Plane Plane, List<Curve> Curves, List<Plane> Planes)>();
            foreach (var curve in curves)
            {
                if (curve == null || !curve.TryGetPlane(out var plane, Math.Max(tolerance, RhinoMath.ZeroTolerance)))
                {
                    continue;
                }
                var group = groups.FirstOrDefault(g => Math.Abs(g.Plane.DistanceTo(plane.Origin)) <= tolerance
                    && Math.Min(Vector3d.VectorAngle(g.Plane.ZAxis, plane.ZAxis), Vector3d.VectorAngle(g.Plane.ZAxis, -plane.ZAxis)) <= angleTolerance);
                if (group.Curves == null)
                {
                    group = (plane, new List<Curve>(), new List<Plane>());
                    groups.Add(group);
                }
                group.Curves.Add(curve);
                group.Planes.Add(new Plane(curve.PointAtStart, group.Plane.XAxis, group.Plane.YAxis));
            }
            return Tuple.Create(groups.Select(g => g.Curves).ToList(), groups.Select(g => g.Planes).ToList());
        }
    }
}

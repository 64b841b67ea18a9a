using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace ELDEREX
{
    /// <summary>Grids of points over geometry.</summary>
    public static partial class GridTools
    {
        // Hexagonal grid (points spacing apart, rows spacing * sqrt(3) / 2 apart, every other row shifted by half a
        // spacing) in the plane, centred on its origin, kept where the line along the plane's normal meets the mesh.
        // Each point moves at random by up to jitter * spacing / 2 in the plane. projectOnMesh puts the points on the
        // first mesh hit along the normal, else they stay in the plane.
        public static List<Point3d> GenerateHexagonalGridOnMesh(Mesh mesh, Plane plane, double spacing, double jitter, int seed, bool projectOnMesh)
        {
            var points = new List<Point3d>();
            if (mesh == null || !(spacing > 0))
            {
                return points;
            }
            var corners = mesh.GetBoundingBox(false).GetCorners().Select(c =>
            {
                plane.ClosestParameter(c, out var u, out var v);
                return (U: u, V: v, W: (c - plane.Origin) * plane.ZAxis);
            }).ToList();
            var reach = corners.Max(c => Math.Abs(c.W)) + spacing;
            var rowHeight = spacing * Math.Sqrt(3) / 2;
            var random = new Random(seed);
            var jMin = (int)Math.Floor(corners.Min(c => c.V) / rowHeight) - 1;
            var jMax = (int)Math.Ceiling(corners.Max(c => c.V) / rowHeight) + 1;
            var iMin = (int)Math.Floor(corners.Min(c => c.U) / spacing) - 1;
            var iMax = (int)Math.Ceiling(corners.Max(c => c.U) / spacing) + 1;
            for (var j = jMin; j <= jMax; j++)
            {
                for (var i = iMin; i <= iMax; i++)
                {
                    var u = (i + (Math.Abs(j) % 2) * 0.5) * spacing;
                    var v = j * rowHeight;
                    var angle = 2 * Math.PI * random.NextDouble();
                    var shift = jitter * spacing / 2 * random.NextDouble();
                    var p = plane.PointAt(u + shift * Math.Cos(angle), v + shift * Math.Sin(angle));
                    var hits = Intersection.MeshLine(mesh, new Line(p - plane.ZAxis * reach, p + plane.ZAxis * reach));
                    if (hits != null && hits.Length > 0)
                    {
                        points.Add(projectOnMesh ? hits.OrderBy(h => h.DistanceTo(p)).First() : p);
                    }
                }
            }
            return points;
        }
    }
}

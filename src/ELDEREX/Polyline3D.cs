using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Offsets of closed planar polylines in their own plane, through Clipper2 (one unit being the tolerance).</summary>
    public static class Polyline3D
    {
        // The region inside the closed polyline grown (outCurves) and shrunk (inCurves) by the offset, sharp corners
        // (mitred up to twice the offset); whatever its orientation. Empty when the polyline is not closed and planar.
        public static void Offset(Polyline polyline, double offset, double tolerance, out List<Polyline> outCurves, out List<Polyline> inCurves)
        {
            outCurves = new List<Polyline>();
            inCurves = new List<Polyline>();
            tolerance = Math.Max(tolerance, 1e-9);
            if (polyline == null || polyline.Count < 4 || !polyline.IsClosed || !new PolylineCurve(polyline).TryGetPlane(out var plane, tolerance))
            {
                return;
            }
            var path = Positive(Clipper2Rhino.ToPath(polyline, plane, tolerance));
            outCurves = ToPolylines(Clipper.InflatePaths(new Paths64 { path }, offset / tolerance, JoinType.Miter, EndType.Polygon, 2.0), plane, tolerance);
            inCurves = ToPolylines(Clipper.InflatePaths(new Paths64 { path }, -offset / tolerance, JoinType.Miter, EndType.Polygon, 2.0), plane, tolerance);
        }

        // Agate rings (Nervous System style) in the XY plane: ring k is the outline of the curve's region shrunk by
        // k * offset, less a disc around each inclusion point whose distance has been reached, of radius k * offset
        // minus that distance. Rings stop when nothing is left or at maxRings; branch {k} holds ring k (ring 0 the
        // curve itself).
        public static DataTree<Polyline> OffsetAgate(Curve curve, double offset, List<Point3d> points, List<double> distances, int maxRings, double tolerance)
        {
            var rings = new DataTree<Polyline>();
            tolerance = Math.Max(tolerance, 1e-9);
            if (offset <= 0 || !Clipper2Rhino.ConvertCurveToPolyline(curve, tolerance, out var polyline))
            {
                return rings;
            }
            var plane = Plane.WorldXY;
            var outline = new Paths64 { Positive(Clipper2Rhino.ToPath(polyline, plane, tolerance)) };
            for (var k = 0; k < maxRings; k++)
            {
                var d = k * offset;
                var region = k == 0 ? outline : Clipper.InflatePaths(outline, -d / tolerance, JoinType.Round, EndType.Polygon, 2.0);
                var discs = new Paths64();
                for (var i = 0; i < points.Count; i++)
                {
                    var radius = d - distances[Math.Min(i, distances.Count - 1)];
                    if (radius <= 0) continue;
                    var center = new Path64 { new Point64((long)Math.Round(points[i].X / tolerance), (long)Math.Round(points[i].Y / tolerance)) };
                    discs.AddRange(Clipper.InflatePaths(new Paths64 { center }, radius / tolerance, JoinType.Round, EndType.Round));
                }
                if (discs.Count > 0)
                {
                    region = Clipper.Difference(region, discs, FillRule.NonZero);
                }
                var ring = ToPolylines(region, plane, tolerance);
                if (ring.Count == 0)
                {
                    break;
                }
                rings.AddRange(ring, new GH_Path(k));
            }
            return rings;
        }

        private static Path64 Positive(Path64 path)
        {
            if (!Clipper.IsPositive(path))
            {
                path.Reverse();
            }
            return path;
        }

        private static List<Polyline> ToPolylines(Paths64 paths, Plane plane, double tolerance)
        {
            return paths.Where(p => p.Count > 2).Select(p => Clipper2Rhino.ToPolyline(p, plane, tolerance)).ToList();
        }
    }
}

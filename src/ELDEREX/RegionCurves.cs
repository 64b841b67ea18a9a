using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A planar region: its outer curve and its holes, in a plane, with the zones (slots for connectors) that are cut
    /// out of it.
    /// </summary>
    public class RegionCurves
    {
        public RegionCurves(Plane plane, List<Curve> curves)
        {
            Plane = plane;
            Curves = curves;
        }

        public Plane Plane { get; }

        // Outer curve first, then the holes.
        public List<Curve> Curves { get; }

        public List<Curve> ForbiddenZones { get; } = new List<Curve>();

        public List<Curve> GetCurves() => Curves;

        public void AddForbiddenZones(IEnumerable<Curve> zones)
        {
            ForbiddenZones.AddRange(zones.Where(z => z != null));
        }

        // The region's curves as polygons in the coordinates of a plane (points projected on it).
        public PathsD ToPaths(Plane plane)
        {
            var paths = new PathsD();
            foreach (var curve in Curves)
            {
                if (!curve.TryGetPolyline(out var polyline))
                {
                    polyline = new Polyline(curve.DivideByCount(64, true).Select(curve.PointAt));
                }
                var path = new PathD();
                for (var i = 0; i < polyline.Count - 1; i++)
                {
                    plane.ClosestParameter(polyline[i], out var u, out var v);
                    path.Add(new PointD(u, v));
                }
                paths.Add(path);
            }
            return paths;
        }

        // Closed curves of a plane grouped into regions: each outer curve with the curves right inside it as holes
        // (curves inside holes start new regions), nesting found by Clipper2 (even-odd).
        public static List<RegionCurves> GetRegionsFromCurves(IEnumerable<Curve> curves, Plane plane, double tolerance)
        {
            var paths = new RegionCurves(plane, curves.Where(c => c != null && c.IsClosed).ToList()).ToPaths(plane);
            var tree = new PolyTreeD();
            Clipper.BooleanOp(ClipType.Union, paths, null, tree, FillRule.EvenOdd, Precision(tolerance));
            var regions = new List<RegionCurves>();
            AddRegions(tree, plane, regions);
            return regions;
        }

        private static void AddRegions(PolyPathD node, Plane plane, List<RegionCurves> regions)
        {
            for (var i = 0; i < node.Count; i++)
            {
                var outer = (PolyPathD)node[i];
                var curves = new List<Curve> { ToCurve(outer.Polygon, plane) };
                for (var j = 0; j < outer.Count; j++)
                {
                    var hole = (PolyPathD)outer[j];
                    curves.Add(ToCurve(hole.Polygon, plane));
                    AddRegions(hole, plane, regions);
                }
                regions.Add(new RegionCurves(plane, curves));
            }
        }

        public static int Precision(double tolerance) => Math.Max(0, Math.Min(8, (int)Math.Ceiling(-Math.Log10(Math.Max(tolerance, 1e-8)))));

        public static Curve ToCurve(PathD path, Plane plane)
        {
            var polyline = new Polyline(path.Select(p => plane.PointAt(p.x, p.y)));
            polyline.Add(polyline[0]);
            return new PolylineCurve(polyline);
        }

        public override string ToString() => $"Region of {Curves.Count} curves";
    }
}

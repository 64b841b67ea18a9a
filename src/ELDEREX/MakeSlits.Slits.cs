using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MakeSlits
    {
        // Curve index of the planar closed curves with the slits where the other curves' sheets go through it (an egg
        // crate): where the line common to two planes crosses both regions, the curve of lower index is slit from one
        // end of that stretch to its middle, the other from the middle to the other end, each slit as wide as the
        // other sheet's thickness. Curves in parallel planes are not slit.
        public static List<Curve> MakeSlitsOnCurve1(List<Curve> curves, List<double> thicknesses, int index, double tolerance)
        {
            return SlitCurve(curves, thicknesses, index, tolerance, 1e-3);
        }

        public static List<Curve> SlitCurve(List<Curve> curves, List<double> thicknesses, int index, double tolerance, double angleTolerance)
        {
            var result = new List<Curve>();
            if (!TryPolygon(curves[index], out var plane, out var polygon)) return result;
            var slits = new PathsD();
            for (var j = 0; j < curves.Count; j++)
            {
                if (j == index || !TryPolygon(curves[j], out var other, out var otherPolygon)) continue;
                var (first, second) = index < j ? (plane, other) : (other, plane);
                var direction = Vector3d.CrossProduct(first.ZAxis, second.ZAxis);
                if (direction.Length < angleTolerance || !direction.Unitize()) continue;
                var origin = CommonPoint(first, second, direction);
                var stretches = Overlap(Crossings(plane, polygon, origin, direction), Crossings(other, otherPolygon, origin, direction));
                plane.ClosestParameter(origin, out var ou, out var ov);
                var du = direction * plane.XAxis;
                var dv = direction * plane.YAxis;
                var half = thicknesses[j] / 2;
                foreach (var (a, b) in stretches)
                {
                    var m = (a + b) / 2;
                    // The lower index is slit from a (a thickness past it, to open on the outline) to the middle.
                    var (s0, s1) = index < j ? (a - 2 * half - tolerance, m) : (m, b + 2 * half + tolerance);
                    slits.Add(new PathD
                    {
                        new PointD(ou + s0 * du + half * dv, ov + s0 * dv - half * du), new PointD(ou + s1 * du + half * dv, ov + s1 * dv - half * du),
                        new PointD(ou + s1 * du - half * dv, ov + s1 * dv + half * du), new PointD(ou + s0 * du - half * dv, ov + s0 * dv + half * du)
                    });
                }
            }
            var precision = RegionCurves.Precision(tolerance);
            var cut = slits.Count > 0 ? Clipper.Difference(new PathsD { polygon }, slits, FillRule.NonZero, precision) : new PathsD { polygon };
            result.AddRange(cut.Select(p => RegionCurves.ToCurve(p, plane)));
            return result;
        }

        private static bool TryPolygon(Curve curve, out Plane plane, out PathD polygon)
        {
            polygon = new PathD();
            if (curve == null || !curve.TryGetPlane(out plane, 1e-6))
            {
                plane = Plane.Unset;
                return false;
            }
            var points = curve.TryGetPolyline(out var polyline) ? polyline.ToList() : curve.DivideByCount(128, true).Select(curve.PointAt).ToList();
            foreach (var p in points.Take(points.Count - (curve.IsClosed ? 1 : 0)))
            {
                plane.ClosestParameter(p, out var u, out var v);
                polygon.Add(new PointD(u, v));
            }
            return polygon.Count >= 3;
        }

        // A point of the line common to two planes (the one nearest the world origin).
        private static Point3d CommonPoint(Plane a, Plane b, Vector3d direction)
        {
            var da = a.ZAxis * (Vector3d)a.Origin;
            var db = b.ZAxis * (Vector3d)b.Origin;
            var p = (da * Vector3d.CrossProduct(b.ZAxis, direction) + db * Vector3d.CrossProduct(direction, a.ZAxis)) / (direction * Vector3d.CrossProduct(a.ZAxis, b.ZAxis));
            return new Point3d(p.X, p.Y, p.Z);
        }

        // Stretches (parameters along the line from origin) where the line lies inside the polygon of the plane.
        private static List<(double, double)> Crossings(Plane plane, PathD polygon, Point3d origin, Vector3d direction)
        {
            plane.ClosestParameter(origin, out var ou, out var ov);
            var du = direction * plane.XAxis;
            var dv = direction * plane.YAxis;
            var ts = new List<double>();
            for (var i = 0; i < polygon.Count; i++)
            {
                PointD a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                var sa = (a.x - ou) * dv - (a.y - ov) * du;
                var sb = (b.x - ou) * dv - (b.y - ov) * du;
                if ((sa > 0) == (sb > 0)) continue;
                var f = sa / (sa - sb);
                var x = a.x + (b.x - a.x) * f - ou;
                var y = a.y + (b.y - a.y) * f - ov;
                ts.Add(x * du + y * dv);
            }
            ts.Sort();
            var stretches = new List<(double, double)>();
            for (var i = 0; i + 1 < ts.Count; i += 2) stretches.Add((ts[i], ts[i + 1]));
            return stretches;
        }

        private static List<(double, double)> Overlap(List<(double, double)> a, List<(double, double)> b)
        {
            var result = new List<(double, double)>();
            foreach (var (a0, a1) in a)
            {
                foreach (var (b0, b1) in b)
                {
                    var s = Math.Max(a0, b0);
                    var e = Math.Min(a1, b1);
                    if (e > s) result.Add((s, e));
                }
            }
            return result;
        }
    }
}

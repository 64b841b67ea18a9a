using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Special;
using Rhino;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Spirals: in a plane (Theodorus, Fermat, logarithmic, polygonal, turtle polyline), on a sphere (loxodrome, constant
    /// distance), along a rail and inside a closed polyline.
    /// </summary>
    public static partial class CurveTools
    {
        // Spiral of Theodorus: right triangles put edge to edge, each with an outer leg of 1, so point k is at sqrt(k + 1)
        // from the centre; the first point is at 1 on X.
        public static Polyline TheodorusSpiral(Plane plane, int triangles)
        {
            var pts = new Polyline { plane.PointAt(1, 0) };
            var angle = 0.0;
            for (var k = 1; k <= triangles; k++)
            {
                angle += Math.Atan(1 / Math.Sqrt(k));
                var r = Math.Sqrt(k + 1);
                pts.Add(plane.PointAt(r * Math.Cos(angle), r * Math.Sin(angle)));
            }
            return pts;
        }

        // Polygonal (Baravelle) spiral: from a vertex of the regular polygon of the given radius, each segment goes to the
        // middle of the current side, a vertex of the next polygon (the middles of the sides). Item1 turns counter-clockwise,
        // Item2 clockwise: point k is at radius * cos(pi / sides)^k, turned by k * pi / sides.
        public static Tuple<Polyline, Polyline> SpiralPolygonal(Plane plane, double radius, int sides, int segments)
        {
            if (sides < 3 || segments < 1)
            {
                return Tuple.Create<Polyline, Polyline>(null, null);
            }
            var half = Math.PI / sides;
            var ccw = new Polyline();
            var cw = new Polyline();
            for (var k = 0; k <= segments; k++)
            {
                var r = radius * Math.Pow(Math.Cos(half), k);
                ccw.Add(plane.PointAt(r * Math.Cos(k * half), r * Math.Sin(k * half)));
                cw.Add(plane.PointAt(r * Math.Cos(k * half), -r * Math.Sin(k * half)));
            }
            return Tuple.Create(ccw, cw);
        }

        // Turtle spiral of lines: starts at the radius on X, the first segment goes along Y, each next one is turned by the
        // angle and its length multiplied by the factor.
        public static Polyline SpiralPolyline(Plane plane, double radius, double angle, double length, double factor, int segments)
        {
            if (segments < 1)
            {
                return null;
            }
            double x = radius, y = 0, heading = 0.5 * Math.PI;
            var pl = new Polyline { plane.PointAt(x, y) };
            for (var i = 0; i < segments; i++)
            {
                x += length * Math.Cos(heading);
                y += length * Math.Sin(heading);
                pl.Add(plane.PointAt(x, y));
                heading += angle;
                length *= factor;
            }
            return pl;
        }

        // Fermat spiral r = a sqrt(theta), theta in [0, 2 pi turns], a so that it ends at rExt.
        public static Curve FermatSpiral(Plane plane, double rExt, double turns) => FermatArm(plane, rExt, turns, 1);

        // The other arm r = -a sqrt(theta), the first one turned by half a turn around the centre.
        public static Curve FermatSpiralReverse(Plane plane, double rExt, double turns) => FermatArm(plane, rExt, turns, -1);

        private static Curve FermatArm(Plane plane, double rExt, double turns, int sign)
        {
            var thetaMax = 2 * Math.PI * turns;
            var n = Math.Max(16, (int)Math.Ceiling(72 * turns));
            var pts = new List<Point3d>();
            for (var i = 0; i <= n; i++)
            {
                var u = (double)i / n;
                var theta = thetaMax * u * u;
                pts.Add(plane.PointAt(sign * rExt * u * Math.Cos(theta), sign * rExt * u * Math.Sin(theta)));
            }
            return Curve.CreateInterpolatedCurve(pts, 3);
        }

        // Logarithmic spiral r = a e^(b theta) with b = tan(slope), whole turns ending at rExt (it starts at a on X).
        public static Curve LogarithmicSpiral(Plane plane, double rExt, double turns, double slope)
        {
            var b = Math.Tan(slope);
            var thetaMax = 2 * Math.PI * turns;
            return LogarithmicArc(plane, rExt * Math.Exp(-b * thetaMax), b, thetaMax);
        }

        // Logarithmic spiral r = r1 e^(b theta) with b = tan(slope), from r1 on X until it reaches r2.
        public static Curve LogarithmicSpiralRadiuses(Plane plane, double r1, double r2, double slope)
        {
            var b = Math.Tan(slope);
            return LogarithmicArc(plane, r1, b, Math.Log(r2 / r1) / b);
        }

        private static Curve LogarithmicArc(Plane plane, double a, double b, double thetaEnd)
        {
            var n = Math.Max(16, (int)Math.Ceiling(Math.Abs(thetaEnd) / (Math.PI / 18)));
            var pts = new List<Point3d>();
            for (var i = 0; i <= n; i++)
            {
                var theta = thetaEnd * i / n;
                var r = a * Math.Exp(b * theta);
                pts.Add(plane.PointAt(r * Math.Cos(theta), r * Math.Sin(theta)));
            }
            return Curve.CreateInterpolatedCurve(pts, 3);
        }

        // Loxodrome (rhumb line) on the sphere centred on the plane, equator in the plane: it crosses every meridian at the
        // bearing (from the north). In Mercator coordinates it is a straight line, so the latitude is gd(longitude / tan(bearing));
        // the longitude runs over the turns, centred on the equator.
        public static Curve Loxodrome(Plane plane, double bearing, double turns, double radius, double pointsPerTurn)
        {
            return Curve.CreateInterpolatedCurve(LoxodromePoints(plane, bearing, turns, radius, pointsPerTurn, out _, out _), 3);
        }

        // The same with circles across the curve at each point to loft a pipe: their radius is the pipe radius at the equator,
        // shrinking as e^(-scale |longitude|) towards the poles, where the arms come closer.
        public static Tuple<Curve, List<Circle>> Loxodrome(Plane plane, double bearing, double turns, double radius, double pointsPerTurn, double pipeRadius, double scale)
        {
            var pts = LoxodromePoints(plane, bearing, turns, radius, pointsPerTurn, out var tangents, out var longitudes);
            var circles = new List<Circle>();
            for (var i = 0; i < pts.Count; i++)
            {
                circles.Add(new Circle(new Plane(pts[i], tangents[i]), pipeRadius * Math.Exp(-scale * Math.Abs(longitudes[i]))));
            }
            return Tuple.Create(Curve.CreateInterpolatedCurve(pts, 3), circles);
        }

        private static List<Point3d> LoxodromePoints(Plane plane, double bearing, double turns, double radius, double pointsPerTurn, out List<Vector3d> tangents, out List<double> longitudes)
        {
            var pts = new List<Point3d>();
            tangents = new List<Vector3d>();
            longitudes = new List<double>();
            var n = Math.Max(2, (int)Math.Ceiling(turns * Math.Max(1, pointsPerTurn)));
            var meridian = Math.Abs(Math.Sin(bearing)) < 1e-9;
            var c = meridian ? 0 : Math.Cos(bearing) / Math.Sin(bearing);
            for (var i = 0; i <= n; i++)
            {
                var u = 2.0 * i / n - 1;
                double lon, lat, dLat;
                if (meridian)
                {
                    lon = 0;
                    lat = 0.5 * Math.PI * u;
                    dLat = 1;
                }
                else
                {
                    lon = Math.PI * turns * u;
                    lat = Math.Atan(Math.Sinh(c * lon));
                    dLat = c * Math.Cos(lat);
                }
                var dLon = meridian ? 0 : 1;
                double cl = Math.Cos(lat), sl = Math.Sin(lat), co = Math.Cos(lon), so = Math.Sin(lon);
                pts.Add(plane.PointAt(radius * cl * co, radius * cl * so, radius * sl));
                var t = plane.XAxis * (-sl * dLat * co - cl * so * dLon) + plane.YAxis * (-sl * dLat * so + cl * co * dLon) + plane.ZAxis * (cl * dLat);
                t.Unitize();
                tangents.Add(t);
                longitudes.Add(lon);
            }
            return pts;
        }

        // Spherical spiral with a constant angular increase (longitude = 2 turns * polar angle) from pole to pole, so its arms
        // are pi R / turns apart along the meridians; spheres of half that radius, centred along it one diameter from the
        // previous one, touch.
        public static Curve SpiralAtConstantDistanceOnSphere(Plane plane, double radius, double turns, out Point3d[] centers, out double sphereRadius)
        {
            Point3d At(double a) => plane.PointAt(radius * Math.Sin(a) * Math.Cos(2 * turns * a), radius * Math.Sin(a) * Math.Sin(2 * turns * a), radius * Math.Cos(a));
            sphereRadius = 0.5 * Math.PI * radius / turns;
            var n = Math.Max(32, (int)Math.Ceiling(72 * turns));
            var pts = Enumerable.Range(0, n + 1).Select(i => At(Math.PI * i / n)).ToList();
            var list = new List<Point3d> { At(0) };
            var fine = 32 * n;
            var lo = 0.0;
            for (var i = 1; i <= fine; i++)
            {
                var hi = Math.PI * i / fine;
                if (At(hi).DistanceTo(list[list.Count - 1]) < 2 * sphereRadius)
                {
                    lo = hi;
                    continue;
                }
                for (var k = 0; k < 50; k++)
                {
                    var mid = 0.5 * (lo + hi);
                    if (At(mid).DistanceTo(list[list.Count - 1]) < 2 * sphereRadius)
                    {
                        lo = mid;
                    }
                    else
                    {
                        hi = mid;
                    }
                }
                list.Add(At(hi));
                lo = hi;
            }
            centers = list.ToArray();
            return Curve.CreateInterpolatedCurve(pts, 3);
        }

        // Curve at a radius going from r1 to r2 around the rail, at a fixed angle in the rail's perpendicular frames (carried
        // along without twist, starting from tangent x Z turned by the angle); sampled until the chords stay within tolerance.
        public static Curve CurveAlongFrenetPlane(Curve rail, double angle, double r1, double r2, double tolerance)
        {
            List<Point3d> Sample(int n)
            {
                var tan = rail.TangentAtStart;
                var x = Vector3d.CrossProduct(tan, Vector3d.ZAxis);
                if (x.Length <= double.Epsilon)
                {
                    x = Vector3d.CrossProduct(tan, Vector3d.YAxis);
                }
                x.Unitize();
                x.Rotate(angle, tan);
                var pts = new List<Point3d>();
                for (var i = 0; i <= n; i++)
                {
                    var s = (double)i / n;
                    rail.NormalizedLengthParameter(s, out var t);
                    var next = rail.TangentAt(t);
                    x = Transform.Rotation(tan, next, Point3d.Origin) * x;
                    x -= next * (x * next);
                    x.Unitize();
                    tan = next;
                    pts.Add(rail.PointAt(t) + x * (r1 + (r2 - r1) * s));
                }
                return pts;
            }
            var count = 16;
            var coarse = Sample(count);
            while (count < 4096)
            {
                var fine = Sample(2 * count);
                var deviation = Enumerable.Range(0, count).Max(i => fine[2 * i + 1].DistanceTo(0.5 * (coarse[i] + coarse[i + 1])));
                coarse = fine;
                count *= 2;
                if (deviation <= tolerance)
                {
                    break;
                }
            }
            return Curve.CreateInterpolatedCurve(coarse, 3);
        }

        // Segmented spiral from the corners of a closed polyline (control points of another curve): turn after turn the
        // corners are scaled towards the centre, from 1 to endPosition, along s^p / (s^p + (1 - s)^p) (linear for p = 1).
        public static Polyline SpiralFromCurve(Curve curve, Point3d center, double turns, double endPosition, double power)
        {
            return SpiralFromCorners(curve, center, turns, endPosition, s => Math.Pow(s, power) / (Math.Pow(s, power) + Math.Pow(1 - s, power)));
        }

        // The same with the scaling along the graph mapper's graph.
        public static Polyline SpiralFromCurve(Curve curve, Point3d center, double turns, double endPosition, GH_GraphMapper graphMapper)
        {
            return SpiralFromCorners(curve, center, turns, endPosition, s => graphMapper.Graph.ValueAt(s));
        }

        private static Polyline SpiralFromCorners(Curve curve, Point3d center, double turns, double endPosition, Func<double, double> shape)
        {
            var corners = SpiralCorners(curve, -1);
            if (corners.Count < 2)
            {
                return null;
            }
            if (!center.IsValid)
            {
                center = new Point3d(corners.Average(p => p.X), corners.Average(p => p.Y), corners.Average(p => p.Z));
            }
            var m = corners.Count;
            var steps = Math.Max(1, (int)Math.Round(turns * m));
            var spiral = new Polyline();
            for (var k = 0; k <= steps; k++)
            {
                var scale = 1 + (endPosition - 1) * shape((double)k / steps);
                spiral.Add(center + (corners[k % m] - center) * scale);
            }
            return spiral;
        }

        // Spiral whose arms are the closed polyline offset inwards by dist per turn, each corner moved along its bisector
        // (offset grows by dist / corners at each corner); it stops before an edge of the offset polyline vanishes.
        public static Polyline SpiralOffsetSimpleFromPolyline(Curve curve, double dist, double turns, double tolerance)
        {
            var corners = SpiralCorners(curve, tolerance);
            if (corners.Count < 3 || !SpiralPlaneOf(corners, out var plane))
            {
                return null;
            }
            var m = corners.Count;
            var inside = SpiralArea(SpiralInPlane(corners, plane)) > 0 ? plane.ZAxis : -plane.ZAxis;
            var normals = new Vector3d[m];
            for (var j = 0; j < m; j++)
            {
                normals[j] = Vector3d.CrossProduct(inside, corners[(j + 1) % m] - corners[j]);
                normals[j].Unitize();
            }
            var bisectors = new Vector3d[m];
            for (var j = 0; j < m; j++)
            {
                var a = normals[(j + m - 1) % m];
                var b = normals[j];
                bisectors[j] = (a + b) / (1 + a * b);
            }
            var limit = double.MaxValue;
            for (var j = 0; j < m; j++)
            {
                var e = corners[(j + 1) % m] - corners[j];
                var length = e.Length;
                e.Unitize();
                var shrink = (bisectors[j] - bisectors[(j + 1) % m]) * e;
                if (shrink > 1e-12)
                {
                    limit = Math.Min(limit, length / shrink);
                }
            }
            var spiral = new Polyline();
            var steps = Math.Max(1, (int)Math.Round(turns * m));
            for (var k = 0; k <= steps; k++)
            {
                var d = dist * k / m;
                if (d > limit)
                {
                    break;
                }
                spiral.Add(corners[k % m] + bisectors[k % m] * d);
            }
            return spiral;
        }

        // Fills a closed convex polyline (control points of another curve) with a spiral: the arms go from each inward
        // offset (by distance, half-plane clipping) to the next one, all starting nearest the start point, and end at the
        // centre of the last offset. Clipping by half-planes needs a convex outline, which is what the callers ask.
        public static List<Polyline> SpiralsFromCurve(Curve curve, Point3d start, double distance, double tolerance, bool clockwise, bool convex)
        {
            var corners = SpiralCorners(curve, -1);
            var spirals = new List<Polyline>();
            if (corners.Count < 3 || distance <= 0 || !SpiralPlaneOf(corners, out var plane))
            {
                return spirals;
            }
            var outline = SpiralInPlane(corners, plane);
            if (SpiralArea(outline) < 0)
            {
                outline.Reverse();
            }
            plane.ClosestParameter(start, out var su, out var sv);
            var loops = new List<List<Point2d>>();
            for (var loop = outline; loop.Count >= 3 && SpiralArea(loop) > tolerance * tolerance; loop = SpiralClip(outline, distance * loops.Count, tolerance))
            {
                loops.Add(loop);
            }
            if (loops.Count == 0)
            {
                return spirals;
            }
            var last = loops[loops.Count - 1];
            var centre = new Point2d(last.Average(p => p.X), last.Average(p => p.Y));
            loops = loops.Select(l => SpiralStartAt(clockwise ? Enumerable.Reverse(l).ToList() : l, new Point2d(su, sv))).ToList();
            loops.Add(new List<Point2d> { centre });
            var spiral = new Polyline();
            for (var i = 0; i + 1 < loops.Count; i++)
            {
                var a = SpiralFractions(loops[i]);
                var b = SpiralFractions(loops[i + 1]);
                foreach (var s in a.Concat(b).Where(f => f < 1).Distinct().OrderBy(f => f))
                {
                    var p = SpiralLoopAt(loops[i], a, s);
                    var q = SpiralLoopAt(loops[i + 1], b, s);
                    spiral.Add(plane.PointAt(p.X + s * (q.X - p.X), p.Y + s * (q.Y - p.Y)));
                }
            }
            spiral.Add(plane.PointAt(centre.X, centre.Y));
            spiral.DeleteShortSegments(tolerance);
            spirals.Add(spiral);
            return spirals;
        }

        // Corners of a closed curve without the closing one: the polyline's points, the control points of another curve, or,
        // with a tolerance > 0, points dividing it until each chord stays within the tolerance.
        private static List<Point3d> SpiralCorners(Curve curve, double tolerance)
        {
            List<Point3d> pts;
            if (curve.TryGetPolyline(out var polyline))
            {
                pts = polyline.ToList();
            }
            else if (tolerance <= 0)
            {
                pts = curve.ToNurbsCurve().Points.Select(c => c.Location).ToList();
            }
            else
            {
                var n = 8;
                while (n < 65536)
                {
                    var d = curve.Domain;
                    var ok = true;
                    for (var i = 0; i < n && ok; i++)
                    {
                        var a = curve.PointAt(d.ParameterAt((double)i / n));
                        var b = curve.PointAt(d.ParameterAt((i + 1.0) / n));
                        ok = curve.PointAt(d.ParameterAt((i + 0.5) / n)).DistanceTo(0.5 * (a + b)) <= tolerance;
                    }
                    if (ok)
                    {
                        break;
                    }
                    n *= 2;
                }
                pts = Enumerable.Range(0, n + 1).Select(i => curve.PointAt(curve.Domain.ParameterAt((double)i / n))).ToList();
            }
            pts = pts.Where((p, i) => i == 0 || p.DistanceTo(pts[i - 1]) > RhinoMath.ZeroTolerance).ToList();
            if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.ZeroTolerance)
            {
                pts.RemoveAt(pts.Count - 1);
            }
            return pts;
        }

        // Plane through the first corner fitted to the corners, its normal turned towards +Z.
        private static bool SpiralPlaneOf(List<Point3d> corners, out Plane plane)
        {
            if (Plane.FitPlaneToPoints(corners, out plane) != PlaneFitResult.Success)
            {
                return false;
            }
            var z = plane.ZAxis;
            if (z.Z < 0 || (z.Z == 0 && (z.Y < 0 || (z.Y == 0 && z.X < 0))))
            {
                z = -z;
            }
            plane = new Plane(corners[0], z);
            return true;
        }

        private static List<Point2d> SpiralInPlane(List<Point3d> pts, Plane plane)
        {
            return pts.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return new Point2d(u, v);
            }).ToList();
        }

        private static double SpiralArea(List<Point2d> pts)
        {
            var area = 0.0;
            for (var i = 0; i < pts.Count; i++)
            {
                var a = pts[i];
                var b = pts[(i + 1) % pts.Count];
                area += a.X * b.Y - b.X * a.Y;
            }
            return 0.5 * area;
        }

        // The counter-clockwise convex outline cut by each of its edges moved inwards by d.
        private static List<Point2d> SpiralClip(List<Point2d> outline, double d, double tolerance)
        {
            var result = outline;
            for (var e = 0; e < outline.Count && result.Count > 0; e++)
            {
                var a = outline[e];
                var b = outline[(e + 1) % outline.Count];
                double nx = a.Y - b.Y, ny = b.X - a.X;
                var len = Math.Sqrt(nx * nx + ny * ny);
                double Side(Point2d p) => ((p.X - a.X) * nx + (p.Y - a.Y) * ny) / len - d;
                var clipped = new List<Point2d>();
                for (var i = 0; i < result.Count; i++)
                {
                    var p = result[i];
                    var q = result[(i + 1) % result.Count];
                    double sp = Side(p), sq = Side(q);
                    if (sp >= 0)
                    {
                        clipped.Add(p);
                    }
                    if ((sp >= 0) != (sq >= 0))
                    {
                        var f = sp / (sp - sq);
                        clipped.Add(new Point2d(p.X + f * (q.X - p.X), p.Y + f * (q.Y - p.Y)));
                    }
                }
                result = clipped.Where((p, i) => i == 0 || p.DistanceTo(clipped[i - 1]) > tolerance).ToList();
                if (result.Count > 1 && result[0].DistanceTo(result[result.Count - 1]) <= tolerance)
                {
                    result.RemoveAt(result.Count - 1);
                }
            }
            return result;
        }

        // The loop turned so that it starts at its point nearest to p (put in as a corner when it falls on an edge).
        private static List<Point2d> SpiralStartAt(List<Point2d> loop, Point2d p)
        {
            var best = double.MaxValue;
            var index = 0;
            var nearest = loop[0];
            for (var i = 0; i < loop.Count; i++)
            {
                var a = loop[i];
                var b = loop[(i + 1) % loop.Count];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                var len2 = dx * dx + dy * dy;
                var f = len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2)) : 0;
                var q = new Point2d(a.X + f * dx, a.Y + f * dy);
                if (q.DistanceTo(p) < best - 1e-12)
                {
                    best = q.DistanceTo(p);
                    index = i;
                    nearest = q;
                }
            }
            var result = new List<Point2d> { nearest };
            for (var k = 1; k <= loop.Count; k++)
            {
                var c = loop[(index + k) % loop.Count];
                if (c.DistanceTo(nearest) > 1e-12 && c.DistanceTo(result[result.Count - 1]) > 1e-12)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        // Fraction of the closed loop's length at each of its corners.
        private static List<double> SpiralFractions(List<Point2d> loop)
        {
            var c = new List<double> { 0 };
            for (var i = 1; i <= loop.Count; i++)
            {
                c.Add(c[i - 1] + loop[i - 1].DistanceTo(loop[i % loop.Count]));
            }
            var total = c[c.Count - 1];
            return c.Take(loop.Count).Select(x => total > 0 ? x / total : 0).ToList();
        }

        private static Point2d SpiralLoopAt(List<Point2d> loop, List<double> fractions, double s)
        {
            var i = loop.Count - 1;
            while (i > 0 && fractions[i] > s)
            {
                i--;
            }
            var next = i + 1 < loop.Count ? fractions[i + 1] : 1;
            var f = next > fractions[i] ? (s - fractions[i]) / (next - fractions[i]) : 0;
            var a = loop[i];
            var b = loop[(i + 1) % loop.Count];
            return new Point2d(a.X + f * (b.X - a.X), a.Y + f * (b.Y - a.Y));
        }
    }
}

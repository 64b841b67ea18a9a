using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Straightest geodesics on a mesh cut into triangles: a path goes straight in each triangle and crosses each edge
    /// keeping its angle with the edge (the next triangle unfolded around it), or, on the smooth mesh, turned as the
    /// vertex normals interpolated along it turn. Point to point: shooting from a fan of directions, then refining the angle.
    /// </summary>
    public class GeodesicPath
    {
        private readonly MeshTriangles triangles;
        private readonly bool smoothMesh;

        public GeodesicPath(Mesh mesh, bool smoothMesh)
        {
            triangles = new MeshTriangles(mesh);
            this.smoothMesh = smoothMesh;
        }

        public int NumberOfDivisions { get; set; } = 20;
        public int NumberOfIterations { get; set; } = 20;
        public double MaximumDistance { get; set; } = 1.0;
        public int NumberOfSegments { get; set; } = 10000;
        public bool StopOnNakedEdge { get; set; } = true;
        public bool UseAngleMiddle { get; set; }
        public double Precision { get; set; } = 0.01;

        // Path of length MaximumDistance (at most NumberOfSegments segments) from the closest mesh point, leaving along the direction.
        public Curve GeodesicCurve(Point3d point, Vector3d direction)
        {
            return new PolylineCurve(Trace(point, direction, MaximumDistance));
        }

        // The geodesic from the start whose path passes closest to the end, cut there.
        public Curve GeodesicPointToPointNaive(Point3d from, Point3d to)
        {
            var fan = Fan(from, to, out var basis);
            var best = Enumerable.Range(0, fan.Length).OrderBy(i => fan[i].Item2).First();
            return Refine(from, to, basis, fan, best).Item1;
        }

        // One refined geodesic for each direction of the fan closer to the end than its two neighbours; those reaching
        // the end within Precision (the closest one when none does).
        public List<Curve> GeodesicsFromPointToPoint(Point3d from, Point3d to)
        {
            var fan = Fan(from, to, out var basis);
            var n = fan.Length;
            var refined = Enumerable.Range(0, n)
                .Where(i => fan[i].Item2 <= fan[(i + n - 1) % n].Item2 && fan[i].Item2 < fan[(i + 1) % n].Item2)
                .Select(i => Refine(from, to, basis, fan, i)).Where(r => r.Item1 != null).OrderBy(r => r.Item2).ToList();
            var reached = refined.Where(r => r.Item2 <= Precision).Select(r => r.Item1).ToList();
            return reached.Count > 0 ? reached : refined.Take(1).Select(r => r.Item1).ToList();
        }

        // Distance from the end to the path leaving at angle a, and the path cut at its closest point to the end.
        private Tuple<double, Polyline> Shoot(Point3d from, Point3d to, Vector3d[] basis, double a)
        {
            var path = Trace(from, Math.Cos(a) * basis[0] + Math.Sin(a) * basis[1], MaximumDistance);
            if (path.Count < 2) return Tuple.Create(double.MaxValue, path);
            var t = path.ClosestParameter(to);
            var cut = new Polyline(path.Take((int)Math.Floor(t) + 1)) { path.PointAt(t) };
            cut.DeleteShortSegments(1e-12);
            return Tuple.Create(path.PointAt(t).DistanceTo(to), cut);
        }

        private Tuple<double, double>[] Fan(Point3d from, Point3d to, out Vector3d[] basis)
        {
            var n = Math.Max(3, NumberOfDivisions);
            triangles.Closest(from, 0, out var face, out var start);
            var u = face >= 0 ? triangles.ProjectOnFace(face, to - start) : to - from;
            var normal = face >= 0 ? triangles.FaceNormals[face] : Vector3d.ZAxis;
            if (!u.Unitize())
            {
                u = Vector3d.CrossProduct(normal, Math.Abs(normal.X) < 0.9 ? Vector3d.XAxis : Vector3d.YAxis);
                u.Unitize();
            }
            basis = new[] { u, Vector3d.CrossProduct(normal, u) };
            var b = basis;
            return Enumerable.Range(0, n).Select(i => 2 * Math.PI * i / n).Select(a => Tuple.Create(a, Shoot(from, to, b, a).Item1)).ToArray();
        }

        // Narrows the angle around fan direction i: at the middle of each half of the bracket, or (without UseAngleMiddle)
        // at the lowest point of the parabola through the three distances, until within Precision or NumberOfIterations.
        private Tuple<Curve, double> Refine(Point3d from, Point3d to, Vector3d[] basis, Tuple<double, double>[] fan, int i)
        {
            var n = fan.Length;
            var step = 2 * Math.PI / n;
            double lo = fan[i].Item1 - step, mid = fan[i].Item1, hi = fan[i].Item1 + step;
            double dLo = fan[(i + n - 1) % n].Item2, dHi = fan[(i + 1) % n].Item2;
            var best = Shoot(from, to, basis, mid);
            for (var k = 0; k < NumberOfIterations && best.Item1 > Precision; k++)
            {
                var d = best.Item1;
                var denominator = (mid - lo) * (d - dHi) - (mid - hi) * (d - dLo);
                var parabola = mid - 0.5 * ((mid - lo) * (mid - lo) * (d - dHi) - (mid - hi) * (mid - hi) * (d - dLo)) / denominator;
                var candidates = !UseAngleMiddle && Math.Abs(denominator) > 1e-300 && parabola > lo && parabola < hi && Math.Abs(parabola - mid) > 1e-12
                    ? new[] { parabola } : new[] { (lo + mid) / 2, (mid + hi) / 2 };
                foreach (var a in candidates)
                {
                    var shot = Shoot(from, to, basis, a);
                    if (shot.Item1 < best.Item1)
                    {
                        if (a < mid) { hi = mid; dHi = best.Item1; } else { lo = mid; dLo = best.Item1; }
                        mid = a;
                        best = shot;
                    }
                    else if (a < mid) { lo = a; dLo = shot.Item1; }
                    else { hi = a; dHi = shot.Item1; }
                }
            }
            return Tuple.Create(best.Item2.Count > 1 ? (Curve)new PolylineCurve(best.Item2) : null, best.Item1);
        }

        private Polyline Trace(Point3d point, Vector3d direction, double length)
        {
            var path = new Polyline();
            if (!triangles.Closest(point, 0, out var face, out var p)) return path;
            path.Add(p);
            var d = triangles.ProjectOnFace(face, direction);
            if (!d.Unitize()) return path;
            var normal = triangles.Interpolate(face, p, triangles.VertexNormals);
            var remaining = length;
            var stalls = 0;
            while (path.Count <= NumberOfSegments && remaining > 0 && stalls < 8)
            {
                var t = triangles.Exit(face, p, d, out var corner);
                if (corner < 0 || t >= remaining)
                {
                    path.Add(p + d * remaining);
                    break;
                }
                p += d * t;
                remaining -= t;
                stalls = t < 1e-12 ? stalls + 1 : 0;
                if (t >= 1e-12) path.Add(p);
                var next = triangles.Neighbours[face][corner];
                Point3d a = triangles.Corner(face, (corner + 1) % 3), b = triangles.Corner(face, (corner + 2) % 3);
                var edge = b - a;
                edge.Unitize();
                if (next < 0)
                {
                    if (StopOnNakedEdge) break;
                    d = 2 * (d * edge) * edge - d; // reflected back into the triangle
                    continue;
                }
                Vector3d n1 = triangles.FaceNormals[face], n2 = triangles.FaceNormals[next];
                var unfolded = d;
                unfolded.Rotate(Math.Atan2(Vector3d.CrossProduct(n1, n2) * edge, n1 * n2), edge);
                var turned = unfolded;
                if (smoothMesh)
                {
                    var nextNormal = triangles.Interpolate(next, p, triangles.VertexNormals);
                    turned = d;
                    var axis = Vector3d.CrossProduct(normal, nextNormal);
                    if (axis.Unitize()) turned.Rotate(Vector3d.VectorAngle(normal, nextNormal), axis);
                    turned = triangles.ProjectOnFace(next, turned);
                    normal = nextNormal;
                    // Keep the unfolded direction when the turned one would not enter the next triangle.
                    if (!turned.Unitize() || triangles.BarycentricDirection(next, turned)[Array.IndexOf(triangles.Neighbours[next], face)] <= 0) turned = unfolded;
                }
                d = turned;
                face = next;
            }
            return path;
        }
    }
}

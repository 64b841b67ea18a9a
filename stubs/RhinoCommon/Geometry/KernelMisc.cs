// Stand-in for RhinoCommon's kernel services, simplified: Brep meshing hands out the meshes a Brep
// keeps, thickness is measured by one ray per vertex along the inverted normal, and
// ToArcsAndLines fits lines only (Douglas-Peucker within the tolerance), no arcs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public partial class Mesh
    {
        /// <summary>
        /// The meshing parameters are ignored here. The result is copies of the meshes the Brep
        /// already holds, or null when it holds none; RhinoCommon tessellates the Brep faces
        /// according to the parameters.
        /// </summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            if (brep == null)
            {
                return null;
            }
            var r = brep.FaceMeshes.Select(m => m.DuplicateMesh()).ToArray();
            return r.Length > 0 ? r : null;
        }

        public static Mesh[] CreateFromBrep(Brep brep) => CreateFromBrep(brep, MeshingParameters.Default);

        public static MeshThicknessMeasurement[] ComputeThickness(IEnumerable<Mesh> meshes, double maximumThickness)
        {
            var list = meshes?.Where(m => m != null).ToList() ?? new List<Mesh>();
            var triangles = list.SelectMany(m => m.Triangles()).ToList();
            var result = new List<MeshThicknessMeasurement>();
            for (var mi = 0; mi < list.Count; mi++)
            {
                var mesh = list[mi];
                if (mesh.Normals.Count != mesh.Vertices.Count) mesh.Normals.ComputeNormals();
                var eps = 1e-9 * Math.Max(1.0, mesh.GetBoundingBox(true).Diagonal.Length);
                for (var v = 0; v < mesh.Vertices.Count; v++)
                {
                    Point3d p = mesh.Vertices[v];
                    var dir = -(Vector3d)mesh.Normals[v];
                    if (!dir.Unitize()) continue;
                    var best = double.MaxValue;
                    foreach (var (_, a, b, c, _) in triangles)
                    {
                        var t = RayTriangle(p, dir, a, b, c);
                        if (!double.IsNaN(t) && t > eps && t < best) best = t;
                    }
                    if (best <= maximumThickness)
                    {
                        result.Add(new MeshThicknessMeasurement(mi, v, best, p, p + dir * best));
                    }
                }
            }
            return result.ToArray();
        }
    }

    public abstract partial class Curve
    {
        /// <summary>
        /// In this stub, angleTolerance, minimumLength and maximumLength are ignored. Curves that
        /// are not polylines are sampled at 64 points before simplifying, so the fit follows those
        /// samples rather than the exact curve.
        /// </summary>
        public PolyCurve ToArcsAndLines(double tolerance, double angleTolerance, double minimumLength, double maximumLength)
        {
            Point3d[] pts;
            if (TryGetPolyline(out var pl))
            {
                pts = pl.ToArray();
            }
            else
            {
                pts = SamplePoints(Brep.Resample(this, 64));
                pts = Simplify(pts, Math.Max(tolerance, RhinoMath.SqrtEpsilon));
            }
            var poly = new PolyCurve();
            for (var i = 1; i < pts.Length; i++)
            {
                if (pts[i].DistanceTo(pts[i - 1]) > RhinoMath.ZeroTolerance) poly.Append(new Line(pts[i - 1], pts[i]));
            }
            return poly.SegmentCount > 0 ? poly : null;
        }

        private static Point3d[] Simplify(Point3d[] pts, double tolerance)
        {
            var keep = new bool[pts.Length];
            keep[0] = keep[pts.Length - 1] = true;
            var stack = new Stack<(int, int)>();
            stack.Push((0, pts.Length - 1));
            while (stack.Count > 0)
            {
                var (a, b) = stack.Pop();
                var line = new Line(pts[a], pts[b]);
                var worst = -1;
                var worstD = tolerance;
                for (var i = a + 1; i < b; i++)
                {
                    var d = line.Length > 0 ? line.DistanceTo(pts[i], true) : pts[i].DistanceTo(pts[a]);
                    if (d > worstD)
                    {
                        worstD = d;
                        worst = i;
                    }
                }
                if (worst < 0) continue;
                keep[worst] = true;
                stack.Push((a, worst));
                stack.Push((worst, b));
            }
            return pts.Where((p, i) => keep[i]).ToArray();
        }
    }
}

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        public static Point3d[] MeshLine(Mesh mesh, Line line) => MeshLineSorted(mesh, line, out _);

        public static Point3d[] MeshLine(Mesh mesh, Line line, out int[] faceIds) => MeshLineSorted(mesh, line, out faceIds);

        // Every triangle hit by the finite segment, ordered from the line's start.
        public static Point3d[] MeshLineSorted(Mesh mesh, Line line, out int[] faceIds)
        {
            var hits = new List<(double t, int face)>();
            if (mesh != null && line.IsValid)
            {
                foreach (var (face, a, b, c, _) in mesh.Triangles())
                {
                    var t = Mesh.RayTriangle(line.From, line.Direction, a, b, c);
                    if (!double.IsNaN(t) && t >= -1e-12 && t <= 1 + 1e-12) hits.Add((t, face));
                }
            }
            hits.Sort((x, y) => x.t.CompareTo(y.t));
            var unique = new List<(double t, int face)>();
            foreach (var h in hits)
            {
                if (unique.Count > 0 && Math.Abs(unique[unique.Count - 1].t - h.t) * line.Length <= 1e-10) continue;
                unique.Add(h);
            }
            faceIds = unique.Select(h => h.face).ToArray();
            return unique.Select(h => line.PointAt(h.t)).ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // A mesh over each line of a network (branch of linePoints: its two point indexes; branch of pointPoints: the
        // neighbours of a point), on the branch of the line. The section is a profile (lateral coordinate in [-1, 1],
        // height coordinate, both times half the width; by default a half circle of 6 points) standing on the normal
        // of the points, repeated on sectionsCount sections from one end to the other; widths go linearly from one end
        // to the other, pinched in the middle by 2^-striction. At a point of two lines the sections are mitred so the two
        // meshes meet; at a free end the mesh is closed by a cap of fansCount fans turning round the end. Flat (no
        // height) when not zBool.
        public static DataTree<Mesh> EnvelopLines(List<Point3d> points, DataTree<int> linePoints, DataTree<int> pointPoints, List<Vector3d> normals, List<double> widths,
            int sectionsCount, double striction, List<double> latCoords, List<double> heightCoords, int fansCount, bool zBool)
        {
            var profile = new List<Point2d>();
            if (latCoords.Count >= 2 && latCoords.Count == heightCoords.Count)
            {
                profile.AddRange(latCoords.Select((x, i) => new Point2d(x, heightCoords[i])));
            }
            else
            {
                profile.AddRange(Enumerable.Range(0, 6).Select(i => new Point2d(Math.Cos(Math.PI * (1 - i / 5.0)), Math.Sin(Math.PI * (1 - i / 5.0)))));
            }
            if (!zBool)
            {
                profile = profile.Select(p => new Point2d(p.X, 0)).ToList();
            }
            var neighbours = new List<int>[points.Count];
            for (var i = 0; i < points.Count; i++)
            {
                var path = new GH_Path(i);
                neighbours[i] = pointPoints.PathExists(path) ? pointPoints.Branch(path).Where(k => k >= 0 && k < points.Count && k != i).ToList() : new List<int>();
            }
            var tree = new DataTree<Mesh>();
            for (var b = 0; b < linePoints.BranchCount; b++)
            {
                var ends = linePoints.Branch(b);
                if (ends.Count < 2 || ends[0] == ends[1] || ends.Any(k => k < 0 || k >= points.Count))
                {
                    continue;
                }
                tree.Add(EnvelopLine(points, neighbours, normals, widths, ends[0], ends[1], Math.Max(2, sectionsCount), striction, profile, Math.Max(2, fansCount)), linePoints.Path(b));
            }
            return tree;
        }

        private static Mesh EnvelopLine(List<Point3d> points, List<int>[] neighbours, List<Vector3d> normals, List<double> widths, int a, int b, int sectionsCount, double striction, List<Point2d> profile, int fansCount)
        {
            var direction = points[b] - points[a];
            direction.Unitize();
            // Lateral axis and width factor at an end: square to the line, or along the mitre at a point of two lines.
            (Vector3d Lateral, double Miter) End(int p)
            {
                var tangent = direction;
                var miter = 1.0;
                if (neighbours[p].Count == 2)
                {
                    var e1 = points[p] - points[neighbours[p][0]];
                    var e2 = points[neighbours[p][1]] - points[p];
                    e1.Unitize();
                    e2.Unitize();
                    var bisector = e1 + e2;
                    if (bisector.Unitize())
                    {
                        tangent = bisector * direction < 0 ? -bisector : bisector;
                        miter = Math.Min(3.0, 1.0 / Math.Max(1e-3, tangent * direction));
                    }
                }
                var lateral = Vector3d.CrossProduct(normals[p], tangent);
                if (!lateral.Unitize())
                {
                    lateral = Vector3d.CrossProduct(Vector3d.ZAxis, tangent);
                    if (!lateral.Unitize()) lateral = Vector3d.XAxis;
                }
                return (lateral, miter);
            }
            var (lateralA, miterA) = End(a);
            var (lateralB, miterB) = End(b);
            var mesh = new Mesh();
            var k = profile.Count;
            for (var s = 0; s < sectionsCount; s++)
            {
                var t = s / (sectionsCount - 1.0);
                var center = points[a] + (points[b] - points[a]) * t;
                var lateral = s == 0 ? lateralA : s == sectionsCount - 1 ? lateralB : Vector3d.CrossProduct(normals[a] * (1 - t) + normals[b] * t, direction);
                if (!lateral.Unitize()) lateral = lateralA;
                var up = Vector3d.CrossProduct(direction, lateral);
                up.Unitize();
                var miter = s == 0 ? miterA : s == sectionsCount - 1 ? miterB : 1.0;
                var half = 0.5 * ((1 - t) * widths[a] + t * widths[b]) * Math.Pow(2, -striction * 4 * t * (1 - t));
                foreach (var p in profile)
                {
                    mesh.Vertices.Add(center + lateral * (p.X * half * miter) + up * (p.Y * half));
                }
                if (s > 0)
                {
                    for (var i = 0; i < k - 1; i++)
                    {
                        var v = (s - 1) * k + i;
                        mesh.Faces.AddFace(v, v + k, v + k + 1, v + 1);
                    }
                }
            }
            if (neighbours[a].Count <= 1) Cap(mesh, points[a], -direction, lateralA, 0.5 * widths[a], profile, fansCount, 0, true);
            if (neighbours[b].Count <= 1) Cap(mesh, points[b], direction, lateralB, 0.5 * widths[b], profile, fansCount, (sectionsCount - 1) * k, false);
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // Half a disc (or dome) beyond an end: meridians turning from the right half of the end section, through the
        // forward direction, to the left half, the profile blended from one half to the other; the first and last
        // meridians are the end section's own vertices.
        private static void Cap(Mesh mesh, Point3d end, Vector3d forward, Vector3d lateral, double half, List<Point2d> profile, int fansCount, int sectionStart, bool atStart)
        {
            var up = Vector3d.CrossProduct(atStart ? -forward : forward, lateral);
            up.Unitize();
            var k = profile.Count;
            var m = k / 2;
            Point2d At(double index)
            {
                var i = Math.Min(k - 2, (int)Math.Floor(index));
                return profile[i] + (profile[i + 1] - profile[i]) * (index - i);
            }
            // Vertex indexes (fractional in the middle of an even profile) from the middle to the side of x of sign
            // side, and their mirrors on the other side.
            var side = atStart ? -1 : 1;
            double Near(int i) => (k - 1) / 2.0 + i - (k % 2 == 0 && i > 0 ? 0.5 : 0);
            double Far(int i) => side > 0 ? Near(i) : k - 1 - Near(i);
            double Other(int i) => k - 1 - Far(i);
            var rings = new List<int[]>();
            for (var j = 0; j <= fansCount; j++)
            {
                var f = j / (double)fansCount;
                var axis = lateral * (side * Math.Cos(Math.PI * f)) + forward * Math.Sin(Math.PI * f);
                var ring = new int[m + 1];
                for (var i = 0; i <= m; i++)
                {
                    var own = j == 0 ? Far(i) : j == fansCount ? Other(i) : -1;
                    if (own >= 0 && own == Math.Floor(own))
                    {
                        ring[i] = sectionStart + (int)own;
                        continue;
                    }
                    var (r, l) = (At(Far(i)), At(Other(i)));
                    var point = end + axis * (side * ((1 - f) * r.X - f * l.X) * half) + up * (((1 - f) * r.Y + f * l.Y) * half);
                    ring[i] = j > 0 && i == 0 && point.DistanceTo(mesh.Vertices[rings[0][0]]) < 1e-6 * (1 + half) ? rings[0][0] : mesh.Vertices.Add(point);
                }
                rings.Add(ring);
            }
            for (var j = 0; j < fansCount; j++)
            {
                for (var i = 0; i < m; i++)
                {
                    var (p0, p1, p2, p3) = (rings[j][i], rings[j][i + 1], rings[j + 1][i + 1], rings[j + 1][i]);
                    if (p0 == p3)
                    {
                        mesh.Faces.AddFace(p0, p2, p1);
                    }
                    else
                    {
                        mesh.Faces.AddFace(p0, p3, p2, p1);
                    }
                }
            }
        }
    }
}

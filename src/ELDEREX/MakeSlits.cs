/*
 * Slices a mesh by a plane: MeshSection scores every vertex by its signed distance to the plane,
 * puts a point on each triangle edge whose ends lie on opposite sides, links the two points of
 * each crossed triangle, and chains those links into closed polylines; GetSlices passes these
 * loops to RegionCurves to build regions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Slices of solids (meshes) by planes, as regions for making them from sheets.</summary>
    public static partial class MakeSlits
    {
        // Regions where the plane cuts the closed mesh.
        public static List<RegionCurves> GetSlices(Mesh mesh, Plane plane, double tolerance)
        {
            return RegionCurves.GetRegionsFromCurves(MeshSection(mesh, plane, tolerance), plane, tolerance);
        }

        // Closed polylines where the plane cuts the mesh: on each mesh edge whose ends lie on both sides of the
        // plane a point, the points of each crossed triangle joined, the segments chained into loops. Vertices on the
        // plane count as above it.
        public static List<Curve> MeshSection(Mesh mesh, Plane plane, double tolerance)
        {
            var side = new double[mesh.Vertices.Count];
            for (var i = 0; i < side.Length; i++)
            {
                var d = plane.DistanceTo(mesh.Vertices[i]);
                // Since no score is ever zero, the two ends of a crossed edge have scores of
                // opposite sign, so the division below never divides by zero.
                side[i] = Math.Abs(d) < 1e-12 ? 1e-12 : d;
            }
            // Points and links are keyed by the sorted vertex pair of an edge, so triangles
            // sharing an edge share one point and one key, which lets the chaining step cross from
            // triangle to triangle.
            var points = new Dictionary<(int, int), Point3d>();
            var links = new Dictionary<(int, int), List<(int, int)>>();
            (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);
            void Link((int, int) a, (int, int) b)
            {
                if (!links.TryGetValue(a, out var la)) links[a] = la = new List<(int, int)>();
                la.Add(b);
            }
            for (var f = 0; f < mesh.Faces.Count; f++)
            {
                var face = mesh.Faces[f];
                // A quad is split along its A–C diagonal into two triangles.
                var triangles = face.IsQuad ? new[] { new[] { face.A, face.B, face.C }, new[] { face.A, face.C, face.D } } : new[] { new[] { face.A, face.B, face.C } };
                foreach (var t in triangles)
                {
                    var crossed = new List<(int, int)>();
                    for (var e = 0; e < 3; e++)
                    {
                        int a = t[e], b = t[(e + 1) % 3];
                        if (side[a] > 0 == side[b] > 0) continue;
                        var key = Key(a, b);
                        if (!points.ContainsKey(key))
                        {
                            // Worked from the sorted key, so an edge always yields the same point;
                            // scores -1 and 3 give s = -1 / (-1 - 3) = 0.25, a quarter of the way
                            // from pa to pb.
                            var s = side[key.Item1] / (side[key.Item1] - side[key.Item2]);
                            Point3d pa = mesh.Vertices[key.Item1], pb = mesh.Vertices[key.Item2];
                            points[key] = pa + (pb - pa) * s;
                        }
                        crossed.Add(key);
                    }
                    // With no zero scores a triangle has either zero or two crossed edges, so this
                    // skips the uncrossed ones.
                    if (crossed.Count != 2) continue;
                    Link(crossed[0], crossed[1]);
                    Link(crossed[1], crossed[0]);
                }
            }
            var curves = new List<Curve>();
            var used = new HashSet<(int, int)>();
            foreach (var start in links.Keys.ToList())
            {
                if (used.Contains(start)) continue;
                var polyline = new Polyline { points[start] };
                used.Add(start);
                var previous = start;
                var current = links[start][0];
                while (!used.Contains(current))
                {
                    used.Add(current);
                    polyline.Add(points[current]);
                    // The default (0, 0) means no next key; no real key equals it, because an edge
                    // from a vertex to itself is never crossed.
                    var next = links[current].FirstOrDefault(k => k != previous && !used.Contains(k));
                    if (links[current].Count < 2 || next == default) break;
                    previous = current;
                    current = next;
                }
                // The loop is closed when its last point links back to the start.
                if (links[current].Contains(start) || current.Equals(start))
                {
                    polyline.Add(polyline[0]);
                }
                polyline.DeleteShortSegments(tolerance / 10);
                // Four points is the least for a closed triangle; open chains, as at mesh holes,
                // fail the closed test and are dropped.
                if (polyline.Count >= 4 && polyline.IsClosedWithinTolerance(tolerance)) curves.Add(new PolylineCurve(polyline));
            }
            return curves;
        }
    }
}

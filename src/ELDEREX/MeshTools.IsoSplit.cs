using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // The mesh cut along the iso lines of its vertex weights into bands: with the iso values sorted, part k holds
        // what lies between value k-1 and value k (the first part below the lowest, the last above the highest). Each
        // triangle (quads cut along A-C) is clipped to the band with the weight interpolated linearly; points where
        // the weight crosses a value are shared by the triangles of a part. Weights within tolerance of a value are
        // lifted by tolerance, as for the iso lines. Empty parts are left out.
        public static Mesh[] MeshIsoSplitting(Mesh mesh, List<double> weights, List<double> isoValues, double tolerance, bool parallel)
        {
            var triangles = new List<int[]>();
            foreach (var f in mesh.Faces)
            {
                triangles.Add(new[] { f.A, f.B, f.C });
                if (f.IsQuad) triangles.Add(new[] { f.A, f.C, f.D });
            }
            var isos = isoValues.Distinct().OrderBy(x => x).ToList();
            var lifted = isos.Select(iso => weights.Select(x => Math.Abs(x - iso) < tolerance ? iso + tolerance : x).ToArray()).ToList();
            var parts = new Mesh[isos.Count + 1];
            void Band(int k)
            {
                var part = new Mesh();
                var index = new Dictionary<(int, int, int), int>();
                // a point of the clipped polygon: a vertex (a, a, -1) or the crossing of edge a-b with value i
                int Vertex((int A, int B, int Iso) key)
                {
                    if (!index.TryGetValue(key, out var id))
                    {
                        Point3d pa = mesh.Vertices[key.A], pb = mesh.Vertices[key.B];
                        var p = pa;
                        if (key.Iso >= 0)
                        {
                            var w = lifted[key.Iso];
                            var s = (isos[key.Iso] - w[key.A]) / (w[key.B] - w[key.A]);
                            p = pa + s * (pb - pa);
                        }
                        id = index[key] = part.Vertices.Add(p);
                    }
                    return id;
                }
                foreach (var t in triangles)
                {
                    var polygon = t.Select(v => (A: v, B: v, Iso: -1)).ToList();
                    if (k > 0) polygon = Clip(polygon, k - 1, true);
                    if (k < isos.Count) polygon = Clip(polygon, k, false);
                    if (polygon.Count < 3) continue;
                    var ids = polygon.Select(Vertex).ToList();
                    for (var i = 1; i + 1 < ids.Count; i++)
                    {
                        if (ids[0] != ids[i] && ids[i] != ids[i + 1] && ids[0] != ids[i + 1]) part.Faces.AddFace(ids[0], ids[i], ids[i + 1]);
                    }
                }
                part.Normals.ComputeNormals();
                parts[k] = part;
            }
            // weight of a polygon point as seen by value i (a crossing of value i lies exactly on it)
            double Weight((int A, int B, int Iso) p, int i)
            {
                if (p.Iso < 0) return lifted[i][p.A];
                if (p.Iso == i) return isos[i];
                var w = lifted[p.Iso];
                var s = (isos[p.Iso] - w[p.A]) / (w[p.B] - w[p.A]);
                return lifted[i][p.A] + s * (lifted[i][p.B] - lifted[i][p.A]);
            }
            // Sutherland-Hodgman: keep the side above (or below) value i. Crossings are taken on mesh edges only, so a
            // band polygon's points lie on the triangle's edges or corners.
            List<(int A, int B, int Iso)> Clip(List<(int A, int B, int Iso)> polygon, int i, bool above)
            {
                var result = new List<(int, int, int)>();
                for (var j = 0; j < polygon.Count; j++)
                {
                    var p = polygon[j];
                    var q = polygon[(j + 1) % polygon.Count];
                    double wp = Weight(p, i) - isos[i], wq = Weight(q, i) - isos[i];
                    bool inP = above ? wp >= 0 : wp <= 0, inQ = above ? wq >= 0 : wq <= 0;
                    if (inP) result.Add(p);
                    if (inP != inQ && wp != 0 && wq != 0)
                    {
                        var edge = EdgeOf(p, q);
                        result.Add((Math.Min(edge.Item1, edge.Item2), Math.Max(edge.Item1, edge.Item2), i));
                    }
                }
                return result;
            }
            if (parallel) Parallel.For(0, parts.Length, Band);
            else for (var k = 0; k < parts.Length; k++) Band(k);
            return parts.Where(p => p.Faces.Count > 0).ToArray();
        }

        // The mesh edge that two points of a clipped triangle lie on.
        private static Tuple<int, int> EdgeOf((int A, int B, int Iso) p, (int A, int B, int Iso) q)
        {
            if (p.Iso < 0 && q.Iso < 0) return Tuple.Create(p.A, q.A);
            if (p.Iso < 0) return Tuple.Create(q.A, q.B);
            if (q.Iso < 0) return Tuple.Create(p.A, p.B);
            // two crossings: on the same edge, or on two edges sharing a corner (the segment is then inside the face
            // and does not cross another value along a mesh edge)
            return Tuple.Create(p.A, p.B);
        }
    }
}

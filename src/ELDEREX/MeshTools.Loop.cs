using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // One step of Loop subdivision (quads are cut in two triangles first): every triangle becomes four through the
        // middles of its edges, the new vertices after the old ones (one per edge, in the order met). Vertices are
        // taken by index, so the mesh must be welded. With linearPositions the points stay on the faces (old
        // vertices unmoved, edge points in the middle), otherwise Loop's masks move them (3/8, 3/8, 1/8, 1/8 for an
        // inner edge, 1/2 1/2 on a naked one; beta of Loop for an inner vertex, 3/4 1/8 1/8 for a naked one).
        // The weights follow the same masks, or are averaged linearly with linearWeights.
        public static (Mesh, double[]) LoopSubdivideWeights(Mesh mesh, double[] weights, bool linearWeights, bool linearPositions)
        {
            var triangles = new List<int[]>();
            foreach (var f in mesh.Faces)
            {
                triangles.Add(new[] { f.A, f.B, f.C });
                if (f.IsQuad)
                {
                    triangles.Add(new[] { f.A, f.C, f.D });
                }
            }
            var n = mesh.Vertices.Count;
            var edges = new Dictionary<(int, int), int>();
            var edgeEnds = new List<(int A, int B)>();
            var opposite = new List<List<int>>();
            var faceEdges = new List<int[]>();
            foreach (var t in triangles)
            {
                var ids = new int[3];
                for (var k = 0; k < 3; k++)
                {
                    int a = t[k], b = t[(k + 1) % 3];
                    var key = (Math.Min(a, b), Math.Max(a, b));
                    if (!edges.TryGetValue(key, out var e))
                    {
                        e = edgeEnds.Count;
                        edges[key] = e;
                        edgeEnds.Add(key);
                        opposite.Add(new List<int>());
                    }
                    opposite[e].Add(t[(k + 2) % 3]);
                    ids[k] = e;
                }
                faceEdges.Add(ids);
            }
            var neighbours = Enumerable.Range(0, n).Select(i => new HashSet<int>()).ToArray();
            var nakedNeighbours = Enumerable.Range(0, n).Select(i => new List<int>()).ToArray();
            for (var e = 0; e < edgeEnds.Count; e++)
            {
                var (a, b) = edgeEnds[e];
                neighbours[a].Add(b);
                neighbours[b].Add(a);
                if (opposite[e].Count == 1)
                {
                    nakedNeighbours[a].Add(b);
                    nakedNeighbours[b].Add(a);
                }
            }
            var points = mesh.Vertices.Select(p => new[] { (double)p.X, p.Y, p.Z }).ToList();
            var values = weights ?? Enumerable.Repeat(1.0, n).ToArray();

            // a mask (vertex indices with their factors) applied to the coordinates or the weights
            double[] Apply(List<(int V, double F)> mask, Func<int, double[]> of)
            {
                var r = new double[of(0).Length];
                foreach (var (v, f) in mask)
                {
                    var x = of(v);
                    for (var k = 0; k < r.Length; k++)
                    {
                        r[k] += f * x[k];
                    }
                }
                return r;
            }
            List<(int, double)> VertexMask(int v)
            {
                if (nakedNeighbours[v].Count == 2)
                {
                    return new List<(int, double)> { (v, 0.75), (nakedNeighbours[v][0], 0.125), (nakedNeighbours[v][1], 0.125) };
                }
                var count = neighbours[v].Count;
                if (count == 0 || nakedNeighbours[v].Count > 0)
                {
                    return new List<(int, double)> { (v, 1) };
                }
                var c = 3.0 / 8 + Math.Cos(2 * Math.PI / count) / 4;
                var beta = (5.0 / 8 - c * c) / count;
                var mask = new List<(int, double)> { (v, 1 - count * beta) };
                mask.AddRange(neighbours[v].Select(u => (u, beta)));
                return mask;
            }
            List<(int, double)> EdgeMask(int e, bool linear)
            {
                var (a, b) = edgeEnds[e];
                if (linear || opposite[e].Count != 2)
                {
                    return new List<(int, double)> { (a, 0.5), (b, 0.5) };
                }
                return new List<(int, double)> { (a, 0.375), (b, 0.375), (opposite[e][0], 0.125), (opposite[e][1], 0.125) };
            }

            var result = new Mesh();
            var newWeights = new List<double>();
            for (var v = 0; v < n; v++)
            {
                var p = linearPositions ? points[v] : Apply(VertexMask(v), i => points[i]);
                result.Vertices.Add(p[0], p[1], p[2]);
                newWeights.Add(linearWeights ? values[v] : Apply(VertexMask(v), i => new[] { values[i] })[0]);
            }
            for (var e = 0; e < edgeEnds.Count; e++)
            {
                var p = Apply(EdgeMask(e, linearPositions), i => points[i]);
                result.Vertices.Add(p[0], p[1], p[2]);
                newWeights.Add(Apply(EdgeMask(e, linearWeights), i => new[] { values[i] })[0]);
            }
            for (var i = 0; i < triangles.Count; i++)
            {
                var t = triangles[i];
                int ab = n + faceEdges[i][0], bc = n + faceEdges[i][1], ca = n + faceEdges[i][2];
                result.Faces.AddFace(t[0], ab, ca);
                result.Faces.AddFace(ab, t[1], bc);
                result.Faces.AddFace(ca, bc, t[2]);
                result.Faces.AddFace(ab, bc, ca);
            }
            result.Normals.ComputeNormals();
            return (result, newWeights.ToArray());
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // The fixed flags with every vertex on a naked edge fixed too.
        public static List<bool> MeshFixBoundary(Mesh mesh, List<bool> fixedList)
        {
            var result = Enumerable.Range(0, mesh.Vertices.Count).Select(i => i < fixedList.Count && fixedList[i]).ToList();
            foreach (var v in NakedVertices(mesh))
            {
                result[v] = true;
            }
            return result;
        }

        // Laplacian smoothing of one weight per vertex (as R. Vaillant describes it): at each step every free vertex takes
        // the weighted mean of its neighbours (along the edges of its faces); fixed vertices keep their weight.
        public static double[] SmoothWeightsRodolpheVaillant(Mesh mesh, List<double> weights, List<bool> fixedList, Smoothing_type type, int steps)
        {
            var neighbours = NeighbourWeights(mesh, type);
            var values = weights.Take(mesh.Vertices.Count).ToArray();
            for (var s = 0; s < steps; s++)
            {
                values = Enumerable.Range(0, values.Length).Select(i =>
                {
                    if (IsFixed(fixedList, i)) return values[i];
                    double sum = type == Smoothing_type.Local ? values[i] : 0, total = type == Smoothing_type.Local ? 1 : 0;
                    foreach (var (j, w) in neighbours[i])
                    {
                        sum += w * values[j];
                        total += w;
                    }
                    return total > 1e-12 ? sum / total : values[i];
                }).ToArray();
            }
            return values;
        }

        // The same smoothing on vectors, component by component.
        public static Vector3d[] SmoothVectorsRodolpheVaillant(Mesh mesh, List<Vector3d> vectors, List<bool> fixedList, Smoothing_type type, int steps)
        {
            return SmoothVectors(mesh, vectors, fixedList, type, steps, null);
        }

        // The same smoothing on vectors kept tangent to the mesh (square to the vertex normals) and of length 1.
        public static Vector3d[] SmoothVectorsRodolpheVaillantUnitVectors(Mesh mesh, List<Vector3d> vectors, List<bool> fixedList, Smoothing_type type, int steps)
        {
            var normals = VertexNormals(mesh);
            return SmoothVectors(mesh, vectors, fixedList, type, steps, (v, i) =>
            {
                var tangent = v - (v * normals[i]) * normals[i];
                return tangent.Unitize() ? tangent : v;
            });
        }

        // Smoothing on the welded mesh (vertices at the same place are one, as in a half-edge mesh such as Plankton's), with
        // cotangent or inverse length weights; a welded vertex is fixed when one of its vertices is (or is naked with
        // fixBoundary). Each vertex gets back the weight of its welded vertex.
        public static List<double> SmoothWeightsWithPlankton(Mesh mesh, List<double> weights, List<bool> fixedList, int steps, bool useCotan, bool fixBoundary)
        {
            var topology = mesh.TopologyVertices;
            var welded = new Mesh();
            var topoWeights = new List<double>();
            var topoFixed = new List<bool>();
            for (var tv = 0; tv < topology.Count; tv++)
            {
                var indices = topology.MeshVertexIndices(tv);
                welded.Vertices.Add(topology[tv]);
                topoWeights.Add(indices.Average(i => weights[i]));
                topoFixed.Add(indices.Any(i => IsFixed(fixedList, i)));
            }
            foreach (var f in mesh.Faces)
            {
                int a = topology.TopologyVertexIndex(f.A), b = topology.TopologyVertexIndex(f.B), c = topology.TopologyVertexIndex(f.C);
                if (f.IsQuad) welded.Faces.AddFace(a, b, c, topology.TopologyVertexIndex(f.D)); else welded.Faces.AddFace(a, b, c);
            }
            if (fixBoundary)
            {
                topoFixed = MeshFixBoundary(welded, topoFixed);
            }
            var smoothed = SmoothWeightsRodolpheVaillant(welded, topoWeights, topoFixed, useCotan ? Smoothing_type.SMOOTH_COTAN : Smoothing_type.SMOOTH_LENGTH, steps);
            return Enumerable.Range(0, mesh.Vertices.Count).Select(i => smoothed[topology.TopologyVertexIndex(i)]).ToList();
        }

        private static Vector3d[] SmoothVectors(Mesh mesh, List<Vector3d> vectors, List<bool> fixedList, Smoothing_type type, int steps, Func<Vector3d, int, Vector3d> constrain)
        {
            var neighbours = NeighbourWeights(mesh, type);
            var values = vectors.Take(mesh.Vertices.Count).Select((v, i) => constrain == null ? v : constrain(v, i)).ToArray();
            for (var s = 0; s < steps; s++)
            {
                values = Enumerable.Range(0, values.Length).Select(i =>
                {
                    if (IsFixed(fixedList, i)) return values[i];
                    var sum = type == Smoothing_type.Local ? values[i] : Vector3d.Zero;
                    double total = type == Smoothing_type.Local ? 1 : 0;
                    foreach (var (j, w) in neighbours[i])
                    {
                        sum += w * values[j];
                        total += w;
                    }
                    var mean = total > 1e-12 ? sum / total : values[i];
                    return constrain == null ? mean : constrain(mean, i);
                }).ToArray();
            }
            return values;
        }

        private static bool IsFixed(List<bool> fixedList, int i) => fixedList != null && i < fixedList.Count && fixedList[i];

        // Mesh vertices lying on a naked edge (an edge of one face only).
        internal static HashSet<int> NakedVertices(Mesh mesh)
        {
            var naked = new HashSet<int>();
            for (var e = 0; e < mesh.TopologyEdges.Count; e++)
            {
                if (mesh.TopologyEdges.GetConnectedFaces(e).Length != 1) continue;
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                naked.UnionWith(mesh.TopologyVertices.MeshVertexIndices(pair.I));
                naked.UnionWith(mesh.TopologyVertices.MeshVertexIndices(pair.J));
            }
            return naked;
        }

        // Unit normal of each vertex: the area-weighted normals of its faces (vertices at the same place share them).
        internal static Vector3d[] VertexNormals(Mesh mesh)
        {
            var sums = new Vector3d[mesh.TopologyVertices.Count];
            foreach (var f in mesh.Faces)
            {
                Point3d a = mesh.Vertices[f.A], b = mesh.Vertices[f.B], c = mesh.Vertices[f.C], d = mesh.Vertices[f.D];
                var n = f.IsQuad ? Vector3d.CrossProduct(c - a, d - b) : Vector3d.CrossProduct(b - a, c - a);
                foreach (var v in f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C })
                {
                    sums[mesh.TopologyVertices.TopologyVertexIndex(v)] += n;
                }
            }
            return Enumerable.Range(0, mesh.Vertices.Count).Select(i =>
            {
                var n = sums[mesh.TopologyVertices.TopologyVertexIndex(i)];
                n.Unitize();
                return n;
            }).ToArray();
        }

        // Neighbours of each vertex along the edges of the faces with their weights: 1 (uniform, isotrope, local), the
        // inverse of the edge length, or half the sum of the cotangents of the angles facing the edge (quads cut along A-C).
        private static List<(int, double)>[] NeighbourWeights(Mesh mesh, Smoothing_type type)
        {
            var weights = Enumerable.Range(0, mesh.Vertices.Count).Select(i => new Dictionary<int, double>()).ToArray();
            void Add(int i, int j, double w)
            {
                weights[i][j] = (weights[i].TryGetValue(j, out var old) ? old : 0) + w;
                weights[j][i] = (weights[j].TryGetValue(i, out old) ? old : 0) + w;
            }
            foreach (var f in mesh.Faces)
            {
                var corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                if (type == Smoothing_type.SMOOTH_COTAN)
                {
                    foreach (var t in f.IsQuad ? new[] { new[] { f.A, f.B, f.C }, new[] { f.A, f.C, f.D } } : new[] { corners })
                    {
                        for (var k = 0; k < 3; k++)
                        {
                            int i = t[(k + 1) % 3], j = t[(k + 2) % 3];
                            Vector3d u = (Point3d)mesh.Vertices[i] - mesh.Vertices[t[k]], v = (Point3d)mesh.Vertices[j] - mesh.Vertices[t[k]];
                            var sin = Vector3d.CrossProduct(u, v).Length;
                            Add(i, j, sin > 1e-12 ? 0.5 * (u * v) / sin : 0);
                        }
                    }
                    continue;
                }
                for (var k = 0; k < corners.Length; k++)
                {
                    int i = corners[k], j = corners[(k + 1) % corners.Length];
                    if (i == j || weights[i].ContainsKey(j)) continue;
                    var length = mesh.Vertices[i].DistanceTo(mesh.Vertices[j]);
                    Add(i, j, type == Smoothing_type.SMOOTH_LENGTH ? (length > 1e-12 ? 1 / length : 0) : 1);
                }
            }
            return weights.Select(d => d.Select(p => (p.Key, p.Value)).ToList()).ToArray();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Each vertex moved along its normal by its weight remapped from the weights' [min, max] to [minBump, maxBump]
        // (all at minBump when the weights are equal; missing weights repeat the last one).
        public static Mesh BumpMesh(Mesh mesh, List<double> weights, double minBump, double maxBump)
        {
            var result = mesh.DuplicateMesh();
            if (result.Normals.Count != result.Vertices.Count) result.Normals.ComputeNormals();
            var w = weights.FillListRepeatLast(result.Vertices.Count, 0.0);
            double min = w.Min(), max = w.Max();
            for (var i = 0; i < result.Vertices.Count; i++)
            {
                var bump = minBump + (max > min ? (w[i] - min) / (max - min) : 0) * (maxBump - minBump);
                result.Vertices.SetVertex(i, result.Vertices.Point3dAt(i) + (Vector3d)result.Normals[i] * bump);
            }
            result.Normals.ComputeNormals();
            return result;
        }

        // Laplacian smoothing: at each iteration every free vertex goes to the average of its neighbours (welded
        // copies move together). Fixed: the vertices given, the ends of the edges given, the corners of the faces
        // given, and the naked vertices when nakedFixed. Also gives each vertex's displacement.
        public static Tuple<Mesh, Vector3d[]> LaplacianSmoothing(Mesh mesh, bool nakedFixed, List<int> vertexIndexes, List<int> edgeIndexes, List<int> faceIndexes, int iterations)
        {
            var topo = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            var fixedTopo = new bool[topo.Count];
            foreach (var v in vertexIndexes.Where(v => v >= 0 && v < mesh.Vertices.Count)) fixedTopo[topo.TopologyVertexIndex(v)] = true;
            foreach (var e in edgeIndexes.Where(e => e >= 0 && e < edges.Count))
            {
                var pair = edges.GetTopologyVertices(e);
                fixedTopo[pair.I] = fixedTopo[pair.J] = true;
            }
            foreach (var f in faceIndexes.Where(f => f >= 0 && f < mesh.Faces.Count))
            {
                var face = mesh.Faces[f];
                foreach (var v in new[] { face.A, face.B, face.C, face.D }) fixedTopo[topo.TopologyVertexIndex(v)] = true;
            }
            if (nakedFixed)
            {
                for (var e = 0; e < edges.Count; e++)
                {
                    if (edges.GetConnectedFaces(e).Length != 1) continue;
                    var pair = edges.GetTopologyVertices(e);
                    fixedTopo[pair.I] = fixedTopo[pair.J] = true;
                }
            }
            var points = Enumerable.Range(0, topo.Count).Select(t => (Point3d)topo[t]).ToArray();
            var neighbours = Enumerable.Range(0, topo.Count).Select(t => topo.ConnectedTopologyVertices(t)).ToArray();
            for (var k = 0; k < iterations; k++)
            {
                points = Enumerable.Range(0, topo.Count).Select(t => fixedTopo[t] || neighbours[t].Length == 0 ? points[t]
                    : Point3d.Origin + neighbours[t].Aggregate(Vector3d.Zero, (s, n) => s + (Vector3d)points[n]) / neighbours[t].Length).ToArray();
            }
            var result = mesh.DuplicateMesh();
            var displacements = new Vector3d[mesh.Vertices.Count];
            for (var i = 0; i < mesh.Vertices.Count; i++)
            {
                var p = points[topo.TopologyVertexIndex(i)];
                displacements[i] = p - mesh.Vertices.Point3dAt(i);
                result.Vertices.SetVertex(i, p);
            }
            result.Normals.ComputeNormals();
            return Tuple.Create(result, displacements);
        }
    }
}

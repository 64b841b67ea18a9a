using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Subdivides the mesh with a point in the middle of each edge, weight 0 (a valley) where the edge is true and
        // 1 elsewhere; the vertices of the mesh keep 1. Method 0: each face becomes quads around a point on its centre,
        // 1: triangles around that centre, 2: triangles through the edge middles only (Loop's pattern, quads cut on
        // their A-C diagonal first). The centre of a face is a valley (0) when at least two of its edges are, so that
        // the valley goes across the face from edge to edge.
        public static void SubdivideMeshOnEdges(Mesh mesh, List<bool> valleyEdges, out Mesh subdivided, out double[] weights, int method)
        {
            var topology = mesh.TopologyVertices;
            var topologyEdges = mesh.TopologyEdges;
            subdivided = new Mesh();
            var w = new List<double>();
            for (var i = 0; i < topology.Count; i++)
            {
                subdivided.Vertices.Add(topology[i]);
                w.Add(1);
            }
            var middles = new Dictionary<(int, int), int>();
            var result = subdivided;
            int Middle(int a, int b)
            {
                var key = (Math.Min(a, b), Math.Max(a, b));
                if (!middles.TryGetValue(key, out var index))
                {
                    index = result.Vertices.Count;
                    middles[key] = index;
                    result.Vertices.Add(((Point3d)topology[a] + (Point3d)topology[b]) / 2);
                    var e = topologyEdges.GetEdgeIndex(a, b);
                    w.Add(e >= 0 && e < valleyEdges.Count && valleyEdges[e] ? 0 : 1);
                }
                return index;
            }
            for (var fi = 0; fi < mesh.Faces.Count; fi++)
            {
                var f = mesh.Faces[fi];
                var corners = (f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C }).Select(v => topology.TopologyVertexIndex(v)).ToArray();
                var m = corners.Length;
                if (method == 2)
                {
                    var triangles = m == 4 ? new[] { new[] { corners[0], corners[1], corners[2] }, new[] { corners[0], corners[2], corners[3] } } : new[] { corners };
                    foreach (var t in triangles)
                    {
                        int ab = Middle(t[0], t[1]), bc = Middle(t[1], t[2]), ca = Middle(t[2], t[0]);
                        subdivided.Faces.AddFace(t[0], ab, ca);
                        subdivided.Faces.AddFace(ab, t[1], bc);
                        subdivided.Faces.AddFace(ca, bc, t[2]);
                        subdivided.Faces.AddFace(ab, bc, ca);
                    }
                    continue;
                }
                var mids = Enumerable.Range(0, m).Select(k => Middle(corners[k], corners[(k + 1) % m])).ToArray();
                var center = subdivided.Vertices.Count;
                subdivided.Vertices.Add(mesh.Faces.GetFaceCenter(fi));
                w.Add(mids.Count(i => w[i] == 0) >= 2 ? 0 : 1);
                for (var k = 0; k < m; k++)
                {
                    if (method == 0)
                    {
                        subdivided.Faces.AddFace(corners[k], mids[k], center, mids[(k + m - 1) % m]);
                    }
                    else
                    {
                        subdivided.Faces.AddFace(corners[k], mids[k], center);
                        subdivided.Faces.AddFace(mids[k], corners[(k + 1) % m], center);
                    }
                }
            }
            subdivided.Normals.ComputeNormals();
            weights = w.ToArray();
        }

        // Red, green and blue of each vertex from weights in [0, 1] (clamped).
        public static Mesh ColorMeshListUnit(Mesh mesh, List<double> red, List<double> green, List<double> blue) => ColorMeshList(mesh, red, green, blue);
    }
}

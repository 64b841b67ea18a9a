// Stand-in for RhinoCommon: mesh topology (vertices merged by location, edges between them),
// rebuilt from the faces whenever the vertices or faces change.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Collections
{
    /// <summary>
    /// Builds the topology that the vertex and edge lists read through the mesh's Topology
    /// property. Mesh vertices with identical coordinates share one topology vertex. Each unordered
    /// pair of distinct topology vertices met along a face boundary becomes one edge, found again
    /// through EdgeLookup by the symmetric Key. Topology vertices and edges are numbered in the
    /// order first met, and FaceEdges keeps each face's edges in corner order.
    /// </summary>
    internal sealed class MeshTopologyData
    {
        internal int[] VertexToTopo;
        internal readonly List<Point3f> TopoPoints = new List<Point3f>();
        internal readonly List<List<int>> TopoToVertices = new List<List<int>>();
        internal readonly List<IndexPair> Edges = new List<IndexPair>();
        internal readonly List<List<int>> EdgeFaces = new List<List<int>>();
        internal readonly Dictionary<long, int> EdgeLookup = new Dictionary<long, int>();
        internal int[][] FaceEdges;

        // Unique for vertex indices below 2^31, and spread over both halves so that Mono's long hash does not collide.
        internal static long Key(int a, int b) => a < b ? a * 2654435761L + b : b * 2654435761L + a;

        internal MeshTopologyData(Mesh mesh)
        {
            var verts = mesh.Vertices;
            VertexToTopo = new int[verts.Count];
            var byPoint = new Dictionary<Point3f, int>();
            for (var i = 0; i < verts.Count; i++)
            {
                if (!byPoint.TryGetValue(verts[i], out var t))
                {
                    t = TopoPoints.Count;
                    byPoint[verts[i]] = t;
                    TopoPoints.Add(verts[i]);
                    TopoToVertices.Add(new List<int>());
                }
                VertexToTopo[i] = t;
                TopoToVertices[t].Add(i);
            }
            var faces = mesh.Faces;
            FaceEdges = new int[faces.Count][];
            for (var fi = 0; fi < faces.Count; fi++)
            {
                var f = faces[fi];
                var n = f.IsTriangle ? 3 : 4;
                var list = new List<int>(n);
                for (var k = 0; k < n; k++)
                {
                    int va = f[k], vb = f[(k + 1) % n];
                    if (va < 0 || vb < 0 || va >= verts.Count || vb >= verts.Count) continue;
                    int a = VertexToTopo[va], b = VertexToTopo[vb];
                    if (a == b) continue;
                    var key = Key(a, b);
                    if (!EdgeLookup.TryGetValue(key, out var e))
                    {
                        e = Edges.Count;
                        EdgeLookup[key] = e;
                        Edges.Add(new IndexPair(a, b));
                        EdgeFaces.Add(new List<int>());
                    }
                    if (!EdgeFaces[e].Contains(fi)) EdgeFaces[e].Add(fi);
                    list.Add(e);
                }
                FaceEdges[fi] = list.ToArray();
            }
        }
    }

    public class MeshTopologyVertexList : IEnumerable<Point3f>
    {
        private readonly Mesh m_mesh;

        internal MeshTopologyVertexList(Mesh mesh)
        {
            m_mesh = mesh;
        }

        private MeshTopologyData Data => m_mesh.Topology;

        public int Count => Data.TopoPoints.Count;

        public Point3f this[int topologyVertexIndex] => Data.TopoPoints[topologyVertexIndex];

        public int TopologyVertexIndex(int vertexIndex) => Data.VertexToTopo[vertexIndex];

        public int[] MeshVertexIndices(int topologyVertexIndex) => Data.TopoToVertices[topologyVertexIndex].ToArray();

        public int[] ConnectedEdges(int topologyVertexIndex)
        {
            var d = Data;
            return Enumerable.Range(0, d.Edges.Count).Where(e => d.Edges[e].I == topologyVertexIndex || d.Edges[e].J == topologyVertexIndex).ToArray();
        }

        public int ConnectedEdgesCount(int topologyVertexIndex) => ConnectedEdges(topologyVertexIndex).Length;

        public int[] ConnectedTopologyVertices(int topologyVertexIndex)
        {
            var d = Data;
            return ConnectedEdges(topologyVertexIndex).Select(e => d.Edges[e].I == topologyVertexIndex ? d.Edges[e].J : d.Edges[e].I).ToArray();
        }

        /// <summary>
        /// The sorted flag is ignored, so neighbours come back in edge-index order; in RhinoCommon,
        /// true returns them in radial order around the vertex.
        /// </summary>
        public int[] ConnectedTopologyVertices(int topologyVertexIndex, bool sorted) => ConnectedTopologyVertices(topologyVertexIndex);

        public int[] ConnectedFaces(int topologyVertexIndex)
        {
            var verts = new HashSet<int>(Data.TopoToVertices[topologyVertexIndex]);
            var faces = m_mesh.Faces;
            var r = new List<int>();
            for (var i = 0; i < faces.Count; i++)
            {
                var f = faces[i];
                if (verts.Contains(f.A) || verts.Contains(f.B) || verts.Contains(f.C) || verts.Contains(f.D)) r.Add(i);
            }
            return r.ToArray();
        }

        /// <summary>
        /// Always false in this stub; RhinoCommon reports a topology vertex as hidden when all of
        /// its mesh vertices are hidden.
        /// </summary>
        public bool IsHidden(int topologyVertexIndex) => false;

        public IEnumerator<Point3f> GetEnumerator() => Data.TopoPoints.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshTopologyEdgeList
    {
        private readonly Mesh m_mesh;

        internal MeshTopologyEdgeList(Mesh mesh)
        {
            m_mesh = mesh;
        }

        private MeshTopologyData Data => m_mesh.Topology;

        public int Count => Data.Edges.Count;

        public IndexPair GetTopologyVertices(int topologyEdgeIndex) => Data.Edges[topologyEdgeIndex];

        public Line EdgeLine(int topologyEdgeIndex)
        {
            var d = Data;
            var e = d.Edges[topologyEdgeIndex];
            return new Line(d.TopoPoints[e.I], d.TopoPoints[e.J]);
        }

        public int[] GetConnectedFaces(int topologyEdgeIndex) => Data.EdgeFaces[topologyEdgeIndex].ToArray();

        public int[] GetConnectedFaces(int topologyEdgeIndex, out bool[] faceOrientationMatchesEdgeDirection)
        {
            var d = Data;
            var e = d.Edges[topologyEdgeIndex];
            var faces = d.EdgeFaces[topologyEdgeIndex];
            faceOrientationMatchesEdgeDirection = new bool[faces.Count];
            for (var i = 0; i < faces.Count; i++)
            {
                var f = m_mesh.Faces[faces[i]];
                var n = f.IsTriangle ? 3 : 4;
                for (var k = 0; k < n; k++)
                {
                    if (d.VertexToTopo[f[k]] == e.I && d.VertexToTopo[f[(k + 1) % n]] == e.J) faceOrientationMatchesEdgeDirection[i] = true;
                }
            }
            return faces.ToArray();
        }

        public int GetEdgeIndex(int topologyVertex1, int topologyVertex2)
        {
            return Data.EdgeLookup.TryGetValue(MeshTopologyData.Key(topologyVertex1, topologyVertex2), out var e) ? e : -1;
        }

        public int[] GetEdgesForFace(int faceIndex) => Data.FaceEdges[faceIndex].ToArray();

        public int[] GetEdgesForFace(int faceIndex, out bool[] sameOrientation)
        {
            var edges = GetEdgesForFace(faceIndex);
            sameOrientation = new bool[edges.Length];
            for (var i = 0; i < edges.Length; i++)
            {
                GetConnectedFaces(edges[i], out var match);
                var faces = Data.EdgeFaces[edges[i]];
                sameOrientation[i] = match[faces.IndexOf(faceIndex)];
            }
            return edges;
        }

        /// <summary>
        /// Always false here; in RhinoCommon an edge is hidden when either of its topology vertices
        /// is hidden.
        /// </summary>
        public bool IsHidden(int topologyEdgeIndex) => false;
    }
}

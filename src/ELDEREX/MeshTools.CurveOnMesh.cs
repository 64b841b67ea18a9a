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
        // The faces of the mesh at the given indexes, as a mesh of their own (unused vertices left out).
        public static Mesh GetMeshFromIndice(Mesh mesh, List<int> faceIndexes)
        {
            var result = new Mesh();
            var map = new Dictionary<int, int>();
            int Vertex(int i)
            {
                if (!map.TryGetValue(i, out var j))
                {
                    j = result.Vertices.Add(mesh.Vertices[i]);
                    if (mesh.VertexColors.Count == mesh.Vertices.Count) result.VertexColors.Add(mesh.VertexColors[i]);
                    map[i] = j;
                }
                return j;
            }
            foreach (var index in faceIndexes.Where(i => i >= 0 && i < mesh.Faces.Count))
            {
                var f = mesh.Faces[index];
                if (f.IsQuad) result.Faces.AddFace(Vertex(f.A), Vertex(f.B), Vertex(f.C), Vertex(f.D));
                else result.Faces.AddFace(Vertex(f.A), Vertex(f.B), Vertex(f.C));
            }
            result.Normals.ComputeNormals();
            return result;
        }

        // Edge ring of quads from a topology edge: in each quad crossed, the edge opposite the one entered by; the faces
        // crossed make the face loop. Both ways from the edge when bothWays, else only through its first face.
        // Stops on a naked edge, a triangle, back at the start, or after max edges.
        public static Tuple<List<Line>, List<int>, List<int>> EdgeRingFaceLoopOnQuads(Mesh mesh, int edgeIndex, int max, bool bothWays)
        {
            var edges = new List<int>();
            var faces = new List<int>();
            var topo = mesh.TopologyEdges;
            if (edgeIndex < 0 || edgeIndex >= topo.Count) return Tuple.Create(new List<Line>(), edges, faces);
            edges.Add(edgeIndex);
            var start = topo.GetConnectedFaces(edgeIndex);
            for (var side = 0; side < (bothWays ? Math.Min(2, start.Length) : Math.Min(1, start.Length)); side++)
            {
                var ring = new List<int>();
                var ringFaces = new List<int>();
                int edge = edgeIndex, face = start[side];
                var closed = false;
                while (edges.Count + ring.Count < max && mesh.Faces[face].IsQuad && !faces.Contains(face) && !ringFaces.Contains(face))
                {
                    var faceEdges = topo.GetEdgesForFace(face);
                    var opposite = faceEdges[(Array.IndexOf(faceEdges, edge) + 2) % 4];
                    ringFaces.Add(face);
                    if (opposite == edgeIndex)
                    {
                        closed = true;
                        break;
                    }
                    ring.Add(opposite);
                    var next = topo.GetConnectedFaces(opposite).Where(f => f != face).ToArray();
                    if (next.Length != 1) break;
                    edge = opposite;
                    face = next[0];
                }
                if (side == 0)
                {
                    edges.AddRange(ring);
                    faces.AddRange(ringFaces);
                }
                else
                {
                    ring.Reverse();
                    ringFaces.Reverse();
                    edges.InsertRange(0, ring);
                    faces.InsertRange(0, ringFaces);
                }
                if (closed) break;
            }
            return Tuple.Create(edges.Select(e => topo.EdgeLine(e)).ToList(), edges, faces);
        }

        // Rings of faces grown from the vertices: ring 0 holds the faces around them, each next ring the faces touching
        // the previous one (at most max rings). Weights: 0 on the start vertices, k on the vertices reached by ring k - 1.
        public static void MeshRingsFromVerticesIndexes(Mesh mesh, List<int> vertexIndexes, int max, out DataTree<int> rings, out double[] weights)
        {
            rings = new DataTree<int>();
            var topo = mesh.TopologyVertices;
            var level = Enumerable.Repeat(-1, topo.Count).ToArray();
            var front = vertexIndexes.Where(i => i >= 0 && i < mesh.Vertices.Count).Select(i => topo.TopologyVertexIndex(i)).Distinct().ToList();
            foreach (var t in front) level[t] = 0;
            var used = new bool[mesh.Faces.Count];
            for (var ring = 0; ring < max && front.Count > 0; ring++)
            {
                var ringFaces = front.SelectMany(t => topo.ConnectedFaces(t)).Where(f => !used[f]).Distinct().OrderBy(f => f).ToList();
                if (ringFaces.Count == 0) break;
                foreach (var f in ringFaces) used[f] = true;
                rings.AddRange(ringFaces, new GH_Path(ring));
                front = new List<int>();
                foreach (var f in ringFaces)
                {
                    var face = mesh.Faces[f];
                    foreach (var v in face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C })
                    {
                        var t = topo.TopologyVertexIndex(v);
                        if (level[t] < 0)
                        {
                            level[t] = ring + 1;
                            front.Add(t);
                        }
                    }
                }
            }
            weights = Enumerable.Range(0, mesh.Vertices.Count).Select(i => (double)level[topo.TopologyVertexIndex(i)]).ToArray();
        }

        // Edge loop on quads: at each end goes on through the edge that shares no face with the edge it came by, where
        // four edges meet. With self a vertex already on the loop may be passed again (the loop stops at a repeated edge).
        public static Tuple<Polyline, List<int>> EdgeLoopOnQuads(Mesh mesh, int edgeIndex, int max, bool self)
        {
            return EdgeLoop(mesh, edgeIndex, max, self, (previous, vertex, candidates) =>
            {
                if (candidates.Length != 4) return -1;
                var previousFaces = mesh.TopologyEdges.GetConnectedFaces(previous);
                var next = candidates.Where(e => e != previous && !mesh.TopologyEdges.GetConnectedFaces(e).Intersect(previousFaces).Any()).ToArray();
                return next.Length == 1 ? next[0] : -1;
            });
        }

        // Edge loop going on at each end through the edge turning the least from the edge it came by, if less than limitAngle degrees.
        public static Tuple<Polyline, List<int>> EdgeLoop(Mesh mesh, int edgeIndex, double limitAngle, int max, bool self)
        {
            var limit = limitAngle * Math.PI / 180.0;
            return EdgeLoop(mesh, edgeIndex, max, self, (previous, vertex, candidates) =>
            {
                var direction = EdgeDirectionTo(mesh, previous, vertex);
                var best = -1;
                var bestAngle = limit;
                foreach (var e in candidates.Where(e => e != previous))
                {
                    var angle = Vector3d.VectorAngle(direction, -EdgeDirectionTo(mesh, e, vertex));
                    if (angle < bestAngle)
                    {
                        bestAngle = angle;
                        best = e;
                    }
                }
                return best;
            });
        }

        private static Vector3d EdgeDirectionTo(Mesh mesh, int edge, int topologyVertex)
        {
            var pair = mesh.TopologyEdges.GetTopologyVertices(edge);
            var other = pair.I == topologyVertex ? pair.J : pair.I;
            return (Point3d)mesh.TopologyVertices[topologyVertex] - (Point3d)mesh.TopologyVertices[other];
        }

        // Grows a chain of topology edges both ways from an edge; next(previousEdge, vertex, edgesAtVertex) picks the edge to go on with (-1 stops).
        private static Tuple<Polyline, List<int>> EdgeLoop(Mesh mesh, int edgeIndex, int max, bool self, Func<int, int, int[], int> next)
        {
            var topo = mesh.TopologyEdges;
            if (edgeIndex < 0 || edgeIndex >= topo.Count) return null;
            var pair = topo.GetTopologyVertices(edgeIndex);
            var edges = new List<int> { edgeIndex };
            var vertices = new List<int> { pair.I, pair.J };
            for (var side = 0; side < 2; side++)
            {
                var closed = false;
                while (edges.Count < max)
                {
                    var previous = side == 0 ? edges[edges.Count - 1] : edges[0];
                    var vertex = side == 0 ? vertices[vertices.Count - 1] : vertices[0];
                    var e = next(previous, vertex, mesh.TopologyVertices.ConnectedEdges(vertex));
                    if (e < 0 || edges.Contains(e)) break;
                    var ends = topo.GetTopologyVertices(e);
                    var other = ends.I == vertex ? ends.J : ends.I;
                    if (vertices.Contains(other) && !self)
                    {
                        closed = other == (side == 0 ? vertices[0] : vertices[vertices.Count - 1]);
                        if (!closed) break;
                    }
                    if (side == 0)
                    {
                        edges.Add(e);
                        vertices.Add(other);
                    }
                    else
                    {
                        edges.Insert(0, e);
                        vertices.Insert(0, other);
                    }
                    if (closed || (other == (side == 0 ? vertices[0] : vertices[vertices.Count - 1])))
                    {
                        closed = true;
                        break;
                    }
                }
                if (closed) break;
            }
            var polyline = new Polyline(vertices.Select(v => (Point3d)mesh.TopologyVertices[v]));
            return Tuple.Create(polyline, edges);
        }

        // The mesh vertices (first of each topology vertex) along a chain of topology edges, in order.
        public static List<int> EdgeIndexesToVertexIndexes(Mesh mesh, List<int> edgeIndexes)
        {
            var topo = mesh.TopologyEdges;
            var chain = new List<int>();
            for (var k = 0; k < edgeIndexes.Count; k++)
            {
                var pair = topo.GetTopologyVertices(edgeIndexes[k]);
                if (k == 0)
                {
                    var nextPair = edgeIndexes.Count > 1 ? topo.GetTopologyVertices(edgeIndexes[1]) : pair;
                    var first = edgeIndexes.Count > 1 && (pair.I == nextPair.I || pair.I == nextPair.J) ? pair.J : pair.I;
                    chain.Add(first);
                }
                var last = chain[chain.Count - 1];
                chain.Add(pair.I == last ? pair.J : pair.I);
            }
            return chain.Select(t => mesh.TopologyVertices.MeshVertexIndices(t)[0]).ToList();
        }
    }
}

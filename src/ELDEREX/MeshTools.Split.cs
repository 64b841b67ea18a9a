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
        // Parts of the mesh separated by the given topology edges: faces flood-filled across the other edges.
        // Gives the parts and, one branch per part, the indexes of their faces in the mesh.
        public static Tuple<List<Mesh>, DataTree<int>> SplitMeshWithEdgesIndexes(Mesh mesh, List<int> edgeIndexes)
        {
            var cut = new HashSet<int>(edgeIndexes);
            var part = FloodFaces(mesh, e => cut.Contains(e));
            var count = part.Length == 0 ? 0 : part.Max() + 1;
            var tree = new DataTree<int>();
            for (var p = 0; p < count; p++)
            {
                tree.AddRange(Enumerable.Range(0, part.Length).Where(f => part[f] == p), new GH_Path(p));
            }
            return Tuple.Create(Parts(mesh, part, count), tree);
        }

        // Two meshes on either side of a closed polyline running through the given vertices (each next to the one
        // before, the last next to the first). Mesh1 is on the left of the polyline looking down the normals (the
        // side of the face that runs along its first edge in the same direction); material 0 or 1 for each face.
        public static Tuple<Mesh, Mesh, int[]> SeparateMeshWithClosedPolyline(Mesh mesh, List<int> vertexIndexes)
        {
            var topo = mesh.TopologyVertices;
            var edges = mesh.TopologyEdges;
            var loop = vertexIndexes.Select(v => topo.TopologyVertexIndex(v)).ToList();
            var cut = new HashSet<int>();
            for (var i = 0; i < loop.Count; i++)
            {
                var e = edges.GetEdgeIndex(loop[i], loop[(i + 1) % loop.Count]);
                if (e >= 0) cut.Add(e);
            }
            var part = FloodFaces(mesh, e => cut.Contains(e));
            var left = -1;
            if (loop.Count > 1)
            {
                var first = edges.GetEdgeIndex(loop[0], loop[1]);
                if (first >= 0)
                {
                    var faces = edges.GetConnectedFaces(first, out var same);
                    var pair = edges.GetTopologyVertices(first);
                    var forward = pair.I == loop[0];
                    for (var k = 0; k < faces.Length; k++)
                    {
                        if (same[k] == forward) left = part[faces[k]];
                    }
                }
            }
            var materials = part.Select(p => p == left ? 0 : 1).ToArray();
            var parts = Parts(mesh, materials, 2);
            return Tuple.Create(parts[0], parts[1], materials);
        }

        // Part number of each face: faces joined across every topology edge that is not a border.
        private static int[] FloodFaces(Mesh mesh, Func<int, bool> border)
        {
            var edges = mesh.TopologyEdges;
            var part = Enumerable.Repeat(-1, mesh.Faces.Count).ToArray();
            var count = 0;
            for (var start = 0; start < part.Length; start++)
            {
                if (part[start] >= 0) continue;
                var stack = new Stack<int>();
                stack.Push(start);
                part[start] = count;
                while (stack.Count > 0)
                {
                    var f = stack.Pop();
                    foreach (var e in edges.GetEdgesForFace(f).Where(e => !border(e)))
                    {
                        foreach (var g in edges.GetConnectedFaces(e).Where(g => part[g] < 0))
                        {
                            part[g] = count;
                            stack.Push(g);
                        }
                    }
                }
                count++;
            }
            return part;
        }
    }
}

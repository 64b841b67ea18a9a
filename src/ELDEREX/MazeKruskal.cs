using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A maze on a mesh by Kruskal's algorithm: each face is a cell; the edges between faces, in a random order (seed),
    /// are opened when they join two cells not yet connected, so that every cell is reached by exactly one way.
    /// </summary>
    public class MazeKruskal
    {
        private readonly Mesh mesh;
        private readonly bool[] open;
        private readonly List<Line> paths = new List<Line>();

        public MazeKruskal(Mesh mesh, int seed)
        {
            this.mesh = mesh;
            var edges = mesh.TopologyEdges;
            open = new bool[edges.Count];
            var parent = Enumerable.Range(0, mesh.Faces.Count).ToArray();
            int Root(int f) => parent[f] == f ? f : parent[f] = Root(parent[f]);
            var random = new Random(seed);
            var order = Enumerable.Range(0, edges.Count).Where(e => edges.GetConnectedFaces(e).Length == 2).OrderBy(e => random.Next()).ToList();
            foreach (var e in order)
            {
                var faces = edges.GetConnectedFaces(e);
                int a = Root(faces[0]), b = Root(faces[1]);
                if (a == b) continue;
                parent[a] = b;
                open[e] = true;
                paths.Add(new Line(mesh.Faces.GetFaceCenter(faces[0]), mesh.Faces.GetFaceCenter(faces[1])));
            }
        }

        // Lines between the centres of the faces joined through an open edge.
        public List<Line> GetPaths() => paths;

        // The edges left closed, naked edges included.
        public List<Line> GetWalls() => Enumerable.Range(0, open.Length).Where(e => !open[e]).Select(e => mesh.TopologyEdges.EdgeLine(e)).ToList();

        // One boolean per topology edge, false where the edge is a wall (as the component's output says).
        public List<bool> GetIsEdgeWall() => open.ToList();
    }
}

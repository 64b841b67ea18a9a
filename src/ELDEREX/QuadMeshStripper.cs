using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Clusters a quad mesh into strips (rows) of quads that run across opposite edges, stacked along Z.</summary>
    public class QuadMeshStripper
    {
        private readonly Mesh mesh;

        // The rows found: face indices in the order of the strip.
        public List<List<int>> meshFaceRow = new List<List<int>>();

        public QuadMeshStripper(Mesh mesh)
        {
            this.mesh = mesh;
        }

        // Rows that switch direction from one to the next (a Z path).
        public void MethodZ(double angle, int stripLimit, int faceLimit) => Strip(angle, stripLimit, faceLimit, true);

        // Rows that all run the same way.
        public void Method1(double angle, int stripLimit, int faceLimit) => Strip(angle, stripLimit, faceLimit, false);

        // Seeds are the free faces from the lowest centre up. A row leaves its seed across the pair of opposite edges
        // that is the most horizontal and grows both ways, each face entered leaving by the edge opposite the one it
        // came in by, while the next face is a free quad whose normal turns by at most the angle, up to the face limit.
        // The first row gives the direction; the others run the same way, or switch each time.
        private void Strip(double angle, int stripLimit, int faceLimit, bool switchRows)
        {
            meshFaceRow = new List<List<int>>();
            var edges = mesh.TopologyEdges;
            var count = mesh.Faces.Count;
            var centers = Enumerable.Range(0, count).Select(f => mesh.Faces.GetFaceCenter(f)).ToArray();
            var normals = Enumerable.Range(0, count).Select(f =>
            {
                var face = mesh.Faces[f];
                var n = Vector3d.CrossProduct(mesh.Vertices[face.C] - mesh.Vertices[face.A], mesh.Vertices[face.D] - mesh.Vertices[face.B]);
                n.Unitize();
                return n;
            }).ToArray();
            var used = new bool[count];
            Point3d Middle(int f, int k)
            {
                var line = edges.EdgeLine(edges.GetEdgesForFace(f)[k]);
                return line.PointAt(0.5);
            }
            List<int> Grow(int from, int exit, int room)
            {
                var run = new List<int>();
                while (run.Count < room)
                {
                    var faceEdges = edges.GetEdgesForFace(from);
                    var next = edges.GetConnectedFaces(faceEdges[exit]).Where(g => g != from).ToArray();
                    if (next.Length != 1) break;
                    var g = next[0];
                    if (used[g] || !mesh.Faces[g].IsQuad || Vector3d.VectorAngle(normals[from], normals[g]) > angle) break;
                    var gEdges = edges.GetEdgesForFace(g);
                    if (gEdges.Length != 4) break;
                    used[g] = true;
                    run.Add(g);
                    exit = (Array.IndexOf(gEdges, faceEdges[exit]) + 2) % 4;
                    from = g;
                }
                return run;
            }

            Vector3d reference = Vector3d.Unset;
            foreach (var seed in Enumerable.Range(0, count).OrderBy(f => centers[f].Z).ThenBy(f => centers[f].X).ThenBy(f => centers[f].Y))
            {
                if (used[seed]) continue;
                if (meshFaceRow.Count >= stripLimit) break;
                used[seed] = true;
                var row = new List<int> { seed };
                if (mesh.Faces[seed].IsQuad && edges.GetEdgesForFace(seed).Length == 4 && faceLimit > 1)
                {
                    var along = Enumerable.Range(0, 2).Select(k => Middle(seed, k + 2) - Middle(seed, k)).ToArray();
                    var pair = Math.Abs(along[0].Z) / along[0].Length <= Math.Abs(along[1].Z) / along[1].Length ? 0 : 1;
                    var forward = Grow(seed, pair + 2, faceLimit - 1);
                    var backward = Grow(seed, pair, faceLimit - 1 - forward.Count);
                    backward.Reverse();
                    row = backward.Concat(row).Concat(forward).ToList();
                }
                if (row.Count > 1)
                {
                    var direction = centers[row[row.Count - 1]] - centers[row[0]];
                    if (!reference.IsValid) reference = direction;
                    var reversed = switchRows && meshFaceRow.Count % 2 == 1;
                    if ((direction * reference < 0) != reversed) row.Reverse();
                }
                meshFaceRow.Add(row);
            }
        }
    }
}

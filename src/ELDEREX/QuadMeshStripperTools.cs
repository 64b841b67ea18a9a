using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Meshes of the strips found by QuadMeshStripper.</summary>
    public static class QuadMeshStripperTools
    {
        // One mesh per row, its faces in the row's order and its vertices in the order the faces use them.
        public static IEnumerable<Mesh> GetStrips(Mesh mesh, List<List<int>> rows)
        {
            foreach (var row in rows)
            {
                var strip = new Mesh();
                var map = new Dictionary<int, int>();
                int Vertex(int v)
                {
                    if (!map.TryGetValue(v, out var i)) map[v] = i = strip.Vertices.Add(mesh.Vertices[v]);
                    return i;
                }
                foreach (var f in row.Select(i => mesh.Faces[i]))
                {
                    if (f.IsQuad) strip.Faces.AddFace(Vertex(f.A), Vertex(f.B), Vertex(f.C), Vertex(f.D));
                    else strip.Faces.AddFace(Vertex(f.A), Vertex(f.B), Vertex(f.C));
                }
                strip.Normals.ComputeNormals();
                yield return strip;
            }
        }
    }
}

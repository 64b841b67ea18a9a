using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // One random named colour (no system or transparent colour) for all the vertices of each mesh.
        public static List<Mesh> ColorMeshesRandomlySystemColor(List<Mesh> meshes, int seed)
        {
            var names = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().Select(Color.FromKnownColor)
                .Where(c => !c.IsSystemColor && c.A == 255).ToList();
            var random = new Random(seed);
            return meshes.Select(m =>
            {
                var color = names[random.Next(names.Count)];
                return WithVertexColors(m, Enumerable.Repeat(color, m.Vertices.Count));
            }).ToList();
        }

        // A copy of the mesh with one colour per vertex.
        private static Mesh WithVertexColors(Mesh mesh, IEnumerable<Color> colors)
        {
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            colored.VertexColors.AppendColors(colors.ToArray());
            return colored;
        }
    }
}

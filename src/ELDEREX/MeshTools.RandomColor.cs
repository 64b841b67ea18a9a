using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    // Copied from the image helper's MeshTools.RandomColor.cs (same member), needed here before it is merged.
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
                var colored = m.DuplicateMesh();
                colored.VertexColors.Clear();
                colored.VertexColors.AppendColors(Enumerable.Repeat(color, m.Vertices.Count).ToArray());
                return colored;
            }).ToList();
        }
    }
}

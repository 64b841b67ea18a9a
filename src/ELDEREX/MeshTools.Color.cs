using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // A copy of the mesh with one colour per vertex.
        private static Mesh WithVertexColors(Mesh mesh, IEnumerable<Color> colors)
        {
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            colored.VertexColors.AppendColors(colors.ToArray());
            return colored;
        }

        // Weights remapped from their [min, max] to [0, 1], then coloured by the gradient (all 0 when the weights are equal).
        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, List<double> weights, GH_Gradient gradient)
        {
            var min = weights.Min();
            var range = weights.Max() - min;
            return WithVertexColors(mesh, weights.Select(w => gradient.ColourAt(range > 0 ? (w - min) / range : 0)));
        }

        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, double[] weights, GH_Gradient gradient) => ColorMeshListGradientAutoScale(mesh, weights.ToList(), gradient);

        public static Mesh ColorMeshListGradientAutoScale(Mesh mesh, List<int> weights, GH_Gradient gradient) => ColorMeshListGradientAutoScale(mesh, weights.Select(w => (double)w).ToList(), gradient);

        // Random colours; with unit the channels share 255 (R + G + B = 255).
        public static Mesh ColorMeshVertexRandom(Mesh mesh, bool unit, int seed)
        {
            var random = new Random(seed);
            var colors = new List<Color>();
            for (var i = 0; i < mesh.Vertices.Count; i++)
            {
                if (unit)
                {
                    double r = random.NextDouble(), g = random.NextDouble(), b = random.NextDouble();
                    var sum = Math.Max(r + g + b, 1e-9);
                    var red = (int)Math.Round(255 * r / sum);
                    var green = Math.Min(255 - red, (int)Math.Round(255 * g / sum));
                    colors.Add(Color.FromArgb(red, green, 255 - red - green));
                }
                else
                {
                    colors.Add(Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                }
            }
            return WithVertexColors(mesh, colors);
        }
    }
}

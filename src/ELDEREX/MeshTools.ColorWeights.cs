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
        // Weights remapped from their [min, max] to black..white (all black when they are equal).
        public static Mesh ColorMeshListGreyScale(Mesh mesh, List<double> weights)
        {
            var min = weights.Min();
            var range = weights.Max() - min;
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            foreach (var w in weights.Take(mesh.Vertices.Count))
            {
                var grey = range > 0 ? (int)Math.Round(255 * (w - min) / range) : 0;
                colored.VertexColors.Add(Color.FromArgb(grey, grey, grey));
            }
            return colored;
        }

        // Weights taken as they are as parameters of the gradient (meant for values already in [0, 1]).
        public static Mesh ColorMeshListGradientNoAutoRemap(Mesh mesh, List<double> weights, GH_Gradient gradient)
        {
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            foreach (var w in weights.Take(mesh.Vertices.Count))
            {
                colored.VertexColors.Add(gradient.ColourAt(w));
            }
            return colored;
        }
    }
}

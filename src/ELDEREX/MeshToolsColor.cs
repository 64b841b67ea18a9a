using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Colours a mesh by the deformation (stretch) of its vertices.</summary>
    public static class MeshToolsColor
    {
        // Stretch as a ratio (1 = none) or a percent (0 = none). Blue at maxCompression and below, the neutral colour
        // (scheme 0 green, 1 white) between neutralMin and neutralMax, red at maxElongation and above, blended between.
        public static Mesh ColorMeshDeformation(Mesh mesh, List<double> stretch, int scheme, bool ratio, double neutralMin, double neutralMax, double maxCompression, double maxElongation)
        {
            var neutral = scheme == 1 ? Color.White : Color.Lime;
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            foreach (var value in stretch)
            {
                var v = ratio ? value : 1 + value / 100.0;
                Color color;
                if (v < neutralMin)
                {
                    color = Blend(Color.Blue, neutral, (v - maxCompression) / (neutralMin - maxCompression));
                }
                else if (v > neutralMax)
                {
                    color = Blend(neutral, Color.Red, (v - neutralMax) / (maxElongation - neutralMax));
                }
                else
                {
                    color = neutral;
                }
                colored.VertexColors.Add(color);
            }
            return colored;
        }

        private static Color Blend(Color a, Color b, double t)
        {
            t = double.IsNaN(t) ? 1 : Math.Max(0, Math.Min(1, t));
            int Mix(int x, int y) => (int)Math.Round(x + (y - x) * t);
            return Color.FromArgb(Mix(a.R, b.R), Mix(a.G, b.G), Mix(a.B, b.B));
        }
    }
}

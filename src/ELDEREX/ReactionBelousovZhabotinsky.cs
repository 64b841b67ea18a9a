using System;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Belousov-Zhabotinsky reaction (A. Turner's model) on the vertices of a mesh: A, B and C start at the red, green and
    /// blue of the vertex colours; at each step they are averaged over the neighbours (and the vertex itself when asked),
    /// then a += a (b - c), b += b (c - a), c += c (a - b), kept in [0, 1] and, when unitized, divided by their sum.
    /// </summary>
    public static class ReactionBelousovZhabotinsky
    {
        // A, B, C on each vertex and the mesh coloured with them as red, green and blue.
        public static Tuple<double[], double[], double[], Mesh> Calculate(Mesh mesh, int iterations, bool withVertex, bool unitize)
        {
            var n = mesh.Vertices.Count;
            var a = mesh.VertexColors.Select(c => c.R / 255.0).ToArray();
            var b = mesh.VertexColors.Select(c => c.G / 255.0).ToArray();
            var c3 = mesh.VertexColors.Select(c => c.B / 255.0).ToArray();
            var neighbours = ReactionDiffusionExtended.DirectionalNeighbours(mesh, new Vector3d[n], Enumerable.Repeat(1.0, n).ToArray());
            for (var k = 0; k < iterations; k++)
            {
                var na = new double[n];
                var nb = new double[n];
                var nc = new double[n];
                for (var i = 0; i < n; i++)
                {
                    double sa = withVertex ? a[i] : 0, sb = withVertex ? b[i] : 0, sc = withVertex ? c3[i] : 0;
                    var count = withVertex ? 1 : 0;
                    foreach (var (j, _) in neighbours[i])
                    {
                        sa += a[j];
                        sb += b[j];
                        sc += c3[j];
                        count++;
                    }
                    if (count == 0)
                    {
                        (na[i], nb[i], nc[i]) = (a[i], b[i], c3[i]);
                        continue;
                    }
                    sa /= count;
                    sb /= count;
                    sc /= count;
                    na[i] = Clamp(sa + sa * (sb - sc));
                    nb[i] = Clamp(sb + sb * (sc - sa));
                    nc[i] = Clamp(sc + sc * (sa - sb));
                    var sum = na[i] + nb[i] + nc[i];
                    if (unitize && sum > 0)
                    {
                        na[i] /= sum;
                        nb[i] /= sum;
                        nc[i] /= sum;
                    }
                }
                (a, b, c3) = (na, nb, nc);
            }
            var colored = mesh.DuplicateMesh();
            colored.VertexColors.Clear();
            for (var i = 0; i < n; i++)
            {
                colored.VertexColors.Add(Color.FromArgb((int)Math.Round(255 * a[i]), (int)Math.Round(255 * b[i]), (int)Math.Round(255 * c3[i])));
            }
            return Tuple.Create(a, b, c3, colored);
        }

        private static double Clamp(double value) => Math.Max(0, Math.Min(1, value));
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Gray-Scott reaction diffusion on the vertices of a mesh, each vertex with its own diffusions, feed, kill and a
    /// direction: along an edge the diffusion is multiplied by the directional factor times cos² of the angle between the
    /// edge and the vertex's vector plus sin² of it (1: no effect, more: along the vectors, less: across them).
    /// A starts at the red and B at the green of the vertex colours or, when the mesh has no colours, A at 1 and B at
    /// 1 on one vertex in ten (at least one, drawn with seed 1) and 0 elsewhere.
    /// </summary>
    public class ReactionDiffusionExtended
    {
        protected readonly List<(int, double)>[] neighbours;
        private readonly double[] diffusionA, diffusionB, feed, kill;
        private readonly double step, factorLaplacian;
        protected double[] a, b;

        public ReactionDiffusionExtended(Mesh mesh, double[] diffusionA, double[] diffusionB, double[] feed, double[] kill, Vector3d[] vectors, double[] directionalFactors, double step, double factorLaplacian)
        {
            this.diffusionA = diffusionA;
            this.diffusionB = diffusionB;
            this.feed = feed;
            this.kill = kill;
            this.step = step;
            this.factorLaplacian = factorLaplacian;
            neighbours = DirectionalNeighbours(mesh, vectors, directionalFactors);
            var n = mesh.Vertices.Count;
            if (mesh.VertexColors.Count == n)
            {
                a = mesh.VertexColors.Select(c => c.R / 255.0).ToArray();
                b = mesh.VertexColors.Select(c => c.G / 255.0).ToArray();
            }
            else
            {
                var random = new Random(1);
                a = Enumerable.Repeat(1.0, n).ToArray();
                b = new double[n];
                foreach (var i in Enumerable.Range(0, n).OrderBy(i => random.Next()).Take(Math.Max(1, n / 10)))
                {
                    b[i] = 1;
                }
            }
        }

        public List<double> ListA => a.ToList();

        public List<double> ListB => b.ToList();

        public List<double> ListA_ReMapped => MathTools.Scale(ListA, 0, 1);

        public List<double> ListB_ReMapped => MathTools.Scale(ListB, 0, 1);

        // Runs the iterations (half of them below licence level 1, the partial result, unless not gated).
        public void Run(int iterations, bool gated = true)
        {
            var count = !gated || SingletonLicence.Instance.GetLicenceLevel() >= 1 ? iterations : iterations / 2;
            for (var k = 0; k < count; k++)
            {
                Step();
                Recorded(k + 1, count);
            }
        }

        // Called after each iteration (for records).
        protected virtual void Recorded(int iteration, int iterations)
        {
        }

        // a += dt (dA L(a) - a b² + f (1 - a)), b += dt (dB L(b) + a b² - (k + f) b), L the weighted mean of the
        // neighbours minus the value, times the Laplacian factor; both kept in [0, 1].
        private void Step()
        {
            var la = Laplacian(a);
            var lb = Laplacian(b);
            for (var i = 0; i < a.Length; i++)
            {
                var reaction = a[i] * b[i] * b[i];
                var na = a[i] + step * (diffusionA[i] * la[i] - reaction + feed[i] * (1 - a[i]));
                var nb = b[i] + step * (diffusionB[i] * lb[i] + reaction - (kill[i] + feed[i]) * b[i]);
                a[i] = Math.Max(0, Math.Min(1, na));
                b[i] = Math.Max(0, Math.Min(1, nb));
            }
        }

        private double[] Laplacian(double[] u)
        {
            return Enumerable.Range(0, u.Length).Select(i =>
            {
                double sum = 0, total = 0;
                foreach (var (j, w) in neighbours[i])
                {
                    sum += w * u[j];
                    total += w;
                }
                return total > 0 ? factorLaplacian * (sum / total - u[i]) : 0;
            }).ToArray();
        }

        // Neighbours of each vertex along the edges of its faces, weighted by factor cos² + sin² of the angle between the
        // edge and the vertex's vector.
        internal static List<(int, double)>[] DirectionalNeighbours(Mesh mesh, Vector3d[] vectors, double[] factors)
        {
            var result = Enumerable.Range(0, mesh.Vertices.Count).Select(i => new Dictionary<int, double>()).ToArray();
            foreach (var f in mesh.Faces)
            {
                var corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                for (var k = 0; k < corners.Length; k++)
                {
                    int i = corners[k], j = corners[(k + 1) % corners.Length];
                    if (i == j) continue;
                    result[i][j] = Weight(mesh, i, j, vectors[i], factors[i]);
                    result[j][i] = Weight(mesh, j, i, vectors[j], factors[j]);
                }
            }
            return result.Select(d => d.Select(p => (p.Key, p.Value)).ToList()).ToArray();
        }

        private static double Weight(Mesh mesh, int i, int j, Vector3d vector, double factor)
        {
            var edge = (Point3d)mesh.Vertices[j] - mesh.Vertices[i];
            if (!edge.Unitize() || !vector.Unitize()) return 1;
            var cos2 = Math.Pow(edge * vector, 2);
            return factor * cos2 + (1 - cos2);
        }
    }
}

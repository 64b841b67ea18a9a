using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Reiter's snow crystal model on the vertices of a mesh. Each vertex holds water s, beta (plus a random part up to
    /// random beta, seed 1) at start and 1 (ice) on the vertices nearest the points. A vertex is receptive when it or a
    /// neighbour is ice: its water stays and grows by gamma each step. The water of the other vertices diffuses: it moves
    /// toward the weighted mean of the neighbours (receptive ones counting 0) by alpha / 2, the weights following the
    /// vectors by the directional factor as in the reaction diffusion.
    /// </summary>
    public static class SnowFlake
    {
        // A: the receptive part, B: the water s, C: the diffusing part, D: the share of the iterations done when the
        // vertex froze (1 when it never did); and the receptive flags.
        public static (double[], double[], double[], double[], bool[]) Simulate(Mesh mesh, List<Point3d> points, double alpha, double beta, double randomBeta, double gamma, List<Vector3d> vectors, double directionalFactor, int iterations)
        {
            var n = mesh.Vertices.Count;
            var neighbours = ReactionDiffusionExtended.DirectionalNeighbours(mesh, Tools.FillListRepeatLastToArray(vectors, n, Vector3d.XAxis), Enumerable.Repeat(directionalFactor, n).ToArray());
            var random = new Random(1);
            var s = Enumerable.Range(0, n).Select(i => beta + randomBeta * random.NextDouble()).ToArray();
            foreach (var p in points)
            {
                var nearest = Enumerable.Range(0, n).OrderBy(i => p.DistanceTo(mesh.Vertices[i])).FirstOrDefault();
                if (n > 0) s[nearest] = 1;
            }
            var frozen = Enumerable.Repeat(1.0, n).ToArray();
            var receptive = new bool[n];
            var u = new double[n];
            var v = new double[n];
            for (var k = 0; k <= iterations; k++)
            {
                for (var i = 0; i < n; i++)
                {
                    receptive[i] = s[i] >= 1 || neighbours[i].Any(nb => s[nb.Item1] >= 1);
                    u[i] = receptive[i] ? 0 : s[i];
                    v[i] = receptive[i] ? s[i] : 0;
                    if (s[i] >= 1 && frozen[i] == 1 && iterations > 0) frozen[i] = (double)k / iterations;
                }
                if (k == iterations) break;
                var next = new double[n];
                for (var i = 0; i < n; i++)
                {
                    double sum = 0, total = 0;
                    foreach (var (j, w) in neighbours[i])
                    {
                        sum += w * u[j];
                        total += w;
                    }
                    var diffused = total > 0 ? u[i] + alpha / 2 * (sum / total - u[i]) : u[i];
                    next[i] = diffused + (receptive[i] ? v[i] + gamma : 0);
                }
                s = next;
            }
            return (v.ToArray(), s, u.ToArray(), frozen, receptive);
        }
    }
}

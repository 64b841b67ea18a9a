/*
 * Finite-difference and noise helpers for the field elements: Gradient, Divergence and Curl sample
 * a field at the six points at distance h around p, and FractalNoise sums octaves of PerlinNoise.
 * PerlinNoise reads a permutation table per seed, cached in a concurrent dictionary so each seed
 * is shuffled once even with parallel callers.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Sampling and differentiating fields, and the Perlin noise behind the noise fields.</summary>
    public static partial class FieldTools
    {
        private static readonly ConcurrentDictionary<int, int[]> permutations = new ConcurrentDictionary<int, int[]>();

        /// <summary>
        /// Each vertex is evaluated in parallel into its own slot, so the field is called
        /// concurrently; values come out in vertex order.
        /// </summary>
        public static double[] SampleScalarField(Func<Point3d, double> scalarField, Mesh mesh)
        {
            var values = new double[mesh.Vertices.Count];
            Parallel.For(0, values.Length, i =>
            {
                values[i] = scalarField(mesh.Vertices[i]);
            });
            return values;
        }

        /// <summary>The step of a finite difference: the one given when it is positive, else a thousandth.</summary>
        internal static double Step(double step)
        {
            return step > 1e-12 ? step : 0.001;
        }

        internal static Vector3d Gradient(Func<Point3d, double> f, Point3d p, double h)
        {
            // Central differences, six calls in all: f = x² at x = 1 with h = 0.001 gives X =
            // (1.002001 - 0.998001) / 0.002 = 2.
            return new Vector3d(
                f(new Point3d(p.X + h, p.Y, p.Z)) - f(new Point3d(p.X - h, p.Y, p.Z)),
                f(new Point3d(p.X, p.Y + h, p.Z)) - f(new Point3d(p.X, p.Y - h, p.Z)),
                f(new Point3d(p.X, p.Y, p.Z + h)) - f(new Point3d(p.X, p.Y, p.Z - h))) / (2 * h);
        }

        internal static double Divergence(Func<Point3d, Vector3d> f, Point3d p, double h)
        {
            var dx = f(new Point3d(p.X + h, p.Y, p.Z)).X - f(new Point3d(p.X - h, p.Y, p.Z)).X;
            var dy = f(new Point3d(p.X, p.Y + h, p.Z)).Y - f(new Point3d(p.X, p.Y - h, p.Z)).Y;
            var dz = f(new Point3d(p.X, p.Y, p.Z + h)).Z - f(new Point3d(p.X, p.Y, p.Z - h)).Z;
            return (dx + dy + dz) / (2 * h);
        }

        internal static Vector3d Curl(Func<Point3d, Vector3d> f, Point3d p, double h)
        {
            var dx = f(new Point3d(p.X + h, p.Y, p.Z)) - f(new Point3d(p.X - h, p.Y, p.Z));
            var dy = f(new Point3d(p.X, p.Y + h, p.Z)) - f(new Point3d(p.X, p.Y - h, p.Z));
            var dz = f(new Point3d(p.X, p.Y, p.Z + h)) - f(new Point3d(p.X, p.Y, p.Z - h));
            return new Vector3d(dy.Z - dz.Y, dz.X - dx.Z, dx.Y - dy.X) / (2 * h);
        }

        /// <summary>
        /// Fractal noise like Blender's: 1 + floor(details) octaves of Perlin noise, each of twice the frequency of the
        /// previous and weighed by roughness times the previous weight, the fractional part of details adding part of
        /// one more octave; divided by the sum of the weights, so about in [-1, 1].
        /// </summary>
        internal static double FractalNoise(double x, double y, double z, double details, double roughness, int seed)
        {
            // details is clamped to [0, 15]; details 2.5 with roughness 0.5 gives three octaves
            // weighted 1, 0.5, 0.25 plus half of an octave weighted 0.125, and the sum is divided
            // by 1.8125.
            details = Math.Max(0, Math.Min(15, details));
            var octaves = (int)Math.Floor(details);
            double sum = 0, weights = 0, weight = 1, frequency = 1;
            for (var i = 0; i <= octaves; i++)
            {
                sum += weight * PerlinNoise(x * frequency, y * frequency, z * frequency, seed);
                weights += weight;
                weight *= roughness;
                frequency *= 2;
            }
            var rest = details - octaves;
            if (rest > 0)
            {
                sum += rest * weight * PerlinNoise(x * frequency, y * frequency, z * frequency, seed);
                weights += rest * weight;
            }
            return weights > 0 ? sum / weights : 0;
        }

        /// <summary>Ken Perlin's improved noise (2002), lattice shuffled by the seed: about in [-1, 1], 0 on integer points.</summary>
        internal static double PerlinNoise(double x, double y, double z, int seed)
        {
            var p = permutations.GetOrAdd(seed, Permutation);
            double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
            // The lattice repeats every 256 cells through & 255; x, y and z then become offsets in
            // [0, 1) inside the cell.
            int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
            x -= fx;
            y -= fy;
            z -= fz;
            double u = Fade(x), v = Fade(y), w = Fade(z);
            // The table has 512 entries, so sums such as p[A + 1] + Z + 1 stay at most 511 without
            // wrapping.
            int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z, B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
            return Lerp(w,
                Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)), Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)), Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
        }

        private static int[] Permutation(int seed)
        {
            var p = Enumerable.Range(0, 256).ToArray();
            var random = new Random(seed);
            for (var i = 255; i > 0; i--)
            {
                var j = random.Next(i + 1);
                (p[i], p[j]) = (p[j], p[i]);
            }
            // A Fisher–Yates shuffle driven by the seed, so one seed always gives the same table,
            // doubled to 512 entries.
            return p.Concat(p).ToArray();
        }

        /// <summary>
        /// 6t⁵ - 15t⁴ + 10t³: 0 at 0 and 1 at 1, with first and second derivatives zero at both
        /// ends.
        /// </summary>
        private static double Fade(double t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static double Lerp(double t, double a, double b) => a + t * (b - a);

        private static double Grad(int hash, double x, double y, double z)
        {
            // The low four bits pick a gradient as a signed sum of two offsets; h = 5 gives -x +
            // z.
            var h = hash & 15;
            var u = h < 8 ? x : y;
            var v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}

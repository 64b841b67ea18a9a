// Small replacement for the OpenSimplexNoise library (own code, written from its callers in Nautilus): a seeded
// smooth gradient noise in 2D and 4D, values about [-1, 1]. The numbers are not those of the original library.
using System;

public class OpenSimplexNoise
{
    private readonly int seed;

    public OpenSimplexNoise() : this(0)
    {
    }

    public OpenSimplexNoise(long seed)
    {
        this.seed = (int)(seed ^ (seed >> 32));
    }

    public double Evaluate(double x, double y) => Lattice(new[] { x, y }, 2.0 / 3, 18);

    /// <summary>
    /// The library also has a three-argument Evaluate for 3D noise. This stub has none, so only 2D
    /// and 4D calls compile.
    /// </summary>
    public double Evaluate(double x, double y, double z, double w) => Lattice(new[] { x, y, z, w }, 0.6, 45);

    // Gradient noise on the n-dimensional simplex lattice (the cubic lattice skewed along its main diagonal):
    // each lattice point closer than √r2 adds (r2 - d²)^4 times the dot product of its random unit gradient with
    // the offset. Points whose skewed cell is more than one cell away are always farther than √r2 for these r2.
    // The scales were found by sampling, so that values span about [-1, 1].
    private double Lattice(double[] p, double r2, double scale)
    {
        var n = p.Length;
        var skew = (Math.Sqrt(n + 1) - 1) / n;
        var unskew = (1 - 1 / Math.Sqrt(n + 1)) / n;
        var sum = 0.0;
        foreach (var c in p)
        {
            sum += c;
        }
        var baseCell = new int[n];
        for (var k = 0; k < n; k++)
        {
            baseCell[k] = (int)Math.Floor(p[k] + sum * skew);
        }
        var cell = new int[n];
        var offset = new double[n];
        var total = 0.0;
        var count = 1 << (2 * n);
        for (var index = 0; index < count; index++)
        {
            var cellSum = 0;
            for (var k = 0; k < n; k++)
            {
                cell[k] = baseCell[k] + ((index >> (2 * k)) & 3) - 1;
                cellSum += cell[k];
            }
            var d2 = 0.0;
            for (var k = 0; k < n; k++)
            {
                offset[k] = p[k] - cell[k] + cellSum * unskew;
                d2 += offset[k] * offset[k];
            }
            if (d2 >= r2)
            {
                continue;
            }
            var fall = (r2 - d2) * (r2 - d2);
            total += fall * fall * Gradient(cell, offset);
        }
        return total * scale;
    }

    // Dot product of the offset with a random unit vector drawn from the lattice point's hash.
    private double Gradient(int[] cell, double[] offset)
    {
        unchecked
        {
            var h = seed;
            for (var k = 0; k < cell.Length; k++)
            {
                h = Mix(h ^ (cell[k] * (int)(0x9E3779B1u + 2 * k)));
            }
            double dot = 0, length = 0;
            for (var k = 0; k < cell.Length; k++)
            {
                h = Mix(h + 0x632BE5AB);
                var g = (h & 0xFFFFFF) / 8388607.5 - 1;
                dot += g * offset[k];
                length += g * g;
            }
            return length > 0 ? dot / Math.Sqrt(length) : 0;
        }
    }

    private static int Mix(int h)
    {
        unchecked
        {
            var u = (uint)h;
            u ^= u >> 16;
            u *= 0x7feb352d;
            u ^= u >> 15;
            u *= 0x846ca68b;
            u ^= u >> 16;
            return (int)u;
        }
    }
}

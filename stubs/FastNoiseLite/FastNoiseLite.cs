// Small replacement for the FastNoiseLite library (own code, written from its callers in Nautilus): the settings
// they make and the 3D sampling they call. Every noise type, fractal type, cellular distance and return type,
// rotation and domain-warp type computes its own noise here, with values about [-1, 1]; the numbers are not those
// of the original library.
using System;

public class FastNoiseLite
{
    public enum NoiseType { OpenSimplex2, OpenSimplex2S, Cellular, Perlin, ValueCubic, Value }

    public enum RotationType3D { None, ImproveXYPlanes, ImproveXZPlanes }

    public enum FractalType { None, FBm, Ridged, PingPong, DomainWarpProgressive, DomainWarpIndependent }

    public enum CellularDistanceFunction { Euclidean, EuclideanSq, Manhattan, Hybrid }

    public enum CellularReturnType { CellValue, Distance, Distance2, Distance2Add, Distance2Sub, Distance2Mul, Distance2Div }

    public enum DomainWarpType { OpenSimplex2, OpenSimplex2Reduced, BasicGrid }

    private int seed;
    private double frequency = 0.01;
    private NoiseType noiseType = NoiseType.OpenSimplex2;
    private RotationType3D rotationType = RotationType3D.None;
    private FractalType fractalType = FractalType.None;
    private int octaves = 3;
    private double lacunarity = 2;
    private double gain = 0.5;
    private double weightedStrength;
    private double pingPongStrength = 2;
    private CellularDistanceFunction distanceFunction = CellularDistanceFunction.EuclideanSq;
    private CellularReturnType returnType = CellularReturnType.Distance;
    private double jitter = 1;
    private DomainWarpType warpType = DomainWarpType.OpenSimplex2;
    private double warpAmplitude = 1;

    public FastNoiseLite(int seed = 1337)
    {
        this.seed = seed;
    }

    public void SetSeed(int seed) => this.seed = seed;

    public void SetFrequency(float frequency) => this.frequency = frequency;

    public void SetNoiseType(NoiseType noiseType) => this.noiseType = noiseType;

    public void SetRotationType3D(RotationType3D rotationType) => this.rotationType = rotationType;

    public void SetFractalType(FractalType fractalType) => this.fractalType = fractalType;

    public void SetFractalOctaves(int octaves) => this.octaves = Math.Max(1, octaves);

    public void SetFractalLacunarity(float lacunarity) => this.lacunarity = lacunarity;

    public void SetFractalGain(float gain) => this.gain = gain;

    public void SetFractalWeightedStrength(float weightedStrength) => this.weightedStrength = weightedStrength;

    public void SetFractalPingPongStrength(float pingPongStrength) => this.pingPongStrength = pingPongStrength;

    public void SetCellularDistanceFunction(CellularDistanceFunction distanceFunction) => this.distanceFunction = distanceFunction;

    public void SetCellularReturnType(CellularReturnType returnType) => this.returnType = returnType;

    public void SetCellularJitter(float jitter) => this.jitter = jitter;

    public void SetDomainWarpType(DomainWarpType warpType) => this.warpType = warpType;

    public void SetDomainWarpAmp(float amplitude) => warpAmplitude = amplitude;

    /// <summary>The noise at (x, y, z): the chosen noise at x * frequency, summed over octaves by the fractal type.</summary>
    public float GetNoise(float x, float y, float z)
    {
        double px = x * frequency, py = y * frequency, pz = z * frequency;
        Rotate(ref px, ref py, ref pz);
        switch (fractalType)
        {
            case FractalType.FBm:
            case FractalType.Ridged:
            case FractalType.PingPong:
                return (float)Fractal(px, py, pz);
            default:
                return (float)Single(seed, px, py, pz);
        }
    }

    /// <summary>Moves (x, y, z) by a vector noise of amplitude DomainWarpAmp, over octaves for the domain-warp fractal types.</summary>
    public void DomainWarp(ref float x, ref float y, ref float z)
    {
        double wx = x, wy = y, wz = z;
        if (fractalType == FractalType.DomainWarpProgressive || fractalType == FractalType.DomainWarpIndependent)
        {
            double amplitude = warpAmplitude * Bounding(), f = frequency;
            double sx = x, sy = y, sz = z;
            for (var i = 0; i < octaves; i++)
            {
                if (fractalType == FractalType.DomainWarpProgressive)
                {
                    sx = wx;
                    sy = wy;
                    sz = wz;
                }
                WarpOnce(seed + i, amplitude, f, sx, sy, sz, ref wx, ref wy, ref wz);
                amplitude *= gain;
                f *= lacunarity;
            }
        }
        else
        {
            WarpOnce(seed, warpAmplitude, frequency, x, y, z, ref wx, ref wy, ref wz);
        }
        x = (float)wx;
        y = (float)wy;
        z = (float)wz;
    }

    private void WarpOnce(int s, double amplitude, double f, double x, double y, double z, ref double wx, ref double wy, ref double wz)
    {
        double px = x * f, py = y * f, pz = z * f;
        Rotate(ref px, ref py, ref pz);
        wx += amplitude * WarpNoise(s, px, py, pz);
        wy += amplitude * WarpNoise(s ^ 0x5bd1e995, px, py, pz);
        wz += amplitude * WarpNoise(s ^ 0x1b873593, px, py, pz);
    }

    private double WarpNoise(int s, double x, double y, double z)
    {
        switch (warpType)
        {
            case DomainWarpType.BasicGrid:
                return Value(s, x, y, z);
            case DomainWarpType.OpenSimplex2Reduced:
                return SimplexLattice(s, x, y, z, 0.5, ReducedScale);
            default:
                return SimplexLattice(s, x, y, z, 0.6, OpenSimplex2Scale);
        }
    }

    // Rotations that turn the lattice's main diagonal (1,1,1) onto the z axis (or the y axis), so that XY (or XZ)
    // planes cut the lattice evenly: an orthonormal frame u = (1,-1,0)/√2, v = (1,1,-2)/√6, w = (1,1,1)/√3.
    private void Rotate(ref double x, ref double y, ref double z)
    {
        if (rotationType == RotationType3D.None)
        {
            return;
        }
        if (rotationType == RotationType3D.ImproveXZPlanes)
        {
            (y, z) = (z, y);
        }
        const double u = 0.70710678118654752, v = 0.40824829046386302, w = 0.57735026918962576;
        var rx = x * u + y * v + z * w;
        var ry = -x * u + y * v + z * w;
        var rz = -2 * y * v + z * w;
        x = rx;
        y = ry;
        z = rz;
    }

    private double Bounding()
    {
        double amplitude = 1, sum = 0;
        for (var i = 0; i < octaves; i++)
        {
            sum += amplitude;
            amplitude *= gain;
        }
        return 1 / sum;
    }

    // FBm sums octaves; Ridged sums 1 - 2|n|; PingPong folds (n + 1) * strength back and forth in [0, 1].
    // The weighted strength lets an octave's amplitude follow the value of the octave before.
    private double Fractal(double x, double y, double z)
    {
        double sum = 0, amplitude = Bounding();
        for (var i = 0; i < octaves; i++)
        {
            var n = Single(seed + i, x, y, z);
            double v, weight;
            switch (fractalType)
            {
                case FractalType.Ridged:
                    v = 1 - 2 * Math.Abs(n);
                    weight = 1 - Math.Abs(n);
                    break;
                case FractalType.PingPong:
                    var p = PingPong((n + 1) * pingPongStrength);
                    v = 2 * (p - 0.5);
                    weight = p;
                    break;
                default:
                    v = n;
                    weight = (Math.Min(n, 1) + 1) * 0.5;
                    break;
            }
            sum += v * amplitude;
            amplitude *= 1 + (weight - 1) * weightedStrength;
            amplitude *= gain;
            x *= lacunarity;
            y *= lacunarity;
            z *= lacunarity;
        }
        return sum;
    }

    private static double PingPong(double t)
    {
        t -= 2 * Math.Floor(t * 0.5);
        return t < 1 ? t : 2 - t;
    }

    private double Single(int s, double x, double y, double z)
    {
        switch (noiseType)
        {
            case NoiseType.OpenSimplex2:
                return SimplexLattice(s, x, y, z, 0.6, OpenSimplex2Scale);
            case NoiseType.OpenSimplex2S:
                return SimplexLattice(s, x, y, z, 0.75, OpenSimplex2SScale);
            case NoiseType.Cellular:
                return Cellular(s, x, y, z);
            case NoiseType.Perlin:
                return Perlin(s, x, y, z);
            case NoiseType.ValueCubic:
                return ValueCubic(s, x, y, z);
            default:
                return Value(s, x, y, z);
        }
    }

    // Scales found by sampling, so that each noise spans about [-1, 1].
    private const double OpenSimplex2Scale = 32.0;
    private const double OpenSimplex2SScale = 9.0;
    private const double ReducedScale = 75.0;
    private const double PerlinScale = 1.05;

    // Hashing of lattice points: spatial-hash primes, then a murmur-style finaliser.
    private static int Hash(int s, int x, int y, int z)
    {
        unchecked
        {
            return Mix(s ^ (x * 73856093) ^ (y * 19349663) ^ (z * 83492791));
        }
    }

    private static int Mix(int h)
    {
        unchecked
        {
            var u = (uint)h;
            u ^= u >> 16;
            u *= 0x85ebca6b;
            u ^= u >> 13;
            u *= 0xc2b2ae35;
            u ^= u >> 16;
            return (int)u;
        }
    }

    // A number in [-1, 1] from a hash.
    private static double Unit(int h) => (h & 0xFFFFFF) / 8388607.5 - 1;

    // Dot product of (dx, dy, dz) with one of the 12 directions to the edge midpoints of a cube.
    private static double Gradient(int h, double dx, double dy, double dz)
    {
        switch ((int)((uint)h % 12))
        {
            case 0: return dx + dy;
            case 1: return -dx + dy;
            case 2: return dx - dy;
            case 3: return -dx - dy;
            case 4: return dx + dz;
            case 5: return -dx + dz;
            case 6: return dx - dz;
            case 7: return -dx - dz;
            case 8: return dy + dz;
            case 9: return -dy + dz;
            case 10: return dy - dz;
            default: return -dy - dz;
        }
    }

    private static int Floor(double t) => t >= 0 ? (int)t : (int)t - 1;

    // Gradient noise on the simplex (skewed cubic) lattice: every lattice point closer than √r2 adds
    // (r2 - d²)^4 times its gradient's dot product with the offset. A larger r2 gives the smoother 2S kind.
    private static double SimplexLattice(int s, double x, double y, double z, double r2, double scale)
    {
        const double skew = 1.0 / 3, unskew = 1.0 / 6;
        var k = (x + y + z) * skew;
        int i = Floor(x + k), j = Floor(y + k), l = Floor(z + k);
        var sum = 0.0;
        for (var a = i - 1; a <= i + 2; a++)
        {
            for (var b = j - 1; b <= j + 2; b++)
            {
                for (var c = l - 1; c <= l + 2; c++)
                {
                    var t = (a + b + c) * unskew;
                    double dx = x - a + t, dy = y - b + t, dz = z - c + t;
                    var d2 = dx * dx + dy * dy + dz * dz;
                    if (d2 >= r2)
                    {
                        continue;
                    }
                    var fall = (r2 - d2) * (r2 - d2);
                    sum += fall * fall * Gradient(Hash(s, a, b, c), dx, dy, dz);
                }
            }
        }
        return sum * scale;
    }

    private static double Quintic(double t) => t * t * t * (t * (t * 6 - 15) + 10);

    private static double Hermite(double t) => t * t * (3 - 2 * t);

    private static double Lerp(double a, double b, double t) => a + (b - a) * t;

    // Perlin's gradient noise on the cubic grid, corners blended with the quintic fade.
    private static double Perlin(int s, double x, double y, double z)
    {
        int i = Floor(x), j = Floor(y), k = Floor(z);
        double fx = x - i, fy = y - j, fz = z - k;
        double u = Quintic(fx), v = Quintic(fy), w = Quintic(fz);
        double Corner(int a, int b, int c) => Gradient(Hash(s, i + a, j + b, k + c), fx - a, fy - b, fz - c);
        var x00 = Lerp(Corner(0, 0, 0), Corner(1, 0, 0), u);
        var x10 = Lerp(Corner(0, 1, 0), Corner(1, 1, 0), u);
        var x01 = Lerp(Corner(0, 0, 1), Corner(1, 0, 1), u);
        var x11 = Lerp(Corner(0, 1, 1), Corner(1, 1, 1), u);
        return Lerp(Lerp(x00, x10, v), Lerp(x01, x11, v), w) * PerlinScale;
    }

    // Random values on the cubic grid, blended with the cubic Hermite curve.
    private static double Value(int s, double x, double y, double z)
    {
        int i = Floor(x), j = Floor(y), k = Floor(z);
        double u = Hermite(x - i), v = Hermite(y - j), w = Hermite(z - k);
        double Corner(int a, int b, int c) => Unit(Hash(s, i + a, j + b, k + c));
        var x00 = Lerp(Corner(0, 0, 0), Corner(1, 0, 0), u);
        var x10 = Lerp(Corner(0, 1, 0), Corner(1, 1, 0), u);
        var x01 = Lerp(Corner(0, 0, 1), Corner(1, 0, 1), u);
        var x11 = Lerp(Corner(0, 1, 1), Corner(1, 1, 1), u);
        return Lerp(Lerp(x00, x10, v), Lerp(x01, x11, v), w);
    }

    // Catmull-Rom weights of the four samples around t in [0, 1[.
    private static void CubicWeights(double t, double[] weights)
    {
        var t2 = t * t;
        var t3 = t2 * t;
        weights[0] = 0.5 * (-t3 + 2 * t2 - t);
        weights[1] = 0.5 * (3 * t3 - 5 * t2 + 2);
        weights[2] = 0.5 * (-3 * t3 + 4 * t2 + t);
        weights[3] = 0.5 * (t3 - t2);
    }

    // Random values on the cubic grid, blended by Catmull-Rom splines through 4 x 4 x 4 points;
    // 1 / 1.25³ keeps the overshoot of the splines within [-1, 1].
    private static double ValueCubic(int s, double x, double y, double z)
    {
        int i = Floor(x), j = Floor(y), k = Floor(z);
        double[] wx = new double[4], wy = new double[4], wz = new double[4];
        CubicWeights(x - i, wx);
        CubicWeights(y - j, wy);
        CubicWeights(z - k, wz);
        var sum = 0.0;
        for (var c = 0; c < 4; c++)
        {
            for (var b = 0; b < 4; b++)
            {
                for (var a = 0; a < 4; a++)
                {
                    sum += wx[a] * wy[b] * wz[c] * Unit(Hash(s, i + a - 1, j + b - 1, k + c - 1));
                }
            }
        }
        return sum / (1.25 * 1.25 * 1.25);
    }

    // Worley noise: one point per unit cell, moved from the cell's centre by up to jitter / 2 on each axis;
    // the distances to the nearest (d0) and second nearest (d1) points, or the random value of the nearest cell.
    private double Cellular(int s, double x, double y, double z)
    {
        int ri = (int)Math.Round(x), rj = (int)Math.Round(y), rk = (int)Math.Round(z);
        double d0 = double.MaxValue, d1 = double.MaxValue;
        var cellValue = 0.0;
        for (var a = ri - 1; a <= ri + 1; a++)
        {
            for (var b = rj - 1; b <= rj + 1; b++)
            {
                for (var c = rk - 1; c <= rk + 1; c++)
                {
                    var h = Hash(s, a, b, c);
                    var h2 = Mix(h + 0x68e31da4);
                    var h3 = Mix(h2 + 0x68e31da4);
                    var dx = a + 0.5 * jitter * Unit(h) - x;
                    var dy = b + 0.5 * jitter * Unit(h2) - y;
                    var dz = c + 0.5 * jitter * Unit(h3) - z;
                    var d = Distance(dx, dy, dz);
                    if (d < d0)
                    {
                        d1 = d0;
                        d0 = d;
                        cellValue = Unit(Mix(h3 + 0x68e31da4));
                    }
                    else if (d < d1)
                    {
                        d1 = d;
                    }
                }
            }
        }
        switch (returnType)
        {
            case CellularReturnType.CellValue:
                return cellValue;
            case CellularReturnType.Distance:
                return d0 - 1;
            case CellularReturnType.Distance2:
                return d1 - 1;
            case CellularReturnType.Distance2Add:
                return (d1 + d0) * 0.5 - 1;
            case CellularReturnType.Distance2Sub:
                return d1 - d0 - 1;
            case CellularReturnType.Distance2Mul:
                return d1 * d0 * 0.5 - 1;
            default:
                return d0 / d1 - 1;
        }
    }

    private double Distance(double dx, double dy, double dz)
    {
        var squared = dx * dx + dy * dy + dz * dz;
        var manhattan = Math.Abs(dx) + Math.Abs(dy) + Math.Abs(dz);
        switch (distanceFunction)
        {
            case CellularDistanceFunction.Euclidean:
                return Math.Sqrt(squared);
            case CellularDistanceFunction.EuclideanSq:
                return squared;
            case CellularDistanceFunction.Manhattan:
                return manhattan;
            default:
                return manhattan + squared;
        }
    }
}

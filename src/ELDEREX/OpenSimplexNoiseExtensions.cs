using System;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Fractal noise like Blender's Noise texture, from OpenSimplexNoise: values in [0, 1].</summary>
    public static partial class OpenSimplexNoiseExtensions
    {
        /// <summary>Noise at the point, time as fourth coordinate, all scaled by scale; details octaves, each at twice the frequency and roughness times the amplitude of the one before.</summary>
        public static double EvaluateFractalNoiseBlender(this OpenSimplexNoise noise, Point3d point, double scale, double time, double details, double roughness)
        {
            return Fractal(f => noise.Evaluate(point.X * f, point.Y * f, point.Z * f, time * f), scale, details, roughness);
        }

        /// <summary>The same along a line: x and time as the two coordinates of a 2D noise.</summary>
        public static double EvaluateFractalNoiseBlender(this OpenSimplexNoise noise, double x, double scale, double time, double details, double roughness)
        {
            return Fractal(f => noise.Evaluate(x * f, time * f), scale, details, roughness);
        }

        // Sum of octaves 0..floor(details) divided by the sum of their amplitudes; the fractional part of details
        // blends in one more octave. Mapped from [-1, 1] to [0, 1].
        private static double Fractal(Func<double, double> noiseAt, double scale, double details, double roughness)
        {
            details = Math.Max(0, Math.Min(15, details));
            roughness = Math.Max(0, Math.Min(1, roughness));
            var whole = (int)Math.Floor(details);
            double frequency = scale, amplitude = 1, amplitudes = 0, sum = 0;
            for (var i = 0; i <= whole; i++)
            {
                sum += noiseAt(frequency) * amplitude;
                amplitudes += amplitude;
                amplitude *= roughness;
                frequency *= 2;
            }
            var value = sum / amplitudes;
            var rest = details - whole;
            if (rest > 0)
            {
                var more = (sum + noiseAt(frequency) * amplitude) / (amplitudes + amplitude);
                value = (1 - rest) * value + rest * more;
            }
            return 0.5 * value + 0.5;
        }
    }
}

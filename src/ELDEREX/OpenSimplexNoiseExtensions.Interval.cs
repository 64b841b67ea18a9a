using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class OpenSimplexNoiseExtensions
    {
        /// <summary>The Blender-like fractal noise at the point, its [0, 1] mapped to the target interval.</summary>
        public static double EvaluateFractalNoiseBlender(this OpenSimplexNoise noise, Point3d point, double scale, double time, double details, double roughness, Interval target)
        {
            return target.ParameterAt(noise.EvaluateFractalNoiseBlender(point, scale, time, details, roughness));
        }
    }
}

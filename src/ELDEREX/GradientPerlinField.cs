/*
 * A Grasshopper field element whose potential is fractal noise sampled at the location after
 * scaling and shifting it by time. Its force hands Potential, as a function, with the stored step
 * to FieldTools.Gradient, so Force depends on Potential and on the settings fixed by the
 * constructor.
 */
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The gradient of a fractal Perlin noise in 3D (time slides the noise along the diagonal).</summary>
    public class GradientPerlinField : IGH_FieldElement
    {
        private readonly double scale;
        private readonly double time;
        private readonly double details;
        private readonly double roughness;
        private readonly double step;
        private readonly int seed;

        public GradientPerlinField(double scale, double time, double details, double roughness, double step, int seed)
        {
            this.scale = scale;
            this.time = time;
            this.details = details;
            this.roughness = roughness;
            // The given step is stored only after passing through FieldTools.Step, so Force uses
            // that result and not the raw input.
            this.step = FieldTools.Step(step);
            this.seed = seed;
        }

        public double Potential(Point3d location)
        {
            // For example, scale 0.1, time 2 and location (10, 0, 0) sample the noise at (3, 2,
            // 2).
            return FieldTools.FractalNoise(location.X * scale + time, location.Y * scale + time, location.Z * scale + time, details, roughness, seed);
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Gradient(Potential, location, step);
        }
    }
}

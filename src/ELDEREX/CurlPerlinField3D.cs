using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Curl noise in 3D: the curl of a vector potential whose three coordinates are fractal Perlin noises (seeds seed,
    /// seed + 1, seed + 2), so the field has no divergence. Time slides the noise along the diagonal.
    /// </summary>
    public class CurlPerlinField3D : IGH_FieldElement
    {
        private readonly double scale;
        private readonly double time;
        private readonly double details;
        private readonly double roughness;
        private readonly double step;
        private readonly int seed;

        public CurlPerlinField3D(double scale, double time, double details, double roughness, double step, int seed)
        {
            this.scale = scale;
            this.time = time;
            this.details = details;
            this.roughness = roughness;
            this.step = FieldTools.Step(step);
            this.seed = seed;
        }

        public Vector3d Potential(Point3d location)
        {
            double x = location.X * scale + time, y = location.Y * scale + time, z = location.Z * scale + time;
            return new Vector3d(
                FieldTools.FractalNoise(x, y, z, details, roughness, seed),
                FieldTools.FractalNoise(x, y, z, details, roughness, seed + 1),
                FieldTools.FractalNoise(x, y, z, details, roughness, seed + 2));
        }

        public Vector3d Force(Point3d location)
        {
            return FieldTools.Curl(Potential, location, step);
        }
    }
}

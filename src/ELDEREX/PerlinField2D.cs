using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Curl noise in the XY plane: the 2D curl (dψ/dy, -dψ/dx) of a fractal Perlin noise ψ, time being its third coordinate.</summary>
    public class PerlinField2D : IGH_FieldElement
    {
        private readonly double scale;
        private readonly double time;
        private readonly double details;
        private readonly double roughness;
        private readonly double step;

        public PerlinField2D(double scale, double time, double details, double roughness, double step)
        {
            this.scale = scale;
            this.time = time;
            this.details = details;
            this.roughness = roughness;
            this.step = FieldTools.Step(step);
        }

        public double Potential(Point3d location)
        {
            return FieldTools.FractalNoise(location.X * scale, location.Y * scale, time, details, roughness, 0);
        }

        public Vector3d Force(Point3d location)
        {
            var gradient = FieldTools.Gradient(Potential, location, step);
            return new Vector3d(gradient.Y, -gradient.X, 0);
        }
    }
}

using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Vectors along the iso-lines of a fractal Perlin noise in the XY plane: its gradient turned by a quarter turn plus
    /// the rotation, the direction then rounded to a multiple of the step angle (when it is positive); the length stays.
    /// </summary>
    public class PerlinFieldPerp2D : IGH_FieldElement
    {
        private readonly PerlinField2D noise;
        private readonly double rotation;
        private readonly double stepAngle;

        public PerlinFieldPerp2D(double scale, double time, double details, double roughness, double step, double rotation, double stepAngle)
        {
            noise = new PerlinField2D(scale, time, details, roughness, step);
            this.rotation = rotation;
            this.stepAngle = stepAngle;
        }

        public Vector3d Force(Point3d location)
        {
            var curl = noise.Force(location);
            var length = curl.Length;
            if (length < 1e-15)
            {
                return Vector3d.Zero;
            }
            // The curl (dy, -dx) is the gradient turned by minus a quarter turn: the perpendicular is its opposite.
            var angle = Math.Atan2(-curl.Y, -curl.X) + rotation;
            if (stepAngle > 1e-12)
            {
                angle = Math.Round(angle / stepAngle) * stepAngle;
            }
            return new Vector3d(Math.Cos(angle), Math.Sin(angle), 0) * length;
        }
    }
}

/*
 * Snaps the direction of a curl-noise vector to a lattice of angles while keeping its length:
 * Force converts the vector to azimuth and elevation, rounds each to a multiple of angle and
 * rebuilds it.
 */
using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Curl noise in 3D whose directions are stepped: azimuth and elevation rounded to multiples of the angle when the
    /// angle is discretized; the length stays.
    /// </summary>
    public class PerlinField3DStepped : IGH_FieldElement
    {
        private readonly CurlPerlinField3D curl;
        private readonly double angle;
        private readonly bool isAngleDiscretized;

        public PerlinField3DStepped(double scale, double time, double details, double roughness, double step, double angle, bool isAngleDiscretized)
        {
            curl = new CurlPerlinField3D(scale, time, details, roughness, step, 0);
            this.angle = angle;
            this.isAngleDiscretized = isAngleDiscretized;
        }

        public Vector3d Force(Point3d location)
        {
            var v = curl.Force(location);
            var length = v.Length;
            // A tiny angle would blow up the division, and a near-zero vector has no direction to
            // round.
            if (!isAngleDiscretized || angle < 1e-12 || length < 1e-15)
            {
                return v;
            }
            var azimuth = Math.Round(Math.Atan2(v.Y, v.X) / angle) * angle;
            var elevation = Math.Round(Math.Atan2(v.Z, Math.Sqrt(v.X * v.X + v.Y * v.Y)) / angle) * angle;
            // Rounding can overshoot a pole: elevation 0.45 PI with angle 0.3 PI gives 1.5, which
            // Math.Round takes to 2, so 0.6 PI, clamped back to PI/2.
            elevation = Math.Max(-Math.PI / 2, Math.Min(Math.PI / 2, elevation));
            var flat = Math.Cos(elevation);
            return new Vector3d(flat * Math.Cos(azimuth), flat * Math.Sin(azimuth), Math.Sin(elevation)) * length;
        }
    }
}

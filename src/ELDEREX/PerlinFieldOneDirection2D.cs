/*
 * Turns a fractal noise value, sampled at the scaled X and Y of the location, into a heading; Z is
 * ignored and every vector has length one.
 */
using System;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Unit vectors in the XY plane turned by a fractal Perlin noise n in [-1, 1]: angle = coeff * PI * n + shift.</summary>
    public class PerlinFieldOneDirection2D : IGH_FieldElement
    {
        private readonly double scale;
        private readonly double time;
        private readonly double details;
        private readonly double roughness;
        private readonly double coeff;
        private readonly double shift;

        public PerlinFieldOneDirection2D(double scale, double time, double details, double roughness, double coeff, double shift)
        {
            this.scale = scale;
            this.time = time;
            this.details = details;
            this.roughness = roughness;
            this.coeff = coeff;
            this.shift = shift;
        }

        public Vector3d Force(Point3d location)
        {
            var noise = FieldTools.FractalNoise(location.X * scale, location.Y * scale, time, details, roughness, 0);
            // With coeff 1 and shift 0, a noise of 0.5 gives PI/2 and the vector (0, 1, 0); shift
            // turns every heading alike.
            var angle = coeff * Math.PI * noise + shift;
            return new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A spinodoid-like field made of plane waves: each plane gives amplitude · sin(2π d / wavelength + phase), d the
    /// signed distance to the plane, damped by the bump (1 - (r / radius)²)^power of the distance r to the plane's Z axis
    /// (0 beyond the radius).
    /// </summary>
    public class SpinodoidPlanes
    {
        private readonly List<Plane> planes;
        private readonly List<double> wavelengths, phases, amplitudes, radiuses;
        private readonly double power;

        public SpinodoidPlanes(List<Plane> planes, List<double> wavelengths, List<double> phases, List<double> amplitudes, List<double> radiuses, double power)
        {
            this.planes = planes;
            this.wavelengths = wavelengths;
            this.phases = phases;
            this.amplitudes = amplitudes;
            this.radiuses = radiuses;
            this.power = power;
        }

        public double Weight(Point3d point)
        {
            var sum = 0.0;
            for (var k = 0; k < planes.Count; k++)
            {
                var local = point - planes[k].Origin;
                var d = local * planes[k].ZAxis;
                var r = (local - d * planes[k].ZAxis).Length;
                var u = radiuses[k] > 0 ? r / radiuses[k] : double.MaxValue;
                var bump = u < 1 ? Math.Pow(1 - u * u, power) : 0;
                sum += amplitudes[k] * Math.Sin(2 * Math.PI * d / wavelengths[k] + phases[k]) * bump;
            }
            return sum;
        }

        // The weight on each vertex, remapped to [0, 1] when asked.
        public double[] WeightsSinus(Mesh mesh, bool remap)
        {
            var weights = mesh.Vertices.Select(v => Weight(v)).ToList();
            return (remap ? MathTools.Scale(weights, 0, 1) : weights).ToArray();
        }
    }
}

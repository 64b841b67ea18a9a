using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Hyper spiral: one curve covering a ball of dimension 2 (a disc), or the sphere of dimension 3 or 4 of the given
    /// radius, its arms the given distance apart, so that points along it are spread evenly.
    /// </summary>
    public class ND_mesh
    {
        private double radius = 1.0;
        private double distance = 0.1;

        // The dimension only says which of GetPoints2D, 3D or 4D the caller reads.
        public void set_HyperSpiral(int n, double r, double d)
        {
            radius = r;
            distance = d;
        }

        // Step of the fastest angle: a chord of it on a circle of the full radius stays within the tolerance.
        private double AngleStep(double tolerance)
        {
            var f = Math.Min(1.0, Math.Max(tolerance / radius, 1e-8));
            return 2 * Math.Acos(1 - f);
        }

        // Archimedean spiral r = distance * theta / 2 pi, from the centre out to the radius.
        public List<Point3d> GetPoints2D(double tolerance)
        {
            var thetaMax = 2 * Math.PI * radius / distance;
            var n = Math.Max(8, (int)Math.Ceiling(thetaMax / AngleStep(tolerance)));
            var pts = new List<Point3d>();
            for (var i = 0; i <= n; i++)
            {
                var theta = thetaMax * i / n;
                var r = distance * theta / (2 * Math.PI);
                pts.Add(new Point3d(r * Math.Cos(theta), r * Math.Sin(theta), 0));
            }
            return pts;
        }

        // Spiral on the sphere from the pole on +Z to the other: the longitude turns pi radius / distance times while the
        // polar angle goes from 0 to pi, so the arms are the distance apart along the meridians.
        public List<Point3d> GetPoints3D(double tolerance)
        {
            var pts = new List<Point3d>();
            foreach (var (a, b, c, _) in SphereSpiral(radius, 0, 1, tolerance))
            {
                pts.Add(new Point3d(radius * a, radius * b, radius * c));
            }
            return pts;
        }

        // Spiral on the 3-sphere: the first angle goes from 0 to pi in layers the distance apart; over each layer the other
        // three coordinates follow a spiral on the 2-sphere of radius r sin(angle), from pole to pole and back on the next
        // layer, so the curve stays connected. Item1 holds the first three coordinates, Item2 the fourth.
        public Tuple<List<Point3d>, List<double>> GetPoints4D(double tolerance)
        {
            var pts = new List<Point3d>();
            var fourth = new List<double>();
            var layers = Math.Max(1, (int)Math.Round(Math.PI * radius / distance));
            for (var k = 0; k < layers; k++)
            {
                var a0 = Math.PI * k / layers;
                var rho = radius * Math.Sin(Math.PI * (k + 0.5) / layers);
                var first = true;
                foreach (var (b, c, d, u) in SphereSpiral(rho, k % 2 == 0 ? 0 : 1, k % 2 == 0 ? 1 : 0, tolerance))
                {
                    if (first && k > 0)
                    {
                        first = false;
                        continue;
                    }
                    first = false;
                    var a = a0 + Math.PI / layers * u;
                    pts.Add(new Point3d(radius * Math.Cos(a), radius * Math.Sin(a) * b, radius * Math.Sin(a) * c));
                    fourth.Add(radius * Math.Sin(a) * d);
                }
            }
            return Tuple.Create(pts, fourth);
        }

        // Unit directions along a spiral on a sphere of radius r with arms the distance apart, the polar angle going from
        // from * pi to to * pi; with the progress in [0, 1].
        private IEnumerable<(double, double, double, double)> SphereSpiral(double r, double from, double to, double tolerance)
        {
            var turns = Math.Max(1.0, Math.PI * r / distance);
            var n = Math.Max(8, (int)Math.Ceiling(2 * Math.PI * turns / AngleStep(tolerance)));
            for (var i = 0; i <= n; i++)
            {
                var u = (double)i / n;
                var polar = Math.PI * (from + (to - from) * u);
                var longitude = 2 * Math.PI * turns * u;
                yield return (Math.Sin(polar) * Math.Cos(longitude), Math.Sin(polar) * Math.Sin(longitude), Math.Cos(polar), u);
            }
        }
    }
}

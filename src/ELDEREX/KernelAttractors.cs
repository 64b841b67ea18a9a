using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Soft deformation of a curve: points attract the curve around its closest point, weighted by a kernel.</summary>
    public static class KernelAttractors
    {
        // Each attractor pulls the curve's closest point onto itself; the division points around it follow by the
        // kernel of their distance along the curve over the width (coefficient times the pull distance).
        public static Curve SoftAttractorOnCurve(Curve curve, List<Point3d> attractors, int kernelType, double coefficient, int divisions)
        {
            return Deform(curve, attractors, kernelType, -1, coefficient, divisions);
        }

        // The same, each pull being the given height towards the attractor, over a width of coefficient times height.
        public static Curve SoftAttractorOnCurve(Curve curve, List<Point3d> attractors, int kernelType, double height, double coefficient, int divisions)
        {
            return Deform(curve, attractors, kernelType, height, coefficient, divisions);
        }

        // 0 Gaussian exp(-u²/2), 1 square (1 for u <= 1), 2 triangle 1 - u, 3 Epanechnikov 1 - u², 4 circle sqrt(1 - u²).
        public static double Kernel(int type, double u)
        {
            switch (type)
            {
                case 1: return u <= 1 ? 1 : 0;
                case 2: return Math.Max(0, 1 - u);
                case 3: return Math.Max(0, 1 - u * u);
                case 4: return Math.Sqrt(Math.Max(0, 1 - u * u));
                default: return Math.Exp(-0.5 * u * u);
            }
        }

        private static Curve Deform(Curve curve, List<Point3d> attractors, int kernelType, double height, double coefficient, int divisions)
        {
            divisions = Math.Max(5, divisions);
            var parameters = curve.DivideByCount(divisions, true);
            var points = parameters.Select(t => curve.PointAt(t)).ToArray();
            if (curve.IsClosed)
            {
                points = points.Concat(new[] { points[0] }).ToArray();
            }
            var lengths = new double[points.Length];
            for (var i = 1; i < points.Length; i++)
            {
                lengths[i] = lengths[i - 1] + points[i].DistanceTo(points[i - 1]);
            }
            var moved = points.ToArray();
            foreach (var attractor in attractors)
            {
                if (!curve.ClosestPoint(attractor, out var t))
                {
                    continue;
                }
                var closest = curve.PointAt(t);
                var at = curve.GetLength(new Interval(curve.Domain.T0, t));
                var pull = attractor - closest;
                if (height > 0 && pull.Unitize())
                {
                    pull *= height;
                }
                var width = Math.Abs(coefficient) * pull.Length;
                if (width <= 0)
                {
                    continue;
                }
                for (var i = 0; i < points.Length; i++)
                {
                    var along = Math.Abs(lengths[i] - at);
                    if (curve.IsClosed)
                    {
                        along = Math.Min(along, lengths[lengths.Length - 1] - along);
                    }
                    moved[i] += Kernel(kernelType, along / width) * pull;
                }
            }
            if (curve.IsClosed)
            {
                moved[moved.Length - 1] = moved[0];
            }
            return new PolylineCurve(moved);
        }
    }
}

/*
 * Interpolates one scalar at a point as the 1 / d^power weighted mean of the values at the known
 * points; a point lying on a known point takes that point's own value.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Inverse distance weighting (Shepard): values known at points, interpolated elsewhere with weights 1 / d^power.</summary>
    public static partial class InverseDistanceWeighting
    {
        public static double InverseDistanceWeighting_Weight(List<Point3d> points, List<double> weights, double power, Point3d point)
        {
            double sum = 0, total = 0;
            for (var i = 0; i < points.Count; i++)
            {
                var distance = point.DistanceTo(points[i]);
                if (distance < 1e-12)
                {
                    return weights[i];
                }
                var w = 1.0 / Math.Pow(distance, power);
                sum += w * weights[i];
                total += w;
            }
            // With no known points total stays 0 and the result is 0.
            return total > 0 ? sum / total : 0;
        }
    }
}

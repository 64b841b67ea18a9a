using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Inverse Distance Weighting (Shepard): values known at points, interpolated at other points.</summary>
    public static partial class InverseDistanceWeighting
    {
        // Sum of w_i * value_i over sum of w_i, w_i = 1 / d_i^power; a point on a known point takes its value.
        public static double InverseDistanceWeighting_Weight(List<Point3d> points, List<double> weights, double power, Point3d point)
        {
            double sum = 0;
            double sumWeights = 0;
            for (var i = 0; i < points.Count; i++)
            {
                var distance = points[i].DistanceTo(point);
                if (distance < 1e-12)
                {
                    return weights[i];
                }
                var w = 1 / Math.Pow(distance, power);
                sum += w * weights[i];
                sumWeights += w;
            }
            return sumWeights > 0 ? sum / sumWeights : 0;
        }
    }
}

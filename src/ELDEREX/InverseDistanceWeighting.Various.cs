/*
 * Interpolates values known at points onto query points by inverse distance weighting, for
 * vectors, colours, scalars and a radius-limited pull towards a point cloud. Weights supplies the
 * weights for the vector and colour versions and reports when a query point falls on a known
 * point, so that point's own value is taken. The scalar version delegates each query point to
 * InverseDistanceWeighting_Weight. The cloud version computes its own weights, so it can skip
 * points beyond the radius, and can run its query points in parallel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class InverseDistanceWeighting
    {
        // The weight of each known point seen from a query point (1 / d^power); null when the query point lies on a
        // known point, whose index goes to onPoint.
        private static double[] Weights(List<Point3d> points, double power, Point3d query, out int onPoint)
        {
            onPoint = -1;
            var weights = new double[points.Count];
            for (var i = 0; i < points.Count; i++)
            {
                var distance = points[i].DistanceTo(query);
                // The first known point within 1e-12 of the query wins, and the loop stops there;
                // this also avoids dividing by a zero distance.
                if (distance < 1e-12)
                {
                    onPoint = i;
                    return null;
                }
                // Example with power 2: distances 1 and 2 give weights 1 and 0.25.
                weights[i] = 1 / Math.Pow(distance, power);
            }
            return weights;
        }

        public static List<double> InverseDistanceWeighting_Weights(List<Point3d> points, List<double> weights, double power, List<Point3d> queryPoints)
        {
            // Each query point is answered on its own, in the order of queryPoints.
            return queryPoints.Select(q => InverseDistanceWeighting_Weight(points, weights, power, q)).ToList();
        }

        public static List<Vector3d> InverseDistanceWeighting_Vectors(List<Point3d> points, List<Vector3d> vectors, double power, List<Point3d> queryPoints)
        {
            var result = new List<Vector3d>();
            foreach (var q in queryPoints)
            {
                var w = Weights(points, power, q, out var onPoint);
                if (w == null)
                {
                    result.Add(vectors[onPoint]);
                    continue;
                }
                var sum = Vector3d.Zero;
                for (var i = 0; i < w.Length; i++)
                {
                    sum += w[i] * vectors[i];
                }
                // With weights 1 and 0.25 on vectors (10,0,0) and (20,0,0), the result is (10 + 5)
                // / 1.25 = (12,0,0).
                var total = w.Sum();
                // Total is 0 when there are no known points, and the zero vector is returned
                // instead of dividing by zero.
                result.Add(total > 0 ? sum / total : Vector3d.Zero);
            }
            return result;
        }

        // Each channel (alpha, red, green, blue) is interpolated on its own.
        public static List<Color> InverseDistanceWeighting_Colors(List<Point3d> points, List<Color> colors, double power, List<Point3d> queryPoints)
        {
            var result = new List<Color>();
            foreach (var q in queryPoints)
            {
                var w = Weights(points, power, q, out var onPoint);
                if (w == null)
                {
                    result.Add(colors[onPoint]);
                    continue;
                }
                var total = w.Sum();
                // Each channel mean is clamped to 0..255 and then rounded; for example, weights 1
                // and 0.25 on red 200 and 100 give (200 + 25) / 1.25 = 180.
                int Channel(Func<Color, int> channel) => total > 0 ? (int)Math.Round(Math.Min(255, Math.Max(0, w.Select((wi, i) => wi * channel(colors[i])).Sum() / total))) : 0;
                result.Add(Color.FromArgb(Channel(c => c.A), Channel(c => c.R), Channel(c => c.G), Channel(c => c.B)));
            }
            return result;
        }

        // The points of the cloud all carry the weight 1: each query point gets the inverse distance weighted mean of
        // the vectors going to the cloud points closer than the radius (zero when none is, or when it is on one).
        public static List<Vector3d> InverseDistanceWeighting_Cloud(List<Point3d> points, double power, double radius, List<Point3d> queryPoints, bool parallel)
        {
            // Results go into an array slot by query index, so parallel iterations each write only
            // their own slot and the output order follows queryPoints.
            var result = new Vector3d[queryPoints.Count];
            void Solve(int j)
            {
                var q = queryPoints[j];
                var sum = Vector3d.Zero;
                double total = 0;
                foreach (var p in points)
                {
                    var distance = p.DistanceTo(q);
                    // This check comes before the radius test, so a cloud point lying on the query
                    // point zeroes the result whatever the other points are.
                    if (distance < 1e-12)
                    {
                        result[j] = Vector3d.Zero;
                        return;
                    }
                    if (distance > radius)
                    {
                        continue;
                    }
                    var w = 1 / Math.Pow(distance, power);
                    // p - q runs from the query point to the cloud point, so the mean points
                    // towards the nearby, closer-weighted points.
                    sum += w * (p - q);
                    total += w;
                }
                result[j] = total > 0 ? sum / total : Vector3d.Zero;
            }
            if (parallel)
            {
                Parallel.For(0, queryPoints.Count, Solve);
            }
            else
            {
                for (var j = 0; j < queryPoints.Count; j++)
                {
                    Solve(j);
                }
            }
            return result.ToList();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class CurveTools
    {
        // Minimum-area ellipse around points of a plane (the best-fit plane if they are not coplanar), by
        // Khachiyan's algorithm: weights on the points move towards the point farthest outside until the centre
        // moves less than tolerance. The result encloses the points up to that precision. Radius1 is the larger.
        public static Ellipse MinimumEllipseFromPoints(List<Point3d> points, double tolerance)
        {
            if (Plane.FitPlaneToPoints(points, out var plane) != PlaneFitResult.Success)
            {
                return new Ellipse();
            }
            var pts = points.Select(p =>
            {
                plane.ClosestParameter(p, out var s, out var t);
                return (X: s, Y: t);
            }).ToList();
            var n = pts.Count;
            var u = Enumerable.Repeat(1.0 / n, n).ToArray();
            double cx = 0, cy = 0;
            for (var iteration = 0; iteration < 100000; iteration++)
            {
                // X = sum u q q^T with q = (x, y, 1); M_i = q_i^T X^-1 q_i.
                var x = new double[3, 3];
                for (var i = 0; i < n; i++)
                {
                    var q = new[] { pts[i].X, pts[i].Y, 1 };
                    for (var r = 0; r < 3; r++)
                        for (var c = 0; c < 3; c++)
                            x[r, c] += u[i] * q[r] * q[c];
                }
                var inv = Inverse3(x);
                int j = 0;
                var mj = double.MinValue;
                for (var i = 0; i < n; i++)
                {
                    var q = new[] { pts[i].X, pts[i].Y, 1 };
                    double m = 0;
                    for (var r = 0; r < 3; r++)
                        for (var c = 0; c < 3; c++)
                            m += q[r] * inv[r, c] * q[c];
                    if (m > mj)
                    {
                        mj = m;
                        j = i;
                    }
                }
                var step = (mj - 3) / (3 * (mj - 1));
                for (var i = 0; i < n; i++) u[i] *= 1 - step;
                u[j] += step;
                double nx = 0, ny = 0;
                for (var i = 0; i < n; i++)
                {
                    nx += u[i] * pts[i].X;
                    ny += u[i] * pts[i].Y;
                }
                var moved = Math.Sqrt((nx - cx) * (nx - cx) + (ny - cy) * (ny - cy));
                cx = nx;
                cy = ny;
                if (iteration > 0 && moved < tolerance) break;
            }
            // Ellipse (p - c)^T A (p - c) = 1 with A = inverse(sum u p p^T - c c^T) / 2.
            double sxx = -cx * cx, sxy = -cx * cy, syy = -cy * cy;
            for (var i = 0; i < n; i++)
            {
                sxx += u[i] * pts[i].X * pts[i].X;
                sxy += u[i] * pts[i].X * pts[i].Y;
                syy += u[i] * pts[i].Y * pts[i].Y;
            }
            // Eigen directions of the covariance S: radii are sqrt(2 * eigenvalue).
            var angle = 0.5 * Math.Atan2(2 * sxy, sxx - syy);
            double cs = Math.Cos(angle), sn = Math.Sin(angle);
            var l1 = cs * cs * sxx + 2 * cs * sn * sxy + sn * sn * syy;
            var l2 = sn * sn * sxx - 2 * cs * sn * sxy + cs * cs * syy;
            var xAxis = plane.XAxis * cs + plane.YAxis * sn;
            var yAxis = Vector3d.CrossProduct(plane.ZAxis, xAxis);
            var ellipsePlane = new Plane(plane.PointAt(cx, cy), xAxis, yAxis);
            return new Ellipse(ellipsePlane, Math.Sqrt(2 * Math.Max(l1, 0)), Math.Sqrt(2 * Math.Max(l2, 0)));
        }

        private static double[,] Inverse3(double[,] m)
        {
            var r = new double[3, 3];
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    int i1 = (j + 1) % 3, i2 = (j + 2) % 3, j1 = (i + 1) % 3, j2 = (i + 2) % 3;
                    r[i, j] = m[i1, j1] * m[i2, j2] - m[i1, j2] * m[i2, j1];
                }
            }
            var det = m[0, 0] * r[0, 0] + m[0, 1] * r[1, 0] + m[0, 2] * r[2, 0];
            for (var i = 0; i < 3; i++)
                for (var j = 0; j < 3; j++)
                    r[i, j] /= det;
            return r;
        }
    }
}

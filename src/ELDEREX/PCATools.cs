/*
 * Fits an oriented box by principal component analysis. ComputeOBBFromPoints builds the covariance
 * matrix of the points, and Eigen diagonalises it with Jacobi rotations. The eigenvectors, sorted
 * by eigenvalue, give the plane in which the box is fitted to the points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Principal Component Analysis of points.</summary>
    public static class PCATools
    {
        // Oriented bounding box whose axes are the principal directions of the points (X the direction of
        // largest spread, Z the smallest), centred on their centroid before being fitted to their extent.
        public static Box ComputeOBBFromPoints(List<Point3d> points)
        {
            if (points.Count == 0)
            {
                return Box.Unset;
            }
            var c = new Point3d();
            foreach (var p in points) c += p;
            c /= points.Count;
            // Dividing by the count scales every eigenvalue equally, so the eigenvectors and their
            // order are the same as without the division.
            var m = new double[3, 3];
            foreach (var p in points)
            {
                var d = p - c;
                for (var i = 0; i < 3; i++)
                    for (var j = 0; j < 3; j++)
                        m[i, j] += d[i] * d[j] / points.Count;
            }
            var (values, vectors) = Eigen(m);
            // Indices are sorted by eigenvalue, largest first; for example, values (1, 5, 3) give
            // the order (1, 2, 0).
            var order = Enumerable.Range(0, 3).OrderByDescending(i => values[i]).ToArray();
            Vector3d Axis(int k) => new Vector3d(vectors[0, order[k]], vectors[1, order[k]], vectors[2, order[k]]);
            // The plane takes X and Y from the two largest eigenvalues; its Z is their cross
            // product.
            var plane = new Plane(c, Axis(0), Axis(1));
            return new Box(plane, points);
        }

        // Jacobi rotations on a symmetric 3x3 matrix: eigenvalues and eigenvectors (columns).
        private static (double[], double[,]) Eigen(double[,] input)
        {
            var a = (double[,])input.Clone();
            var v = new double[3, 3] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            // The loop always runs a fixed 50 sweeps with no convergence test; each sweep rotates
            // the pairs (0,1), (0,2) and (1,2).
            for (var sweep = 0; sweep < 50; sweep++)
            {
                for (var p = 0; p < 2; p++)
                {
                    for (var q = p + 1; q < 3; q++)
                    {
                        // An entry that is already near zero needs no rotation.
                        if (Math.Abs(a[p, q]) < 1e-30) continue;
                        // θ satisfies tan 2θ = 2a[p,q] / (a[q,q] - a[p,p]), which makes the
                        // rotated a[p,q] zero.
                        var theta = 0.5 * Math.Atan2(2 * a[p, q], a[q, q] - a[p, p]);
                        double cs = Math.Cos(theta), sn = Math.Sin(theta);
                        // Rotating the columns and then the rows forms Jᵀ A J, which stays
                        // symmetric and keeps the eigenvalues.
                        for (var k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = cs * akp - sn * akq;
                            a[k, q] = sn * akp + cs * akq;
                        }
                        for (var k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = cs * apk - sn * aqk;
                            a[q, k] = sn * apk + cs * aqk;
                        }
                        // Accumulating every rotation in v turns its columns into the
                        // eigenvectors.
                        for (var k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = cs * vkp - sn * vkq;
                            v[k, q] = sn * vkp + cs * vkq;
                        }
                    }
                }
            }
            // The diagonal holds the eigenvalues, each in the same position as its column in v.
            return (new[] { a[0, 0], a[1, 1], a[2, 2] }, v);
        }
    }
}

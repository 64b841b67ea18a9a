using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Curvature at each vertex of a mesh from the vertices around it (within radius, or the nPoints nearest; never fewer
    /// than max(nPoints, 6)): a quadric z = ax² + bxy + cy² + dx + ey fitted by least squares in the frame of the
    /// vertex normal gives the two fundamental forms, so the principal curvatures (k1 >= k2), their directions, the mean
    /// and the Gaussian curvature. Curvatures are positive where the surface bends away from its normal (a sphere with
    /// outward normals has 1/R).
    /// </summary>
    public class MeshCurvatureRadius
    {
        private readonly List<int> neighborCount = new List<int>();
        private readonly List<double> mean = new List<double>();
        private readonly List<double> gaussian = new List<double>();
        private readonly List<double> kappa1 = new List<double>();
        private readonly List<double> kappa2 = new List<double>();
        private readonly List<Vector3d> dir1 = new List<Vector3d>();
        private readonly List<Vector3d> dir2 = new List<Vector3d>();

        public MeshCurvatureRadius(Mesh mesh, double radius, int nPoints, bool useRadius)
        {
            var minimum = Math.Max(6, nPoints);
            if (mesh.Normals.Count != mesh.Vertices.Count)
            {
                mesh.Normals.ComputeNormals();
            }
            var vertices = mesh.Vertices.ToPoint3dArray();
            for (var i = 0; i < vertices.Length; i++)
            {
                var p = vertices[i];
                var byDistance = Enumerable.Range(0, vertices.Length).Where(k => k != i).OrderBy(k => vertices[k].DistanceTo(p)).ToList();
                var count = useRadius ? Math.Max(minimum, byDistance.TakeWhile(k => vertices[k].DistanceTo(p) <= radius).Count()) : minimum;
                var near = byDistance.Take(count).Select(k => vertices[k]).ToList();
                neighborCount.Add(near.Count);
                Vector3d normal = mesh.Normals[i];
                var frame = new Plane(p, normal);
                var (k1, k2, d1, d2) = Fit(frame, near);
                kappa1.Add(k1);
                kappa2.Add(k2);
                mean.Add((k1 + k2) / 2);
                gaussian.Add(k1 * k2);
                dir1.Add(d1);
                dir2.Add(d2);
            }
        }

        public List<int> GetNeighborCount() => neighborCount;

        public List<double> GetMeanCurvature() => mean;

        public List<double> GetGaussianCurvature() => gaussian;

        public List<double> GetKappa1Curvature() => kappa1;

        public List<double> GetKappa2Curvature() => kappa2;

        public List<Vector3d> GetDir1() => dir1;

        public List<Vector3d> GetDir2() => dir2;

        private static (double K1, double K2, Vector3d Dir1, Vector3d Dir2) Fit(Plane frame, List<Point3d> points)
        {
            // Normal equations of the least squares fit of z over (x², xy, y², x, y).
            var ata = new double[5, 6];
            foreach (var q in points)
            {
                frame.RemapToPlaneSpace(q, out var l);
                var row = new[] { l.X * l.X, l.X * l.Y, l.Y * l.Y, l.X, l.Y };
                for (var r = 0; r < 5; r++)
                {
                    for (var c = 0; c < 5; c++)
                    {
                        ata[r, c] += row[r] * row[c];
                    }
                    ata[r, 5] += row[r] * l.Z;
                }
            }
            var s = Solve(ata);
            if (s == null)
            {
                return (0, 0, frame.XAxis, frame.YAxis);
            }
            double a = s[0], b = s[1], c2 = s[2], d = s[3], e = s[4];
            var w = Math.Sqrt(1 + d * d + e * e);
            double E = 1 + d * d, F = d * e, G = 1 + e * e;
            // Second form with the normal flipped, so that bending away from the normal counts positive.
            double L = -2 * a / w, M = -b / w, N = -2 * c2 / w;
            var det = E * G - F * F;
            // Shape operator S = I^-1 II in the (x, y) basis.
            double s00 = (G * L - F * M) / det, s01 = (G * M - F * N) / det, s10 = (E * M - F * L) / det, s11 = (E * N - F * M) / det;
            var h = (s00 + s11) / 2;
            var root = Math.Sqrt(Math.Max(0, h * h - (s00 * s11 - s01 * s10)));
            var (k1, k2) = (h + root, h - root);
            Vector3d Direction(double k, Vector3d other)
            {
                var (u, v) = Math.Abs(s01) + Math.Abs(k - s00) > Math.Abs(k - s11) + Math.Abs(s10) ? (s01, k - s00) : (k - s11, s10);
                if (Math.Abs(u) + Math.Abs(v) < 1e-12)
                {
                    return other;
                }
                var t = frame.XAxis * u + frame.YAxis * v + frame.ZAxis * (d * u + e * v);
                t.Unitize();
                return t;
            }
            var dir1 = Direction(k1, frame.XAxis);
            var dir2 = Vector3d.CrossProduct(frame.ZAxis, dir1);
            dir2.Unitize();
            return (k1, k2, dir1, root < 1e-12 ? frame.YAxis : dir2);
        }

        // Gauss-Jordan on an augmented n x (n+1) matrix; null when singular.
        private static double[] Solve(double[,] m)
        {
            var n = m.GetLength(0);
            for (var col = 0; col < n; col++)
            {
                var pivot = Enumerable.Range(col, n - col).OrderByDescending(r => Math.Abs(m[r, col])).First();
                if (Math.Abs(m[pivot, col]) < 1e-14)
                {
                    return null;
                }
                for (var c = 0; c <= n; c++)
                {
                    (m[col, c], m[pivot, c]) = (m[pivot, c], m[col, c]);
                }
                for (var r = 0; r < n; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    var f = m[r, col] / m[col, col];
                    for (var c = col; c <= n; c++)
                    {
                        m[r, c] -= f * m[col, c];
                    }
                }
            }
            return Enumerable.Range(0, n).Select(r => m[r, n] / m[r, r]).ToArray();
        }
    }
}

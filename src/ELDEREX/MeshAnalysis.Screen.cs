using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshAnalysis
    {
        // Two plane meshes of width x height vertices (one a pixel, rows from the bottom, left to right as the viewer sees
        // them), square to the direction and facing the viewer, framing the mesh as seen along it: the front one at the mesh's nearest extent, the back one at its farthest. Square pixels;
        // with all the frame holds the whole mesh, else it is filled by the mesh (which may be cut off).
        public static void MakeScreenAround(Mesh mesh, Vector3d direction, int width, int height, bool all, out Mesh backScreen, out Mesh frontScreen)
        {
            width = Math.Max(2, Math.Min(10000, width));
            height = Math.Max(2, Math.Min(10000, height));
            var d = direction;
            d.Unitize();
            var x = Vector3d.CrossProduct(d, Vector3d.ZAxis);
            if (!x.Unitize()) x = Vector3d.XAxis;
            var y = Vector3d.CrossProduct(x, d);
            var points = mesh.Vertices.Select(v => (Vector3d)(Point3d)v).ToList();
            if (points.Count == 0) points.Add(Vector3d.Zero);
            double u0 = points.Min(p => p * x), u1 = points.Max(p => p * x);
            double v0 = points.Min(p => p * y), v1 = points.Max(p => p * y);
            double t0 = points.Min(p => p * d), t1 = points.Max(p => p * d);
            double su = (u1 - u0) / (width - 1), sv = (v1 - v0) / (height - 1);
            var step = all ? Math.Max(su, sv) : Math.Min(su, sv);
            if (step <= 0) step = Math.Max(Math.Max(su, sv), 1e-9);
            var corner = x * ((u0 + u1 - step * (width - 1)) / 2) + y * ((v0 + v1 - step * (height - 1)) / 2);
            Mesh Screen(double t)
            {
                var screen = new Mesh();
                var origin = (Point3d)(corner + d * t);
                for (var j = 0; j < height; j++)
                {
                    for (var i = 0; i < width; i++)
                    {
                        screen.Vertices.Add(origin + x * (i * step) + y * (j * step));
                    }
                }
                for (var j = 0; j < height - 1; j++)
                {
                    for (var i = 0; i < width - 1; i++)
                    {
                        var a = j * width + i;
                        screen.Faces.AddFace(a, a + 1, a + 1 + width, a + width);
                    }
                }
                screen.Normals.ComputeNormals();
                screen.FaceNormals.ComputeFaceNormals();
                return screen;
            }
            frontScreen = Screen(t0);
            backScreen = Screen(t1);
        }

        // Length inside the closed mesh along the sorted intersections: each stretch between two of them whose middle is
        // inside counts (points nearer than the tolerance are one); not closed, as a solid with pairs of points.
        public static double DistanceBetweenPointsTrueSolid(Mesh mesh, Point3d[] points, double thickness, double tolerance, bool isClosed)
        {
            if (!isClosed) return DistanceBetweenPointsFalseSolid(points, thickness, tolerance);
            var kept = Distinct(points, tolerance);
            var sum = 0.0;
            for (var k = 1; k < kept.Count; k++)
            {
                if (mesh.IsPointInside(kept[k - 1] + (kept[k] - kept[k - 1]) / 2, tolerance, false)) sum += kept[k].DistanceTo(kept[k - 1]);
            }
            return sum;
        }

        // The sorted intersections (nearer than the tolerance are one) taken by pairs, in and out; a last one alone counts
        // the default thickness.
        public static double DistanceBetweenPointsFalseSolid(Point3d[] points, double thickness, double tolerance)
        {
            var kept = Distinct(points, tolerance);
            var sum = 0.0;
            for (var k = 1; k < kept.Count; k += 2)
            {
                sum += kept[k].DistanceTo(kept[k - 1]);
            }
            return kept.Count % 2 == 1 ? sum + thickness : sum;
        }

        // From the first intersection to the last; the default thickness for a single one.
        public static double DistanceBetweenPointsFirstLast(Point3d[] points, double thickness)
        {
            if (points.Length == 0) return 0;
            return points.Length == 1 ? thickness : points[0].DistanceTo(points[points.Length - 1]);
        }

        public static double CountIntersections(Point3d[] points, double thickness) => points.Length * thickness;

        // Each intersection crosses a sheet of the default thickness slantwise: thickness / |cos| of the angle between the
        // face normal and the view, at most 4 times the thickness.
        public static double ConsiderMeshAsSurfacic(Point3d[] points, Vector3d[] normals, Vector3d view, double thickness)
        {
            var v = view;
            v.Unitize();
            return normals.Take(points.Length).Sum(n =>
            {
                var unit = n;
                var cos = unit.Unitize() ? Math.Abs(unit * v) : 0;
                return cos * 4 > 1 ? thickness / cos : 4 * thickness;
            });
        }

        private static List<Point3d> Distinct(Point3d[] points, double tolerance)
        {
            var kept = new List<Point3d>();
            foreach (var p in points)
            {
                if (kept.Count == 0 || kept[kept.Count - 1].DistanceTo(p) > tolerance) kept.Add(p);
            }
            return kept;
        }
    }
}

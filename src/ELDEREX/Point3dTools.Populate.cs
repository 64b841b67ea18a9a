using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Point3dTools
    {
        // n points drawn uniformly in the box (in its own plane) with the .NET Random.
        public static Point3d[] FastPopulateBox(Box box, int n)
        {
            var random = new Random();
            // A negative n gives an empty array.
            var points = new Point3d[Math.Max(0, n)];
            for (var i = 0; i < points.Length; i++)
            {
                // Box.PointAt takes parameters from 0 to 1 along each side.
                points[i] = box.PointAt(random.NextDouble(), random.NextDouble(), random.NextDouble());
            }
            return points;
        }

        // Cubic grid of side step from the box's lower corner.
        public static List<Point3d> PopulateBoxWithCubicGrid(Box box, double step, double max)
        {
            return PopulateBoxWithLayers(box, step, max, s => (s, s, s, 0, s / 2, s / 2, false));
        }

        // Cubic grid plus a point in the middle of each cube (body centred): layers s/2 apart, every other one shifted.
        public static List<Point3d> PopulateBoxWithCubicGridAndPointOnMiddle(Box box, double step, double max)
        {
            // Odd layers shift by half a step in X and Y, which puts their points at the cube
            // centres.
            return PopulateBoxWithLayers(box, step, max, s => (s, s, s / 2, 0, s / 2, s / 2, true));
        }

        // Orange pile: square layers of spheres of diameter step, each layer in the hollows of the one below.
        public static List<Point3d> PopulateBoxWithSphereSquarePacking(Box box, double step, double max)
        {
            // Example: step 1 gives layers about 0.707 apart.
            return PopulateBoxWithLayers(box, step, max, s => (s, s, s / Math.Sqrt(2), 0, s / 2, s / 2, true));
        }

        // Hexagonal close packing: triangular layers (every other row shifted by half a step), layers in the hollows.
        public static List<Point3d> PopulateBoxHexagon(Box box, double step, double max)
        {
            // Example: step 1 gives rows 0.866 apart and layers 0.816 apart. The layer shift (0.5,
            // 0.289) puts points over the triangle centres.
            return PopulateBoxWithLayers(box, step, max, s => (s, s * Math.Sqrt(3) / 2, s * Math.Sqrt(2.0 / 3.0), s / 2, s / 2, s * Math.Sqrt(3) / 6, true));
        }

        // Layers dz apart of rows dy apart of points dx apart; odd rows shift by rowShift along X, odd layers by
        // (layerShiftX, layerShiftY) when shifted. The step grows until there are at most max points.
        private static List<Point3d> PopulateBoxWithLayers(Box box, double step, double max,
            Func<double, (double dx, double dy, double dz, double rowShift, double layerShiftX, double layerShiftY, bool shifted)> lattice)
        {
            var points = new List<Point3d>();
            if (step <= 0 || max < 1 || !box.IsValid)
            {
                return points;
            }
            while (true)
            {
                var (dx, dy, dz, rowShift, layerShiftX, layerShiftY, shifted) = lattice(step);
                // The point count is estimated before building. If it is over twice max, the step
                // grows by the cube root of the ratio: 8000 points estimated for max 1000 doubles
                // the step.
                var count = (Math.Floor(box.X.Length / dx) + 1) * (Math.Floor(box.Y.Length / dy) + 1) * (Math.Floor(box.Z.Length / dz) + 1);
                if (count > 2 * max)
                {
                    step *= Math.Pow(count / Math.Max(1, max), 1.0 / 3.0);
                    continue;
                }
                // Lets points that fall on the far faces survive rounding.
                var tolerance = step * 1e-9;
                for (var k = 0; k * dz <= box.Z.Length + tolerance; k++)
                {
                    var odd = shifted && k % 2 == 1;
                    for (var j = 0; (odd ? layerShiftY : 0) + j * dy <= box.Y.Length + tolerance; j++)
                    {
                        // Wrapping the shift into [0, dx) keeps the first point of a row from
                        // starting past a whole step.
                        var x0 = ((odd ? layerShiftX : 0) + (j % 2 == 1 ? rowShift : 0)) % dx;
                        for (var i = 0; x0 + i * dx <= box.X.Length + tolerance; i++)
                        {
                            points.Add(box.Plane.PointAt(box.X.Min + x0 + i * dx, box.Y.Min + (odd ? layerShiftY : 0) + j * dy, box.Z.Min + k * dz));
                        }
                    }
                }
                if (points.Count <= max)
                {
                    return points;
                }
                // The step grows by at least 1% each round so the loop ends.
                step *= Math.Max(1.01, Math.Pow(points.Count / Math.Max(1, max), 1.0 / 3.0));
                points.Clear();
            }
        }

        // Keeps the points in order, dropping each one closer than radius to a point already kept (looked up in a grid
        // of cells of side radius, standing for an RTree).
        public static List<Point3d> ThinPoissonPointsWithRTree(Point3d[] points, double radius)
        {
            if (radius <= 0)
            {
                return points.ToList();
            }
            var kept = new List<Point3d>();
            var cells = new Dictionary<(long, long, long), List<Point3d>>();
            (long, long, long) Cell(Point3d p) => ((long)Math.Floor(p.X / radius), (long)Math.Floor(p.Y / radius), (long)Math.Floor(p.Z / radius));
            foreach (var p in points)
            {
                var (cx, cy, cz) = Cell(p);
                var near = false;
                for (var i = -1; i <= 1 && !near; i++)
                {
                    for (var j = -1; j <= 1 && !near; j++)
                    {
                        for (var k = -1; k <= 1 && !near; k++)
                        {
                            near = cells.TryGetValue((cx + i, cy + j, cz + k), out var list) && list.Any(q => q.DistanceTo(p) < radius);
                        }
                    }
                }
                if (near)
                {
                    continue;
                }
                kept.Add(p);
                if (!cells.TryGetValue((cx, cy, cz), out var cell))
                {
                    cells[(cx, cy, cz)] = cell = new List<Point3d>();
                }
                cell.Add(p);
            }
            return kept;
        }
    }
}

/*
 * Turns vectors given at scattered points into a field sampled on a grid. The constructor fits
 * nodes over the scaled box, widening the step until the node count fits MaximumNodes, then fills
 * every node in parallel with the inverse-distance-weighted vector. Force only reads the grid,
 * blending the eight nodes around the location, so its cost does not depend on how many points
 * were given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Inverse distance weighting of vectors given at points, computed once on a grid of about the given step over the
    /// points' bounding box scaled by the factor about its centre, then interpolated trilinearly (points outside the
    /// box take the value at the nearest point of the box).
    /// </summary>
    public class FieldFromVectorsInBox : IGH_FieldElement
    {
        private const int MaximumNodes = 2000000;
        private readonly Point3d min;
        private readonly int[] counts = new int[3];
        private readonly double[] spacings = new double[3];
        private readonly Vector3d[] grid;

        public FieldFromVectorsInBox(List<Point3d> points, List<Vector3d> vectors, double power, double step, double factor)
        {
            var box = new BoundingBox(points);
            var half = box.Diagonal * (0.5 * factor);
            min = box.Center - half;
            var size = half * 2;
            if (step <= 1e-12)
            {
                step = Math.Max(size.MaximumCoordinate / 10, 1e-6);
            }
            while (true)
            {
                for (var k = 0; k < 3; k++)
                {
                    // Nodes span each side including both ends: a side of 10 with step 3 gives
                    // ceil(3.33) + 1 = 5 nodes spaced 2.5 apart, and a flat side gets one node and
                    // spacing 0.
                    counts[k] = Math.Max(1, (int)Math.Ceiling(size[k] / step) + 1);
                    spacings[k] = counts[k] > 1 ? size[k] / (counts[k] - 1) : 0;
                }
                // The product is taken in long so it cannot overflow int; each failed pass widens
                // the step by a quarter.
                if ((long)counts[0] * counts[1] * counts[2] <= MaximumNodes)
                {
                    break;
                }
                step *= 1.25;
            }
            grid = new Vector3d[counts[0] * counts[1] * counts[2]];
            Parallel.For(0, grid.Length, index =>
            {
                // The flat index runs X fastest, then Y, then Z, the same stride order Force uses
                // to rebuild it.
                var i = index % counts[0];
                var j = index / counts[0] % counts[1];
                var k = index / (counts[0] * counts[1]);
                var node = new Point3d(min.X + i * spacings[0], min.Y + j * spacings[1], min.Z + k * spacings[2]);
                grid[index] = InverseDistanceWeightingField.Interpolate(points, vectors, power, node, double.MaxValue);
            });
        }

        public Vector3d Force(Point3d location)
        {
            var cell = new int[3];
            var t = new double[3];
            var coordinates = new[] { location.X - min.X, location.Y - min.Y, location.Z - min.Z };
            for (var k = 0; k < 3; k++)
            {
                if (counts[k] == 1)
                {
                    continue;
                }
                // u is the position in node units clamped to the grid, so outside points take the
                // boundary value; the cell is capped at counts - 2 so its upper node exists, and u
                // at the far end gives t = 1.
                var u = Math.Max(0, Math.Min(counts[k] - 1, coordinates[k] / spacings[k]));
                cell[k] = Math.Min(counts[k] - 2, (int)Math.Floor(u));
                t[k] = u - cell[k];
            }
            var sum = Vector3d.Zero;
            for (var corner = 0; corner < 8; corner++)
            {
                var weight = 1.0;
                var index = 0;
                var stride = 1;
                for (var k = 0; k < 3; k++)
                {
                    var up = (corner >> k & 1) == 1;
                    // On a one-node axis only the lower corner counts, with factor 1 since t stays
                    // 0 there.
                    if (up && counts[k] == 1)
                    {
                        weight = 0;
                        break;
                    }
                    weight *= up ? t[k] : 1 - t[k];
                    index += (cell[k] + (up ? 1 : 0)) * stride;
                    stride *= counts[k];
                }
                if (weight > 0)
                {
                    sum += grid[index] * weight;
                }
            }
            return sum;
        }
    }
}

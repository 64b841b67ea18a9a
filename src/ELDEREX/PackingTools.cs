using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Packs the branches of a tree (each branch moves as one object) on a 2D grid in the XY plane, from the origin,
    /// row after row upwards; the numbers of columns and rows give the grid about the asked width/height ratio.
    /// </summary>
    public static class PackingTools
    {
        // Cells as large as the largest branch's bounding box plus offset on each side.
        public static void PackOnGridIGH_GeometricGoo(DataTree<IGH_GeometricGoo> geometries, double offset, double ratio, bool centered,
            out DataTree<IGH_GeometricGoo> packed, out DataTree<IGH_GeometricGoo> rectangles, out DataTree<Transform> transforms, out int nX, out int nY)
        {
            var boxes = BranchBoxes(geometries);
            var width = boxes.Select(b => b.Max.X - b.Min.X).DefaultIfEmpty(0).Max() + 2 * offset;
            var height = boxes.Select(b => b.Max.Y - b.Min.Y).DefaultIfEmpty(0).Max() + 2 * offset;
            width = width > 0 ? width : height > 0 ? height : 1;
            height = height > 0 ? height : width;
            Pack(geometries, boxes, boxes.Select(b => 1.0).ToList(), Enumerable.Range(0, boxes.Count).ToList(), width, height, offset, ratio, centered,
                out packed, out rectangles, out transforms, out nX, out nY);
        }

        // Square cells of side gridSize; each branch scaled to fit its cell inside the offset. Sorted: the highest first.
        public static void PackOnUnitGridIGH_GeometricGoo(double gridSize, DataTree<IGH_GeometricGoo> geometries, double offset, double ratio, bool centered, bool sort,
            out DataTree<IGH_GeometricGoo> packed, out DataTree<IGH_GeometricGoo> rectangles, out DataTree<Transform> transforms, out int nX, out int nY)
        {
            var boxes = BranchBoxes(geometries);
            var scales = boxes.Select(b => Math.Max(b.Max.X - b.Min.X, b.Max.Y - b.Min.Y)).Select(size => size > 0 ? Math.Max(0, gridSize - 2 * offset) / size : 1).ToList();
            var order = Enumerable.Range(0, boxes.Count).ToList();
            if (sort)
            {
                order = order.OrderByDescending(i => boxes[i].Max.Y - boxes[i].Min.Y).ToList();
            }
            Pack(geometries, boxes, scales, order, gridSize, gridSize, offset, ratio, centered, out packed, out rectangles, out transforms, out nX, out nY);
        }

        private static List<BoundingBox> BranchBoxes(DataTree<IGH_GeometricGoo> geometries)
        {
            return geometries.Branches.Select(branch =>
            {
                var box = BoundingBox.Empty;
                foreach (var goo in branch.Where(g => g != null))
                {
                    box.Union(goo.Boundingbox);
                }
                return box;
            }).ToList();
        }

        // The k-th branch of order goes to cell k (column k % nX, row k / nX), scaled about its box, then its box centre
        // on the cell centre (centered) or its box corner on the cell corner inside the offset.
        private static void Pack(DataTree<IGH_GeometricGoo> geometries, List<BoundingBox> boxes, List<double> scales, List<int> order,
            double width, double height, double offset, double ratio, bool centered,
            out DataTree<IGH_GeometricGoo> packed, out DataTree<IGH_GeometricGoo> rectangles, out DataTree<Transform> transforms, out int nX, out int nY)
        {
            packed = new DataTree<IGH_GeometricGoo>();
            rectangles = new DataTree<IGH_GeometricGoo>();
            transforms = new DataTree<Transform>();
            var n = boxes.Count;
            nX = n == 0 ? 0 : Math.Max(1, Math.Min(n, (int)Math.Round(Math.Sqrt(n * ratio * height / width))));
            nY = n == 0 ? 0 : (n + nX - 1) / nX;
            for (var k = 0; k < n; k++)
            {
                var i = order[k];
                var path = geometries.Path(i);
                var cell = new Rectangle3d(Plane.WorldXY, new Interval(k % nX * width, (k % nX + 1) * width), new Interval(k / nX * height, (k / nX + 1) * height));
                var box = boxes[i];
                var xform = Transform.Identity;
                if (box.IsValid)
                {
                    var anchor = centered ? box.Center : box.Min;
                    var target = centered ? cell.Center : cell.Corner(0) + new Vector3d(offset, offset, 0);
                    xform = Transform.Translation(target.X - anchor.X, target.Y - anchor.Y, 0) * Transform.Scale(anchor, scales[i]);
                }
                packed.AddRange(geometries.Branch(i).Select(g => g?.DuplicateGeometry().Transform(xform)), path);
                rectangles.Add(new GH_Rectangle(cell), path);
                transforms.Add(xform, path);
            }
        }
    }
}

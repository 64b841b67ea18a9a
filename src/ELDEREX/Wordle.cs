using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Wordle nesting on pixels: the sheet and the objects are projected on XY and drawn on one grid of square pixels
    /// anchored at the origin, nDiv pixels along the longer side of the sheet. Objects (their pixels taken generously:
    /// every pixel a face covers the centre of, or an edge or a vertex goes through) are moved by whole pixels, never
    /// rotated, onto free pixels of the sheet: each try takes a pixel of the sheet (at random, or the next one row after
    /// row from the bottom left) and puts there the first pixel of the current object; when all its pixels are free
    /// inside the sheet the object is placed and the next object is chosen (at random, or the next in the list, objects
    /// repeating). A tree of objects holds one object a branch in several versions (e.g. rotated, the first for X then
    /// turning anticlockwise); the version used at a place is given by a field or a height map there.
    /// </summary>
    public static class Wordle
    {
        // Item1 the moves of the placed objects (as points), Item2 their index in the list, Item3 the centres of the
        // pixels they take.
        public static Tuple<List<Point3d>, List<int>, List<Point3d>> WordleNesting(List<Mesh> objects, Mesh sheet, int trys, bool rndPlace, bool rndObj, int seed = 1, int nDiv = 800)
        {
            var r = Nest(objects.Select(m => new List<Mesh> { m }).ToList(), sheet, (place, count) => 0, trys, rndPlace, rndObj, seed, nDiv);
            return Tuple.Create(r.Moves, r.Objects, r.Pixels);
        }

        // The version of an object is the one whose angle (i of n versions at i 2 pi / n from X) is nearest the
        // direction of the field at the place. Item1 moves, Item2 branch of the object, Item3 version in the branch,
        // Item4 centres of the pixels taken, Item5 the try at which each object was placed.
        public static Tuple<List<Point3d>, List<int>, List<int>, List<Point3d>, List<int>> WordleNesting(DataTree<Mesh> objects, Mesh sheet, GH_Field field, int trys, bool RndPlace = true, bool RndObj = true, int seed = 1, int nDiv = 800)
        {
            var r = Nest(Branches(objects), sheet, (place, count) =>
            {
                var v = field.TensorAt(place);
                if (v.IsZero)
                {
                    return 0;
                }
                var angle = Math.Atan2(v.Y, v.X);
                angle = angle < 0 ? angle + 2 * Math.PI : angle;
                return (int)Math.Round(angle / (2 * Math.PI / count)) % count;
            }, trys, RndPlace, RndObj, seed, nDiv);
            return Tuple.Create(r.Moves, r.Objects, r.Versions, r.Pixels, r.Tries);
        }

        // The version of an object comes from the highest positive height of the height map over the place (0 where
        // it has none), remapped from the domain to the versions of the branch (the first at the start of the domain,
        // the last at its end, clamped).
        public static Tuple<List<Point3d>, List<int>, List<int>, List<Point3d>> WordleNestingHeightMap(DataTree<Mesh> objects, Mesh sheet, Mesh heightMap, Interval domain, int trys, bool rndPlace, bool rndObj, int seed = 1, int nDiv = 800)
        {
            var heights = new Dictionary<(int, int), double>();
            var size = PixelSize(sheet, nDiv);
            if (size > 0)
            {
                Rasterize(heightMap, size, false, (i, j, z) => heights[(i, j)] = Math.Max(z, heights.TryGetValue((i, j), out var h) ? h : 0));
            }
            var r = Nest(Branches(objects), sheet, (place, count) =>
            {
                var key = ((int)Math.Floor(place.X / size), (int)Math.Floor(place.Y / size));
                var h = heights.TryGetValue(key, out var z) ? Math.Max(0, z) : 0;
                var t = domain.Length != 0 ? (h - domain.T0) / domain.Length : 0;
                return (int)Math.Round(Math.Max(0, Math.Min(1, t)) * (count - 1));
            }, trys, rndPlace, rndObj, seed, nDiv);
            return Tuple.Create(r.Moves, r.Objects, r.Versions, r.Pixels);
        }

        private static List<List<Mesh>> Branches(DataTree<Mesh> tree) => Enumerable.Range(0, tree.BranchCount).Select(b => tree.Branch(b)).Where(b => b.Count > 0).ToList();

        private static double PixelSize(Mesh sheet, int nDiv)
        {
            var box = sheet.GetBoundingBox(true);
            return box.IsValid ? Math.Max(box.Max.X - box.Min.X, box.Max.Y - box.Min.Y) / Math.Max(1, nDiv) : 0;
        }

        private static (List<Point3d> Moves, List<int> Objects, List<int> Versions, List<Point3d> Pixels, List<int> Tries) Nest(List<List<Mesh>> objects, Mesh sheet, Func<Point3d, int, int> versionAt, int trys, bool rndPlace, bool rndObj, int seed, int nDiv)
        {
            var result = (Moves: new List<Point3d>(), Objects: new List<int>(), Versions: new List<int>(), Pixels: new List<Point3d>(), Tries: new List<int>());
            var size = PixelSize(sheet, nDiv);
            if (objects.Count == 0 || size <= 0)
            {
                return result;
            }
            var inside = new HashSet<(int, int)>();
            Rasterize(sheet, size, false, (i, j, z) => inside.Add((i, j)));
            if (inside.Count == 0)
            {
                return result;
            }
            var places = inside.OrderBy(p => p.Item2).ThenBy(p => p.Item1).ToList();
            int iMin = inside.Min(p => p.Item1), jMin = inside.Min(p => p.Item2);
            var free = new bool[inside.Max(p => p.Item1) - iMin + 1, inside.Max(p => p.Item2) - jMin + 1];
            foreach (var (i, j) in inside)
            {
                free[i - iMin, j - jMin] = true;
            }
            int width = free.GetLength(0), height = free.GetLength(1);
            bool Free(int i, int j) => i >= iMin && j >= jMin && i - iMin < width && j - jMin < height && free[i - iMin, j - jMin];
            bool Fits(ValueTuple<int, int>[] offsets, int i, int j)
            {
                for (var k = 0; k < offsets.Length; k++)
                {
                    int x = i + offsets[k].Item1 - iMin, y = j + offsets[k].Item2 - jMin;
                    if (x < 0 || y < 0 || x >= width || y >= height || !free[x, y])
                    {
                        return false;
                    }
                }
                return true;
            }
            // pixels of each version as offsets from its first pixel (row after row), nearest that one first so that
            // a place too small fails soon
            var masks = objects.Select(versions => versions.Select(mesh =>
            {
                (ValueTuple<int, int> First, ValueTuple<int, int>[] Offsets)? mask = null;
                var cells = new HashSet<(int, int)>();
                Rasterize(mesh, size, true, (i, j, z) => cells.Add((i, j)));
                var sorted = cells.OrderBy(p => p.Item2).ThenBy(p => p.Item1).ToList();
                if (sorted.Count > 0)
                {
                    var first = sorted[0];
                    mask = (first, sorted.Select(c => (c.Item1 - first.Item1, c.Item2 - first.Item2)).OrderBy(o => Math.Abs(o.Item1) + Math.Abs(o.Item2)).ToArray());
                }
                return mask;
            }).ToList()).ToList();
            var random = new Random(seed);
            var current = rndObj ? random.Next(objects.Count) : 0;
            var next = 0;
            for (var t = 0; t < trys; t++)
            {
                if (!rndPlace && next >= places.Count)
                {
                    break;
                }
                var (i, j) = rndPlace ? places[random.Next(places.Count)] : places[next++];
                if (!Free(i, j))
                {
                    continue;
                }
                var version = Math.Max(0, Math.Min(objects[current].Count - 1, versionAt(new Point3d((i + 0.5) * size, (j + 0.5) * size, 0), objects[current].Count)));
                var mask = masks[current][version];
                if (mask == null || !Fits(mask.Value.Offsets, i, j))
                {
                    continue;
                }
                foreach (var o in mask.Value.Offsets.OrderBy(o => o.Item2).ThenBy(o => o.Item1))
                {
                    free[i + o.Item1 - iMin, j + o.Item2 - jMin] = false;
                    result.Pixels.Add(new Point3d((i + o.Item1 + 0.5) * size, (j + o.Item2 + 0.5) * size, 0));
                }
                result.Moves.Add(new Point3d((i - mask.Value.First.Item1) * size, (j - mask.Value.First.Item2) * size, 0));
                result.Objects.Add(current);
                result.Versions.Add(version);
                result.Tries.Add(t);
                current = rndObj ? random.Next(objects.Count) : (current + 1) % objects.Count;
            }
            return result;
        }

        // Pixels (i, j) = [i size, (i + 1) size) x [j size, (j + 1) size) whose centre a face covers in XY, with the
        // height of the face there; generous adds those an edge or a vertex goes through.
        private static void Rasterize(Mesh mesh, double size, bool generous, Action<int, int, double> pixel)
        {
            int Cell(double v) => (int)Math.Floor(v / size);
            foreach (var f in mesh.Faces)
            {
                var corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                var points = corners.Select(v => (Point3d)mesh.Vertices[v]).ToArray();
                for (var k = 1; k + 1 < points.Length; k++)
                {
                    Point3d a = points[0], b = points[k], c = points[k + 1];
                    var area = (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
                    if (Math.Abs(area) < 1e-15)
                    {
                        continue;
                    }
                    int i0 = Cell(Math.Min(a.X, Math.Min(b.X, c.X))), i1 = Cell(Math.Max(a.X, Math.Max(b.X, c.X)));
                    int j0 = Cell(Math.Min(a.Y, Math.Min(b.Y, c.Y))), j1 = Cell(Math.Max(a.Y, Math.Max(b.Y, c.Y)));
                    for (var i = i0; i <= i1; i++)
                    {
                        for (var j = j0; j <= j1; j++)
                        {
                            double x = (i + 0.5) * size, y = (j + 0.5) * size;
                            var u = ((b.X - x) * (c.Y - y) - (c.X - x) * (b.Y - y)) / area;
                            var v = ((c.X - x) * (a.Y - y) - (a.X - x) * (c.Y - y)) / area;
                            var w = 1 - u - v;
                            if (u >= -1e-12 && v >= -1e-12 && w >= -1e-12)
                            {
                                pixel(i, j, u * a.Z + v * b.Z + w * c.Z);
                            }
                        }
                    }
                }
                if (!generous)
                {
                    continue;
                }
                for (var k = 0; k < points.Length; k++)
                {
                    Point3d a = points[k], b = points[(k + 1) % points.Length];
                    var steps = Math.Max(1, (int)Math.Ceiling(a.DistanceTo(b) / size * 2));
                    for (var s = 0; s <= steps; s++)
                    {
                        var p = a + (b - a) * ((double)s / steps);
                        pixel(Cell(p.X), Cell(p.Y), p.Z);
                    }
                }
            }
        }
    }
}

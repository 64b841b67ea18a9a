using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A patch of Ammann–Beenker tiles: 45° rhombs and squares, each square kept as two isosceles right triangles,
    /// subdivided by the Ammann–Beenker substitution (scale 1 / (1 + √2), the silver ratio). An edge of a tile is split
    /// into a unit part and a √2 part: a rhomb keeps the √2 part at its obtuse corners (3 rhombs + 4 triangles), a
    /// triangle (right angle A, acute B and C) keeps it at A on AB and at C on AC (2 rhombs + 3 triangles), so that
    /// tiles sharing an edge split it at the same point.
    /// </summary>
    public class TileAbstract
    {
        private static readonly double Silver = 1 + Math.Sqrt(2);

        // Rhombs as (acute, obtuse, acute, obtuse) corners; triangles as (right angle A, B, C).
        private readonly List<Point3d[]> rhombs = new List<Point3d[]>();
        private readonly List<Point3d[]> triangles = new List<Point3d[]>();

        private static Vector3d E(int k, double size) => new Vector3d(size * Math.Cos(k * Math.PI / 4), size * Math.Sin(k * Math.PI / 4), 0);

        private void AddRhomb(Point3d acute, Point3d obtuse1, Point3d acute2, Point3d obtuse2) => rhombs.Add(new[] { acute, obtuse1, acute2, obtuse2 });

        // A square split along its diagonal from source (√2 parts of both edges) to sink (unit parts of both edges).
        private void AddSquare(Point3d source, Point3d corner1, Point3d sink, Point3d corner2)
        {
            triangles.Add(new[] { corner1, sink, source });
            triangles.Add(new[] { corner2, sink, source });
        }

        // The rhomb with corner x and edges u, v.
        private void AddRhombAt(Point3d x, Vector3d u, Vector3d v)
        {
            if (u * v > 0)
                AddRhomb(x, x + u, x + u + v, x + v);
            else
                AddRhomb(x + u, x + u + v, x + v, x);
        }

        /// <summary>The octagon of side 2 size: a star of 8 rhombs, a ring of 8 squares and a ring of 8 rhombs.</summary>
        public static TileAbstract ABtiling(double size)
        {
            var t = EightRhombusTiling(size);
            for (var k = 0; k < 8; k++)
            {
                var ek = Point3d.Origin + E(k, size);
                var x = ek + E(k + 1, size);
                t.AddSquare(ek, x, x + E(k - 1, size), ek + E(k - 1, size));
                t.AddRhomb(x + E(k - 1, size), x, x + E(k + 2, size), x + E(k - 1, size) + E(k + 2, size));
            }
            return t;
        }

        /// <summary>A grid of (n + 2) x (n + 2) squares of side size, centred on the origin.</summary>
        public static TileAbstract SquareTiling(double size, int n)
        {
            var t = new TileAbstract();
            var count = Math.Max(0, n) + 2;
            var o = new Point3d(-count * size / 2, -count * size / 2, 0);
            for (var i = 0; i < count; i++)
                for (var j = 0; j < count; j++)
                {
                    var p = o + new Vector3d(i * size, j * size, 0);
                    t.AddSquare(p, p + new Vector3d(size, 0, 0), p + new Vector3d(size, size, 0), p + new Vector3d(0, size, 0));
                }
            return t;
        }

        /// <summary>The regular octagon of side size cut into 4 rhombs and 2 squares, centred on the origin.</summary>
        public static TileAbstract TwoSquaresFourRhombusTiling(double size)
        {
            var t = new TileAbstract();
            var o = Point3d.Origin - (E(0, size) + E(1, size) + E(2, size) + E(3, size)) / 2;
            t.AddRhombAt(o, E(0, size), E(1, size));
            t.AddRhombAt(o, E(1, size), E(2, size));
            t.AddRhombAt(o, E(2, size), E(3, size));
            t.AddRhombAt(o + E(1, size) + E(2, size), E(0, size), E(3, size));
            var a = o + E(1, size);
            t.AddSquare(a, a + E(0, size), a + E(0, size) + E(2, size), a + E(2, size));
            var b = o + E(2, size);
            t.AddSquare(b, b + E(1, size), b + E(1, size) + E(3, size), b + E(3, size));
            return t;
        }

        /// <summary>The star of 8 rhombs whose acute corners meet at the origin.</summary>
        public static TileAbstract EightRhombusTiling(double size)
        {
            var t = new TileAbstract();
            for (var k = 0; k < 8; k++)
                t.AddRhombAt(Point3d.Origin, E(k, size), E(k + 1, size));
            return t;
        }

        /// <summary>The patch after depth substitutions: same outline, tiles 1 / (1 + √2)^depth as large.</summary>
        public TileAbstract Subdivide(int depth)
        {
            var t = this;
            for (var d = 0; d < depth; d++)
            {
                var next = new TileAbstract();
                foreach (var r in t.rhombs)
                {
                    Point3d o = r[0], p = r[1], q = r[2], s = r[3];
                    var a = (p - o) / Silver;
                    var b = (s - o) / Silver;
                    var g = o + a + b;
                    var k = q - a - b;
                    next.AddRhomb(o, o + a, g, o + b);
                    next.AddRhomb(q, q - a, k, q - b);
                    next.AddRhomb(p, g, s, k);
                    next.triangles.Add(new[] { g, p, o + a });
                    next.triangles.Add(new[] { k, p, q - b });
                    next.triangles.Add(new[] { k, s, q - a });
                    next.triangles.Add(new[] { g, s, o + b });
                }
                foreach (var tr in t.triangles)
                {
                    Point3d a = tr[0], b = tr[1], c = tr[2];
                    var u = (b - a) / Silver;
                    var v = (c - a) / Silver;
                    var p1 = b - u;
                    var m = a + (u + v) / Math.Sqrt(2);
                    var h1 = b + (v - u) / Math.Sqrt(2);
                    var q1 = a + v;
                    var h2 = c + (u - v) / Math.Sqrt(2);
                    next.AddRhomb(b, p1, m, h1);
                    next.AddRhomb(a, q1, h2, m);
                    next.triangles.Add(new[] { m, a, p1 });
                    next.triangles.Add(new[] { h2, c, q1 });
                    next.triangles.Add(new[] { m, h2, h1 });
                }
                t = next;
            }
            return t;
        }

        // The polygons as indexes into the welded corners: rhombs, squares (triangles paired along their hypotenuse)
        // and the triangles left unpaired.
        private List<int[]> Polygons(List<Point3d> corners)
        {
            var cells = new Dictionary<(long, long), List<int>>();
            int Index(Point3d p)
            {
                long cx = (long)Math.Floor(p.X * 1e4), cy = (long)Math.Floor(p.Y * 1e4);
                for (var i = cx - 1; i <= cx + 1; i++)
                    for (var j = cy - 1; j <= cy + 1; j++)
                        if (cells.TryGetValue((i, j), out var list))
                            foreach (var k in list)
                                if (corners[k].DistanceTo(p) < 1e-7)
                                    return k;
                if (!cells.TryGetValue((cx, cy), out var cell))
                    cells.Add((cx, cy), cell = new List<int>());
                cell.Add(corners.Count);
                corners.Add(p);
                return corners.Count - 1;
            }
            var polygons = rhombs.Select(r => r.Select(Index).ToArray()).ToList();
            var open = new Dictionary<(int, int), int[]>();
            foreach (var tr in triangles)
            {
                var t = tr.Select(Index).ToArray();
                var key = (Math.Min(t[1], t[2]), Math.Max(t[1], t[2]));
                if (open.TryGetValue(key, out var other))
                {
                    open.Remove(key);
                    polygons.Add(new[] { other[0], other[1], t[0], other[2] });
                }
                else
                    open.Add(key, t);
            }
            polygons.AddRange(open.Values);
            return polygons;
        }

        /// <summary>Each rhomb and square (or triangle left alone at the border) as a closed polyline.</summary>
        public List<Curve> ToCurve()
        {
            var corners = new List<Point3d>();
            return Polygons(corners).Select(p => (Curve)new PolylineCurve(p.Concat(new[] { p[0] }).Select(i => corners[i]))).ToList();
        }

        /// <summary>One mesh with a quad per rhomb and square and a triangle per lone triangle, vertices shared.</summary>
        public Mesh ToMesh()
        {
            var mesh = new Mesh();
            var corners = new List<Point3d>();
            var polygons = Polygons(corners);
            foreach (var c in corners)
                mesh.Vertices.Add(c);
            foreach (var p in polygons)
            {
                if (p.Length == 4)
                    mesh.Faces.AddFace(p[0], p[1], p[2], p[3]);
                else
                    mesh.Faces.AddFace(p[0], p[1], p[2]);
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }
    }
}

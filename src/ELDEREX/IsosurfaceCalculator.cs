/*
 * Builds a mesh of the level set where a scalar sampled on a grid over a box equals the iso value.
 * Each public entry wraps its list or field in a Grid, which calls it once per grid point (pads
 * included), adds the capping layer, and keeps points, values and index helpers. MarchingCubes and
 * Tetrahedral walk the cells and hand edge crossings to a Builder, which places vertices,
 * optionally shares them and drops or orients triangles. SurfaceNets instead puts one vertex in
 * each crossed cell and joins the four cells around each crossed grid edge. A value counts as
 * below only when strictly under the iso value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Isosurfaces of a scalar grid over a box (marching cubes, marching tetrahedra, naive surface nets).</summary>
    public static class IsosurfaceCalculator
    {
        // The grid has nx * ny * nz points spread from one corner of the box to the other; values are given with x
        // varying fastest: index = i + nx * (j + ny * k). Faces look towards increasing values. With capping, the grid
        // gets one more layer on each side lying on the box's sides, valued beyond the iso value, so that the surface
        // closes there on the side asked for.
        public static Mesh ComputeIsoSurfaceMarchingCubes(List<double> values, Box box, int nx, int ny, int nz, double iso, bool merge, BoxSideCapMode cap)
        {
            // The lambda ignores the point and reads the list at the clamped real index, so the
            // list needs nx * ny * nz values; with nx = ny = 3, (1, 2, 1) reads index 1 + 3 * (2 +
            // 3 * 1) = 16.
            return MarchingCubes(new Grid((i, j, k, p) => values[i + nx * (j + ny * k)], box, nx, ny, nz, iso, cap), merge);
        }

        public static Mesh ComputeIsoSurfaceMarchingCubes(Func<Point3d, double> field, Box box, int nx, int ny, int nz, double iso, bool merge, BoxSideCapMode cap)
        {
            // A pad point receives the clamped point on the box side, so the field is evaluated
            // there a second time.
            return MarchingCubes(new Grid((i, j, k, p) => field(p), box, nx, ny, nz, iso, cap), merge);
        }

        public static Mesh ComputeIsoSurfaceTetrahedral(List<double> values, Box box, int nx, int ny, int nz, double iso, bool merge, BoxSideCapMode cap)
        {
            return Tetrahedral(new Grid((i, j, k, p) => values[i + nx * (j + ny * k)], box, nx, ny, nz, iso, cap), merge);
        }

        public static Mesh ComputeIsoSurfaceTetrahedral(Func<Point3d, double> field, Box box, int nx, int ny, int nz, double iso, bool merge, BoxSideCapMode cap)
        {
            return Tetrahedral(new Grid((i, j, k, p) => field(p), box, nx, ny, nz, iso, cap), merge);
        }

        // style: 0 puts each cell's vertex at the mean of its crossings (smooth), 1 at the cell's centre (voxels).
        public static Mesh ComputeNaiveSurfaceNets(List<double> values, Box box, int nx, int ny, int nz, double iso, double style, BoxSideCapMode cap)
        {
            // Style is a blend factor between the two placements; 0.5 puts the vertex halfway
            // between the mean crossing and the cell's centre.
            return SurfaceNets(new Grid((i, j, k, p) => values[i + nx * (j + ny * k)], box, nx, ny, nz, iso, cap), style);
        }

        public static Mesh ComputeNaiveSurfaceNets(Func<Point3d, double> field, Box box, int nx, int ny, int nz, double iso, double style, BoxSideCapMode cap)
        {
            return SurfaceNets(new Grid((i, j, k, p) => field(p), box, nx, ny, nz, iso, cap), style);
        }

        // Corner c of a cell is (c & 1, (c >> 1) & 1, (c >> 2) & 1); the cell's faces, corners counter-clockwise seen
        // from outside.
        private static readonly int[][] CubeFaces =
        {
            new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }, new[] { 0, 1, 5, 4 },
            new[] { 2, 6, 7, 3 }, new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 },
        };

        private sealed class Grid
        {
            /// <summary>
            /// Counts include the capping layer, so they are two more than the requested sizes when
            /// capping.
            /// </summary>
            public readonly int Nx, Ny, Nz;
            public readonly Point3d[] Points;
            public readonly double[] Values;
            // where crossings lie: the field's own values, a pad's (at its clamped point) kept on its outer side of Iso
            public readonly double[] Real;
            public readonly double Iso;
            /// <summary>
            /// Tiny is 1e-9 of the box diagonal: a length for corner distances, and squared as an
            /// area threshold.
            /// </summary>
            public readonly double Tiny;

            public Grid(Func<int, int, int, Point3d, double> value, Box box, int nx, int ny, int nz, double iso, BoxSideCapMode cap)
            {
                // Without capping pad is 0, every point is inner, and outside is never used.
                var pad = cap == BoxSideCapMode.None ? 0 : 1;
                Nx = nx + 2 * pad;
                Ny = ny + 2 * pad;
                Nz = nz + 2 * pad;
                Iso = iso;
                Points = new Point3d[Nx * Ny * Nz];
                Values = new double[Points.Length];
                Real = new double[Points.Length];
                // CapLowerBound makes pads one above iso; any other mode makes them one below.
                // Inner points on the other side of iso therefore cross into the pad and the
                // surface closes on the box side.
                var outside = cap == BoxSideCapMode.CapLowerBound ? iso + 1 : iso - 1;
                for (var k = 0; k < Nz; k++)
                {
                    for (var j = 0; j < Ny; j++)
                    {
                        for (var i = 0; i < Nx; i++)
                        {
                            // Clamping maps pad indices onto the nearest real sample; with nx = 5,
                            // i = 0 gives ri = 0, i = 6 gives ri = 4, and i = 3 gives ri = 2.
                            int ri = Clamp(i - pad, nx), rj = Clamp(j - pad, ny), rk = Clamp(k - pad, nz);
                            // PointAt takes normalized box parameters; with nx = 5, ri = 2 gives 2
                            // / 4 = 0.5, the middle.
                            var p = box.PointAt(ri / (nx - 1.0), rj / (ny - 1.0), rk / (nz - 1.0));
                            var id = Index(i, j, k);
                            Points[id] = p;
                            var real = value(ri, rj, rk, p);
                            // A point is inner exactly when no index was clamped.
                            var inner = ri == i - pad && rj == j - pad && rk == k - pad;
                            Values[id] = inner ? real : outside;
                            // A pad shares its inner neighbour's point and raw value; clamping
                            // that value to iso toward the pad's side keeps t finite. For example,
                            // an inner value below iso against a pad above gives t = (iso - real)
                            // / (iso - real) = 1.
                            Real[id] = inner ? real : outside > iso ? Math.Max(real, iso) : Math.Min(real, iso);
                        }
                    }
                }
                var diagonal = box.X.Length * box.X.Length + box.Y.Length * box.Y.Length + box.Z.Length * box.Z.Length;
                Tiny = 1e-9 * Math.Sqrt(diagonal);
            }

            private static int Clamp(int i, int n) => Math.Max(0, Math.Min(n - 1, i));

            public int Index(int i, int j, int k) => i + Nx * (j + Ny * k);

            /// <summary>
            /// Strict comparison: a value equal to Iso counts as above.
            /// </summary>
            public bool Below(int id) => Values[id] < Iso;

            public Point3d Crossing(int a, int b)
            {
                // Equal values give t = 0 instead of 0 / 0; with values 1 and 3 and Iso 2, t =
                // 0.5, the midpoint.
                var t = Real[a] == Real[b] ? 0 : (Iso - Real[a]) / (Real[b] - Real[a]);
                return Points[a] + (Points[b] - Points[a]) * t;
            }

            // where a crossing lies in index space, where no cell is flat (the capping layer is, on the box)
            public Point3d Lattice(int a, int b)
            {
                // Callers pass only edges whose corners lie on opposite sides of Iso, so the
                // Values differ and the denominator is never zero; Values is used because pad
                // points coincide with the box points, so index space still gives a non-flat
                // triangle to orient.
                var t = (Iso - Values[a]) / (Values[b] - Values[a]);
                return Lattice(a) + (Lattice(b) - Lattice(a)) * t;
            }

            /// <summary>
            /// Decodes a flat index: with Nx = 4 and Ny = 3, 17 gives (1, 1, 1).
            /// </summary>
            public Point3d Lattice(int a) => new Point3d(a % Nx, a / Nx % Ny, a / (Nx * Ny));

            /// <summary>
            /// For example, c = 6 selects (i, j + 1, k + 1).
            /// </summary>
            public int Corner(int i, int j, int k, int c) => Index(i + (c & 1), j + ((c >> 1) & 1), k + ((c >> 2) & 1));
        }

        // Vertices on grid edges, shared between faces when merging.
        private sealed class Builder
        {
            private readonly Grid grid;
            private readonly bool merge;
            private readonly Dictionary<(int, int), int> shared = new Dictionary<(int, int), int>();
            public readonly Mesh Mesh = new Mesh();

            public Builder(Grid grid, bool merge)
            {
                this.grid = grid;
                this.merge = merge;
            }

            public Point3d Point((int A, int B) edge) => grid.Crossing(edge.A, edge.B);

            private int Vertex((int A, int B) edge)
            {
                // Sorting the edge gives (a, b) and (b, a) the same key, so adjacent faces and
                // cells reuse one vertex.
                var key = edge.A < edge.B ? edge : (edge.B, edge.A);
                if (!merge)
                {
                    // Without merging, every face corner gets a fresh vertex and faces share none.
                    return Mesh.Vertices.Add(Point(key));
                }
                if (!shared.TryGetValue(key, out var v))
                {
                    v = shared[key] = Mesh.Vertices.Add(Point(key));
                }
                return v;
            }

            // A triangle on three crossings, turned to face "up" (in index space) when given, dropped when it has no area.
            public void Triangle((int A, int B) a, (int A, int B) b, (int A, int B) c, Vector3d up)
            {
                Point3d pa = Point(a), pb = Point(b), pc = Point(c);
                // The cross product's length is twice the triangle's area, so this compares
                // against Tiny squared.
                if (Vector3d.CrossProduct(pb - pa, pc - pa).Length <= grid.Tiny * grid.Tiny)
                {
                    return;
                }
                Point3d la = grid.Lattice(a.A, a.B), lb = grid.Lattice(b.A, b.B), lc = grid.Lattice(c.A, c.B);
                // Vector3d.Unset is not valid, so marching cubes keeps its loop's winding;
                // otherwise swapping b and c reverses the winding toward up.
                if (up.IsValid && Vector3d.CrossProduct(lb - la, lc - la) * up < 0)
                {
                    (b, c) = (c, b);
                }
                Mesh.Faces.AddFace(Vertex(a), Vertex(b), Vertex(c));
            }

            public Mesh Done()
            {
                Mesh.Normals.ComputeNormals();
                return Mesh;
            }
        }

        private static Mesh MarchingCubes(Grid grid, bool merge)
        {
            var builder = new Builder(grid, merge);
            var corners = new int[8];
            var next = new Dictionary<(int, int), (int, int)>();
            for (var k = 0; k + 1 < grid.Nz; k++)
            {
                for (var j = 0; j + 1 < grid.Ny; j++)
                {
                    for (var i = 0; i + 1 < grid.Nx; i++)
                    {
                        // Counting below-corners finds cells the surface misses: all 8 or none on
                        // one side.
                        var below = 0;
                        for (var c = 0; c < 8; c++)
                        {
                            corners[c] = grid.Corner(i, j, k, c);
                            if (grid.Below(corners[c])) below++;
                        }
                        if (below == 0 || below == 8)
                        {
                            continue;
                        }
                        // On each side, segments join the crossings from one where the values go down (walking
                        // counter-clockwise) to one where they go up; a side is cut the same way from both cells, so
                        // the loops close and neighbours agree.
                        next.Clear();
                        foreach (var face in CubeFaces)
                        {
                            var crossings = new List<((int, int) Edge, bool Down)>();
                            for (var m = 0; m < 4; m++)
                            {
                                int a = corners[face[m]], b = corners[face[(m + 1) % 4]];
                                if (grid.Below(a) != grid.Below(b))
                                {
                                    // Down is true when the step from a to b goes from above to
                                    // below; storing the edge sorted keeps one key for it across
                                    // faces and cells.
                                    crossings.Add((a < b ? (a, b) : (b, a), grid.Below(b)));
                                }
                            }
                            if (crossings.Count == 2)
                            {
                                // With two crossings, one goes down and the other up; next maps
                                // the down one to the up one.
                                var down = crossings[0].Down ? 0 : 1;
                                next[crossings[down].Edge] = crossings[1 - down].Edge;
                            }
                            else if (crossings.Count == 4)
                            {
                                // the saddle of the bilinear values decides which corners the middle joins
                                var v = face.Select(c => grid.Values[corners[c]]).ToArray();
                                var denominator = v[0] + v[2] - v[1] - v[3];
                                // This is the saddle value of the bilinear interpolation. Example:
                                // values 1, 0, 1, 0 with Iso 0.5 give (1 - 0) / 2 = 0.5, which is
                                // not below, like v[0], so first = 0.
                                var saddle = Math.Abs(denominator) < 1e-300 ? v.Average() : (v[0] * v[2] - v[1] * v[3]) / denominator;
                                // With first = 0, the pairs are crossings 0-1 and 2-3, cutting off
                                // corners 1 and 3, so corners 0 and 2 join through the middle.
                                var first = (saddle < grid.Iso) == (v[0] < grid.Iso) ? 0 : 1;
                                for (var s = first; s < first + 4; s += 2)
                                {
                                    var p = crossings[s % 4];
                                    var q = crossings[(s + 1) % 4];
                                    // Each segment keeps the down-to-up direction used for two
                                    // crossings.
                                    if (p.Down) next[p.Edge] = q.Edge;
                                    else next[q.Edge] = p.Edge;
                                }
                            }
                        }
                        // Two faces sharing a cube edge walk it in opposite directions, so its
                        // crossing is a segment start on one face and an end on the other;
                        // following next therefore returns to the start.
                        var used = new HashSet<(int, int)>();
                        foreach (var start in next.Keys.ToList())
                        {
                            if (used.Contains(start))
                            {
                                continue;
                            }
                            var loop = new List<(int, int)>();
                            // The walk stops when used.Add fails on the edge it began from.
                            for (var e = start; used.Add(e); e = next[e])
                            {
                                loop.Add(e);
                            }
                            // A fan from the first crossing turns a loop of n crossings into n - 2
                            // triangles; one lone below corner gives 3 crossings and 1 triangle.
                            for (var t = 1; t + 1 < loop.Count; t++)
                            {
                                builder.Triangle(loop[0], loop[t], loop[t + 1], Vector3d.Unset);
                            }
                        }
                    }
                }
            }
            return builder.Done();
        }

        private static Mesh Tetrahedral(Grid grid, bool merge)
        {
            var builder = new Builder(grid, merge);
            // Each permutation of the three axes is one path from corner 0 to corner 7 stepping
            // along one axis at a time.
            var axes = new[] { new[] { 0, 1, 2 }, new[] { 0, 2, 1 }, new[] { 1, 0, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 }, new[] { 2, 1, 0 } };
            for (var k = 0; k + 1 < grid.Nz; k++)
            {
                for (var j = 0; j + 1 < grid.Ny; j++)
                {
                    for (var i = 0; i + 1 < grid.Nx; i++)
                    {
                        // six tetrahedra around the diagonal from corner 0 to corner 7, walking one axis at a time
                        foreach (var order in axes)
                        {
                            var c1 = 1 << order[0];
                            var c2 = c1 | (1 << order[1]);
                            // Order {0, 1, 2} gives c1 = 1 and c2 = 3, so the tetrahedron has
                            // corners 0, 1, 3 and 7.
                            var tet = new[] { grid.Corner(i, j, k, 0), grid.Corner(i, j, k, c1), grid.Corner(i, j, k, c2), grid.Corner(i, j, k, 7) };
                            var low = tet.Where(grid.Below).ToList();
                            var high = tet.Where(c => !grid.Below(c)).ToList();
                            if (low.Count == 0 || high.Count == 0)
                            {
                                continue;
                            }
                            // Up runs in index space from the mean of the below corners to the
                            // mean of the above ones, so triangles face increasing values.
                            var up = Centroid(grid, high) - Centroid(grid, low);
                            if (low.Count == 2)
                            {
                                // The four crossings form a quad ring (l0,h0), (l0,h1), (l1,h1),
                                // (l1,h0), split along its diagonal into two triangles.
                                builder.Triangle((low[0], high[0]), (low[0], high[1]), (low[1], high[1]), up);
                                builder.Triangle((low[0], high[0]), (low[1], high[1]), (low[1], high[0]), up);
                            }
                            else
                            {
                                // A single corner alone on its side is cut off by one triangle on
                                // its three edges.
                                var (one, many) = low.Count == 1 ? (low[0], high) : (high[0], low);
                                builder.Triangle((one, many[0]), (one, many[1]), (one, many[2]), up);
                            }
                        }
                    }
                }
            }
            return builder.Done();
        }

        /// <summary>
        /// Callers pass only non-empty lists, so the division has a nonzero count.
        /// </summary>
        private static Vector3d Centroid(Grid grid, List<int> corners)
        {
            var sum = Vector3d.Zero;
            foreach (var c in corners)
            {
                sum += (Vector3d)grid.Lattice(c);
            }
            return sum / corners.Count;
        }

        private static Mesh SurfaceNets(Grid grid, double style)
        {
            var mesh = new Mesh();
            // A cell's key is the grid index of its lowest corner, so cells and grid points share
            // one numbering.
            var cellVertex = new Dictionary<int, int>();
            int Cell(int i, int j, int k) => i + grid.Nx * (j + grid.Ny * k);
            for (var k = 0; k + 1 < grid.Nz; k++)
            {
                for (var j = 0; j + 1 < grid.Ny; j++)
                {
                    for (var i = 0; i + 1 < grid.Nx; i++)
                    {
                        var corners = Enumerable.Range(0, 8).Select(c => grid.Corner(i, j, k, c)).ToArray();
                        var sum = Vector3d.Zero;
                        var count = 0;
                        var centre = Vector3d.Zero;
                        for (var c = 0; c < 8; c++)
                        {
                            centre += (Vector3d)grid.Points[corners[c]] / 8;
                            // Pairing each corner only with corners that set a bit it lacks visits
                            // each of the 12 cell edges once.
                            for (var bit = 1; bit < 8; bit <<= 1)
                            {
                                if ((c & bit) == 0 && grid.Below(corners[c]) != grid.Below(corners[c | bit]))
                                {
                                    sum += (Vector3d)grid.Crossing(corners[c], corners[c | bit]);
                                    count++;
                                }
                            }
                        }
                        if (count > 0)
                        {
                            // With style 0.25, the vertex sits three quarters of the way from the
                            // centre to the mean crossing.
                            var p = (sum / count) * (1 - style) + centre * style;
                            cellVertex[Cell(i, j, k)] = mesh.Vertices.Add(new Point3d(p.X, p.Y, p.Z));
                        }
                    }
                }
            }
            // one quad around each grid edge the surface crosses, from the four cells sharing it
            var size = new[] { grid.Nx, grid.Ny, grid.Nz };
            var at = new int[3];
            for (at[2] = 0; at[2] < grid.Nz; at[2]++)
            {
                for (at[1] = 0; at[1] < grid.Ny; at[1]++)
                {
                    for (at[0] = 0; at[0] < grid.Nx; at[0]++)
                    {
                        for (var d = 0; d < 3; d++)
                        {
                            int d1 = (d + 1) % 3, d2 = (d + 2) % 3;
                            // The edge needs a next point along d and cells on both sides in d1
                            // and d2; the offsets reach -1 and 0, so points on the first or last
                            // layer of d1 or d2 are skipped.
                            if (at[d] + 1 >= size[d] || at[d1] == 0 || at[d2] == 0 || at[d1] >= size[d1] - 1 || at[d2] >= size[d2] - 1)
                            {
                                continue;
                            }
                            var a = grid.Index(at[0], at[1], at[2]);
                            var step = d == 0 ? 1 : d == 1 ? grid.Nx : grid.Nx * grid.Ny;
                            // Only edges with corners on opposite sides of Iso get a quad; each of
                            // the four cells around such an edge has that crossing, so it has a
                            // vertex.
                            if (grid.Below(a) == grid.Below(a + step))
                            {
                                continue;
                            }
                            var quad = new int[4];
                            // The offsets step +d1, +d2, then -d1 around the edge,
                            // counter-clockwise seen from +d in index space.
                            var offsets = new[] { (-1, -1), (0, -1), (0, 0), (-1, 0) };
                            for (var q = 0; q < 4; q++)
                            {
                                var c = (int[])at.Clone();
                                c[d1] += offsets[q].Item1;
                                c[d2] += offsets[q].Item2;
                                quad[q] = cellVertex[Cell(c[0], c[1], c[2])];
                            }
                            // When values fall along +d, reversing the quad keeps it facing
                            // increasing values.
                            if (!grid.Below(a))
                            {
                                Array.Reverse(quad);
                            }
                            AddQuad(mesh, quad, grid.Tiny);
                        }
                    }
                }
            }
            mesh.Normals.ComputeNormals();
            return mesh;
        }

        // A quad, or the triangle left of it when two corners meet, or nothing when it has no area.
        private static void AddQuad(Mesh mesh, int[] quad, double tiny)
        {
            var corners = quad.Select(v => (Point3d)mesh.Vertices[v]).ToArray();
            var distinct = new List<int>();
            for (var q = 0; q < 4; q++)
            {
                // Distinct holds the corners that differ from the next one; if corners 1 and 2
                // coincide, distinct is {0, 2, 3}.
                if (corners[q].DistanceTo(corners[(q + 1) % 4]) > tiny)
                {
                    distinct.Add(q);
                }
            }
            // The diagonals' cross product has length twice the area of a planar quad.
            var area = Vector3d.CrossProduct(corners[2] - corners[0], corners[3] - corners[1]).Length;
            if (area <= tiny * tiny || distinct.Count < 3)
            {
                return;
            }
            if (distinct.Count == 4)
            {
                mesh.Faces.AddFace(quad[0], quad[1], quad[2], quad[3]);
            }
            else
            {
                // For distinct = {0, 2, 3}, the triangle uses quad[0], quad[2] and quad[3].
                mesh.Faces.AddFace(quad[distinct[0]], quad[distinct[1]], quad[distinct[2]]);
            }
        }
    }
}

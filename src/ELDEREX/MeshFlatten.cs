using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A 3d mesh and its flattened twin (same faces, same vertex indices, lying in the XY plane): the mesh unfolded
    /// face by face along a spanning tree of its faces (each face turned about the edge it shares with its parent, as
    /// paper craft unrollers do), and 2d curves drawn on the flattened mesh rolled back onto the 3d one.
    /// </summary>
    public class MeshFlatten
    {
        /// <summary>
        /// Null until GetMeshFlattened computes it, unless the second constructor supplies it; both
        /// MakeMesh methods read it as it is.
        /// </summary>
        private readonly Mesh meshFrom;
        private Mesh meshFlattened;

        public MeshFlatten(Mesh mesh)
        {
            meshFrom = mesh;
        }

        public MeshFlatten(Mesh meshFrom, Mesh meshFlattened)
        {
            this.meshFrom = meshFrom;
            this.meshFlattened = meshFlattened;
        }

        // The whole mesh unfolded, faces kept even where they overlap (each connected part its own piece, side by side).
        public Mesh GetMeshFlattened()
        {
            // Computed on first call and then kept, so later changes to the source mesh are not
            // seen.
            if (meshFlattened == null)
            {
                var triangles = new MeshTriangles(meshFrom);
                var all = new Piece();
                // Without split, each piece is a whole connected component. Sorting by face index
                // makes the i-th face built come from triangle i, and MakeMeshWith2dCurves relies
                // on that index pairing.
                foreach (var (face, corners) in Unfold(triangles, false).SelectMany(p => p.Faces.Zip(p.Corners, (f, c) => (Face: f, Corners: c))).OrderBy(t => t.Face))
                {
                    all.Faces.Add(face);
                    all.Corners.Add(corners);
                }
                // The 1e-9 weld joins only corners that coincide in the plane, so a 3d vertex on a
                // seam gets one copy per place it lands.
                meshFlattened = BuildPair(triangles, all, 1e-9).Flat;
            }
            return meshFlattened;
        }

        // The region inside the borders and out of the holes (closed curves on the flattened mesh) cut out of each
        // flattened face and rolled back onto the same face of the 3d mesh.
        public Mesh MakeMeshWith2dCurves(List<Curve> borders, List<Curve> holes, double tolerance, bool verbose)
        {
            var from = new MeshTriangles(meshFrom);
            var flat = new MeshTriangles(meshFlattened);
            // Only the counts are compared; faces are then paired by index alone, so the two
            // meshes must list their faces in the same order.
            if (from.Triangles.Length != flat.Triangles.Length)
            {
                if (verbose) SingletonLog.Instance.AddLog("MeshFlatten: the 3d and flattened meshes have not the same faces");
                return new Mesh();
            }
            var region = Region(borders, holes, tolerance, out var decimals);
            // Each flattened face is its own cell, and its index goes with it so map knows which
            // 3d face to use.
            var cells = Enumerable.Range(0, flat.Triangles.Length).Select(f => (Face: f, Cell: new PathD(Enumerable.Range(0, 3).Select(k => new PointD(flat.Corner(f, k).X, flat.Corner(f, k).Y))))).ToList();
            return RollBack(region, cells, decimals, verbose, (f, p) => Map(from, f, flat.Barycentric(f, p)));
        }

        // The region meshed on a square grid of an eighth of the flattened mesh's mean edge, whatever its faces, each vertex
        // rolled back through the flattened face closest to it (extended beyond the mesh's border up to maxDistance).
        public Mesh MakeMeshWith2dCurvesNoFaceUse(List<Curve> borders, List<Curve> holes, double maxDistance, double tolerance, bool verbose)
        {
            var from = new MeshTriangles(meshFrom);
            var flat = new MeshTriangles(meshFlattened);
            if (from.Triangles.Length != flat.Triangles.Length)
            {
                if (verbose) SingletonLog.Instance.AddLog("MeshFlatten: the 3d and flattened meshes have not the same faces");
                return new Mesh();
            }
            var region = Region(borders, holes, tolerance, out var decimals);
            var bounds = Clipper.GetBounds(region);
            var edges = flat.Triangles.SelectMany((t, f) => Enumerable.Range(0, 3).Select(k => flat.Corner(f, k).DistanceTo(flat.Corner(f, (k + 1) % 3)))).ToList();
            // An eighth of the mean edge, but never under 1/200 of the region's larger side, which
            // caps the grid near 200 by 200 cells. Example: mean edge 0.8 and a region 100 wide
            // give max(0.1, 0.5) = 0.5, so 200 columns.
            var step = Math.Max(edges.Count > 0 ? edges.Average() / 8 : 1, Math.Max(bounds.Width, bounds.Height) / 200);
            var cells = new List<(int, PathD)>();
            // Clipper's RectD has top as the smaller Y. The last row or column may overhang the
            // bounds; intersecting with the region trims it.
            for (var x = bounds.left; x < bounds.right; x += step)
            {
                for (var y = bounds.top; y < bounds.bottom; y += step)
                {
                    // -1 means no face is attached; map looks up the closest face itself.
                    cells.Add((-1, new PathD { new PointD(x, y), new PointD(x + step, y), new PointD(x + step, y + step), new PointD(x, y + step) }));
                }
            }
            return RollBack(region, cells, decimals, verbose, (f, p) =>
            {
                // Null beyond maxDistance, and the resulting Unset drops every triangle that uses
                // the vertex.
                var mp = flat.Mesh.ClosestMeshPoint(p, maxDistance);
                return mp == null ? Point3d.Unset : Map(from, mp.FaceIndex, flat.Barycentric(mp.FaceIndex, p));
            });
        }

        /// <summary>
        /// b is applied to the corners as weights, so (0.5, 0.5, 0) gives the midpoint of corners 0
        /// and 1 of the 3d face.
        /// </summary>
        private static Point3d Map(MeshTriangles mesh, int face, double[] b) => new Point3d(
            b[0] * mesh.Corner(face, 0).X + b[1] * mesh.Corner(face, 1).X + b[2] * mesh.Corner(face, 2).X,
            b[0] * mesh.Corner(face, 0).Y + b[1] * mesh.Corner(face, 1).Y + b[2] * mesh.Corner(face, 2).Y,
            b[0] * mesh.Corner(face, 0).Z + b[1] * mesh.Corner(face, 1).Z + b[2] * mesh.Corner(face, 2).Z);

        private static PathsD Region(List<Curve> borders, List<Curve> holes, double tolerance, out int decimals)
        {
            // Example: tolerance 0.01 gives 2 + 2 = 4 decimals. The result is clamped to 0..8, so
            // 1e-8 or less gives 8 and 1000 gives 0.
            decimals = Math.Max(0, Math.Min(8, (int)Math.Ceiling(-Math.Log10(Math.Max(tolerance, 1e-8))) + 2));
            // The polyline's closing point repeats its first and is dropped, because Clipper paths
            // close implicitly. Paths are all turned positive so overlapping borders add up under
            // NonZero instead of cancelling. Null, open or unconvertible curves are skipped.
            PathsD Paths(IEnumerable<Curve> curves) => new PathsD(curves.Where(c => c != null && c.IsClosed)
                .Select(c => Clipper2Rhino.ConvertCurveToPolyline(c, tolerance, out var pl) ? new PathD(pl.Take(pl.Count - 1).Select(p => new PointD(p.X, p.Y))) : null)
                .Where(p => p != null).Select(p => Clipper.IsPositive(p) ? p : Clipper.ReversePath(p)));
            // Union with an empty clip merges the overlapping borders. Holes are subtracted
            // afterwards, so a hole outside every border changes nothing.
            var outer = Clipper.Union(Paths(borders), new PathsD(), FillRule.NonZero, decimals);
            return Clipper.Difference(outer, Paths(holes), FillRule.NonZero, decimals);
        }

        // Each cell's part of the region triangulated; its vertices go to 3d through map (Unset drops the triangle);
        // vertices shared by neighbouring cells are welded.
        private static Mesh RollBack(PathsD region, List<(int Face, PathD Cell)> cells, int decimals, bool verbose, Func<int, Point3d, Point3d> map)
        {
            var mesh = new Mesh();
            // Rounded 2d points at Clipper's precision map to vertex ids. -1 is stored too, so a
            // point whose map failed is not mapped again. A point on an edge between two cells is
            // mapped only once, through the first cell that reaches it.
            var index = new Dictionary<(long, long), int>();
            var scale = Math.Pow(10, decimals);
            var failed = 0;
            foreach (var (face, cell) in cells)
            {
                var part = Clipper.Intersect(region, new PathsD { cell }, FillRule.NonZero, decimals);
                if (part.Count == 0) continue;
                // A cell that fails triangulation is counted and left as a hole in the result.
                if (Clipper.Triangulate(part, decimals, out var triangles, true) != TriangulateResult.success)
                {
                    failed++;
                    continue;
                }
                foreach (var triangle in triangles.Where(t => t.Count == 3 && Math.Abs(Clipper.Area(t)) > 0))
                {
                    var ids = new int[3];
                    // Stops once the previous corner came back -1; the triangle is dropped anyway,
                    // and this avoids further map calls.
                    for (var k = 0; k < 3 && ids[Math.Max(0, k - 1)] >= 0; k++)
                    {
                        var key = ((long)Math.Round(triangle[k].x * scale), (long)Math.Round(triangle[k].y * scale));
                        if (!index.TryGetValue(key, out ids[k]))
                        {
                            var p = map(face, new Point3d(triangle[k].x, triangle[k].y, 0));
                            ids[k] = p.IsValid ? mesh.Vertices.Add(p) : -1;
                            index[key] = ids[k];
                        }
                    }
                    if (ids.All(i => i >= 0)) mesh.Faces.AddFace(ids[0], ids[1], ids[2]);
                }
            }
            if (verbose && failed > 0) SingletonLog.Instance.AddLog("MeshFlatten: " + failed + " cell(s) could not be triangulated");
            // Removes vertices whose triangles were all dropped.
            mesh.Compact();
            mesh.RebuildNormals();
            return mesh;
        }

        // A piece of the unfolding: its faces (indexes of the triangles) and each face's corners in the plane.
        internal sealed class Piece
        {
            public readonly List<int> Faces = new List<int>();
            public readonly List<Point3d[]> Corners = new List<Point3d[]>();
        }

        // Unfolds the triangles from the first face not yet placed, each face turned about the edge it shares with its
        // parent, the flattest folds first (so that flat parts stay whole). With split, a face that would overlap the piece's faces waits for a later piece.
        // The pieces are laid side by side along X.
        internal static List<Piece> Unfold(MeshTriangles mesh, bool split)
        {
            var topo = mesh.Mesh.TopologyVertices;
            var placed = new bool[mesh.Triangles.Length];
            var pieces = new List<Piece>();
            var x = 0.0;
            // Every face is placed in exactly one piece. With split, a face rejected for overlap
            // stays unplaced and later roots a piece of its own.
            for (var root = 0; root < placed.Length; root++)
            {
                if (placed[root]) continue;
                var piece = new Piece();
                // The root keeps its edge lengths: a at the origin, b on +X, c above the X axis.
                // Example: a (0,0,0), b (0,0,2), c (1,0,1) give along 1 and height 1, so c lies at
                // (1,1,0).
                Point3d a = mesh.Corner(root, 0), b = mesh.Corner(root, 1), c = mesh.Corner(root, 2);
                var ab = a.DistanceTo(b);
                var along = ab > 0 ? (c - a) * (b - a) / ab : 0;
                var height = ab > 0 ? Vector3d.CrossProduct(b - a, c - a).Length / ab : 0;
                Add(piece, root, new[] { Point3d.Origin, new Point3d(ab, 0, 0), new Point3d(along, height, 0) }, placed);
                var candidates = new List<(double Fold, int Slot, int K, int Child)>();
                void Offer(int slot)
                {
                    var face = piece.Faces[slot];
                    for (var k = 0; k < 3; k++)
                    {
                        var child = mesh.Neighbours[face][k];
                        // Fold is 1 minus the cosine between the normals: 0 when coplanar, 2 when
                        // turned back on itself.
                        if (child >= 0 && !placed[child]) candidates.Add((1 - mesh.FaceNormals[face] * mesh.FaceNormals[child], slot, k, child));
                    }
                }
                Offer(0);
                while (candidates.Count > 0)
                {
                    var best = 0;
                    for (var i = 1; i < candidates.Count; i++)
                    {
                        // Candidates within 1e-9 of each other keep the earliest offered, so ties
                        // unfold breadth first.
                        if (candidates[i].Fold < candidates[best].Fold - 1e-9) best = i;
                    }
                    var (_, slot, edge, next) = candidates[best];
                    candidates.RemoveAt(best);
                    // A face can be offered by several parents, so entries already placed are
                    // skipped.
                    if (placed[next]) continue;
                    var corners = Place(mesh, topo, piece.Faces[slot], piece.Corners[slot], edge, next);
                    if (corners == null || (split && piece.Corners.Any(other => Overlap(other, corners)))) continue;
                    Add(piece, next, corners, placed);
                    Offer(piece.Faces.Count - 1);
                }
                // The piece is moved so its lowest corner sits at (x, 0). The gap is a tenth of
                // its larger side: a piece 4 wide and 2 tall starting at 0 puts the next one at
                // 4.4.
                var minX = piece.Corners.SelectMany(t => t).Min(p => p.X);
                var minY = piece.Corners.SelectMany(t => t).Min(p => p.Y);
                var maxX = piece.Corners.SelectMany(t => t).Max(p => p.X);
                var maxY = piece.Corners.SelectMany(t => t).Max(p => p.Y);
                var shift = new Vector3d(x - minX, -minY, 0);
                for (var f = 0; f < piece.Corners.Count; f++) piece.Corners[f] = piece.Corners[f].Select(p => p + shift).ToArray();
                x += (maxX - minX) + 0.1 * Math.Max(maxX - minX, maxY - minY);
                pieces.Add(piece);
            }
            return pieces;
        }

        private static void Add(Piece piece, int face, Point3d[] corners, bool[] placed)
        {
            piece.Faces.Add(face);
            piece.Corners.Add(corners);
            placed[face] = true;
        }

        // The child's corners in the plane: the two it shares with the parent (across the parent's edge opposite corner
        // k) where the parent has them, the third at its distances from them, on the other side of the edge.
        private static Point3d[] Place(MeshTriangles mesh, Rhino.Geometry.Collections.MeshTopologyVertexList topo, int parent, Point3d[] parentFlat, int k, int child)
        {
            var result = new Point3d[3];
            var known = new bool[3];
            // The shared edge is the parent's edge opposite corner k. Corners are matched through
            // topology vertices, so corners that are split but coincide in the mesh still match.
            // Each child corner is taken at most once.
            foreach (var j in new[] { (k + 1) % 3, (k + 2) % 3 })
            {
                var tv = topo.TopologyVertexIndex(mesh.Triangles[parent][j]);
                for (var m = 0; m < 3; m++)
                {
                    if (!known[m] && topo.TopologyVertexIndex(mesh.Triangles[child][m]) == tv)
                    {
                        result[m] = parentFlat[j];
                        known[m] = true;
                        break;
                    }
                }
            }
            // Null when the child does not share exactly two corners, and the caller then skips
            // this edge.
            if (known.Count(z => z) != 2) return null;
            var w = Array.IndexOf(known, false);
            int u = (w + 1) % 3, v = (w + 2) % 3;
            Point3d pu = mesh.Corner(child, u), pv = mesh.Corner(child, v), pw = mesh.Corner(child, w);
            var e = pv - pu;
            var length = e.Length;
            if (length <= 0) return null;
            // Along and height are measured in 3d from the child's own edge, so the flattened face
            // keeps its edge lengths.
            var along = (pw - pu) * e / length;
            var height = Vector3d.CrossProduct(e, pw - pu).Length / length;
            var dir = result[v] - result[u];
            dir.Unitize();
            var normal = new Vector3d(-dir.Y, dir.X, 0);
            // The third corner goes on the side of the shared edge away from the parent's corner
            // k.
            var side = (parentFlat[k] - result[u]) * normal >= 0 ? -1 : 1;
            result[w] = result[u] + along * dir + side * height * normal;
            return result;
        }

        // True when the two triangles of the plane overlap by more than a hair (sharing an edge or a corner is not overlapping).
        internal static bool Overlap(Point3d[] t1, Point3d[] t2)
        {
            // eps scales with the triangles so touching along an edge or at a corner, where the
            // overlap is zero, does not count. Example: sides of 1 give eps near 2e-7.
            var size = Math.Max(t1[0].DistanceTo(t1[1]) + t1[1].DistanceTo(t1[2]), t2[0].DistanceTo(t2[1]) + t2[1].DistanceTo(t2[2]));
            var eps = 1e-7 * size;
            foreach (var t in new[] { t1, t2 })
            {
                for (var k = 0; k < 3; k++)
                {
                    var e = t[(k + 1) % 3] - t[k];
                    var n = new Vector3d(-e.Y, e.X, 0);
                    // Zero-length edges give no axis to test.
                    if (!n.Unitize()) continue;
                    var p1 = t1.Select(p => (p - t[k]) * n).ToArray();
                    var p2 = t2.Select(p => (p - t[k]) * n).ToArray();
                    // If any edge normal separates the two projections, the triangles cannot
                    // overlap.
                    if (Math.Min(p1.Max(), p2.Max()) - Math.Max(p1.Min(), p2.Min()) <= eps) return false;
                }
            }
            return true;
        }

        // The piece as a 3d mesh and its flattened twin, with the same vertex indexes: a vertex of the 3d mesh is split
        // where the piece is cut open (its copies lie apart in the plane).
        internal static (Mesh From, Mesh Flat) BuildPair(MeshTriangles mesh, Piece piece, double tolerance)
        {
            var from = new Mesh();
            var flat = new Mesh();
            var copies = new Dictionary<int, List<int>>();
            var positions = new List<Point3d>();
            for (var i = 0; i < piece.Faces.Count; i++)
            {
                var ids = new int[3];
                for (var k = 0; k < 3; k++)
                {
                    var vertex = mesh.Triangles[piece.Faces[i]][k];
                    var p = piece.Corners[i][k];
                    // Copies are keyed by mesh vertex index, so vertices already split in the
                    // source stay apart. Among those copies, the last one within tolerance is
                    // reused.
                    if (!copies.TryGetValue(vertex, out var list)) copies[vertex] = list = new List<int>();
                    ids[k] = -1;
                    foreach (var id in list)
                    {
                        if (positions[id].DistanceTo(p) <= tolerance) ids[k] = id;
                    }
                    if (ids[k] < 0)
                    {
                        ids[k] = flat.Vertices.Add(p);
                        positions.Add(p);
                        // Vertices are added to both meshes at once, so an index means the same
                        // vertex in both.
                        from.Vertices.Add(mesh.Points[vertex]);
                        list.Add(ids[k]);
                    }
                }
                from.Faces.AddFace(ids[0], ids[1], ids[2]);
                flat.Faces.AddFace(ids[0], ids[1], ids[2]);
            }
            from.RebuildNormals();
            flat.RebuildNormals();
            return (from, flat);
        }
    }
}

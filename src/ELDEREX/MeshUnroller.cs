using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Unrolls a mesh into pieces that lie flat without overlapping (faces unfolded breadth first along their shared
    /// edges; a face that would overlap its piece starts another piece), and carries along the geometry that follows
    /// the mesh: curves, points, planes and rivet axes (where they cross the mesh), each taken to the flattened
    /// piece of the mesh face closest to it. Outputs go in trees, one branch per piece.
    /// </summary>
    public class MeshUnroller
    {
        private readonly MeshTriangles mesh;
        private readonly double tolerance;
        private readonly double rivetDistance;
        private readonly List<MeshFlatten.Piece> pieces;
        private readonly List<(Mesh From, Mesh Flat)> meshes;
        private readonly int[] pieceOfFace;
        private readonly int[] slotOfFace;
        private readonly List<Curve> curves = new List<Curve>();
        private readonly List<Line> rivetAxes = new List<Line>();
        private readonly List<Point3d> points = new List<Point3d>();
        private readonly List<Plane> planes = new List<Plane>();

        // tolerance: the step along the curves and the welding distance; maximumDistance: farthest geometry taken along;
        // rivetDistance: how far a rivet axis is extended at both ends to reach the mesh.
        public MeshUnroller(Mesh mesh, double tolerance, double maximumDistance, double rivetDistance)
        {
            this.mesh = new MeshTriangles(mesh);
            // Kept at least 1e-6 so the curve sampling step is never zero.
            this.tolerance = Math.Max(Math.Abs(tolerance), 1e-6);
            this.rivetDistance = Math.Abs(rivetDistance);
            MaximumDistance = maximumDistance;
            pieces = MeshFlatten.Unfold(this.mesh, true);
            meshes = pieces.Select(p => MeshFlatten.BuildPair(this.mesh, p, 1e-9)).ToList();
            // Every face belongs to exactly one piece, so these two tables cover all faces.
            pieceOfFace = new int[this.mesh.Triangles.Length];
            slotOfFace = new int[this.mesh.Triangles.Length];
            for (var i = 0; i < pieces.Count; i++)
            {
                for (var j = 0; j < pieces[i].Faces.Count; j++)
                {
                    pieceOfFace[pieces[i].Faces[j]] = i;
                    slotOfFace[pieces[i].Faces[j]] = j;
                }
            }
        }

        public double MaximumDistance { get; set; }

        public void AddFollowingGeometry(List<Curve> curves) => this.curves.AddRange(curves.Where(c => c != null));

        public void AddFollowingRivetAxe(List<Line> lines) => rivetAxes.AddRange(lines);

        public void AddFollowingPoint(List<Point3d> points) => this.points.AddRange(points);

        public void AddFollowingPlanes(List<Plane> planes) => this.planes.AddRange(planes);

        // The pieces of the 3d mesh, in the order of the flattened ones.
        public List<Mesh> GetMeshesFrom() => meshes.Select(m => m.From).ToList();

        // The flattened pieces; the curves, the rivets (where the rivet axes cross the mesh) and the points flattened,
        // one branch per piece (each call sets the branches it fills).
        public List<Mesh> PerformUnroll(DataTree<Curve> curves, DataTree<Point3d> rivets, DataTree<Point3d> points)
        {
            SetCurves(curves);
            Set(rivets, rivetAxes.SelectMany(RivetHits).Select(h => (h.Face, Flatten(h.Face, h.Point))));
            Set(points, this.points.Select(p => Locate(p, MaximumDistance)).Where(h => h.Face >= 0).Select(h => (h.Face, Flatten(h.Face, h.Point))));
            return meshes.Select(m => m.Flat).ToList();
        }

        // The flattened pieces; the curves flattened and the planes (within maximumDistance of the mesh) carried along:
        // their origin flattened, their X axis turned as the face under it, their Z axis up where the face keeps its side.
        public List<Mesh> PerformUnroll(DataTree<Curve> curves, DataTree<Plane> planes, double maximumDistance)
        {
            SetCurves(curves);
            Set(planes, this.planes.Select(pl => (Plane: pl, Hit: Locate(pl.Origin, maximumDistance))).Where(h => h.Hit.Face >= 0).Select(h =>
            {
                var face = h.Hit.Face;
                var origin = Flatten(face, h.Hit.Point);
                var x = Flatten(face, h.Hit.Point + h.Plane.XAxis) - origin;
                var corners = Corners(face);
                // up is +1 when the flattened face runs counter-clockwise; z turns it over where
                // the plane's Z axis faces away from the face normal.
                var up = Vector3d.CrossProduct(corners[1] - corners[0], corners[2] - corners[0]).Z >= 0 ? 1 : -1;
                var z = mesh.FaceNormals[face] * h.Plane.ZAxis >= 0 ? up : -up;
                // With z = 1 and x = (1,0,0), y comes out as (0,1,0), a right-handed plane.
                var y = Vector3d.CrossProduct(new Vector3d(0, 0, z), x);
                // If the X axis flattens to nothing, only the normal is kept.
                return (face, x.IsTiny() || y.IsTiny() ? new Plane(origin, new Vector3d(0, 0, z)) : new Plane(origin, x, y));
            }));
            return meshes.Select(m => m.Flat).ToList();
        }

        private Point3d[] Corners(int face) => pieces[pieceOfFace[face]].Corners[slotOfFace[face]];

        // A point of the face's plane taken to the flattened face (barycentric coordinates kept).
        private Point3d Flatten(int face, Point3d p)
        {
            var b = mesh.Barycentric(face, p);
            var c = Corners(face);
            return new Point3d(b[0] * c[0].X + b[1] * c[1].X + b[2] * c[2].X, b[0] * c[0].Y + b[1] * c[1].Y + b[2] * c[2].Y, 0);
        }

        private (int Face, Point3d Point) Locate(Point3d p, double maximumDistance)
        {
            // A point farther than maximumDistance gets face -1, and callers drop it.
            return mesh.Closest(p, maximumDistance, out var face, out var on) ? (face, on) : (-1, Point3d.Unset);
        }

        private void Set<T>(DataTree<T> tree, IEnumerable<(int Face, T Item)> items)
        {
            var branches = Enumerable.Range(0, pieces.Count).Select(i => new List<T>()).ToList();
            // Every piece gets a branch, even an empty one. Branches are cleared first, so a
            // second call replaces them instead of appending.
            foreach (var (face, item) in items) branches[pieceOfFace[face]].Add(item);
            for (var i = 0; i < pieces.Count; i++)
            {
                var branch = tree.EnsurePath(i);
                branch.Clear();
                branch.AddRange(branches[i]);
            }
        }

        // Each curve sampled every tolerance (at most 2000 samples), the samples within the maximum distance flattened;
        // the curve is cut where it leaves the mesh, goes from a piece to another or crosses a cut edge of a piece.
        private void SetCurves(DataTree<Curve> tree)
        {
            var parts = new List<(int, Curve)>();
            foreach (var curve in curves)
            {
                // Example: length 10 and tolerance 0.01 give 1000 steps; length 100 would give
                // 10000, which is capped to 2000 steps of 0.05.
                var count = Math.Max(1, Math.Min(2000, (int)Math.Ceiling(curve.GetLength() / tolerance)));
                var step = curve.GetLength() / count;
                var run = new Polyline();
                var runFace = -1;
                var last = Point3d.Unset;
                void Close()
                {
                    // A run of a single point is dropped.
                    if (run.Count > 1) parts.Add((runFace, new PolylineCurve(run)));
                    run = new Polyline();
                    runFace = -1;
                }
                for (var i = 0; i <= count; i++)
                {
                    // Samples are spaced evenly by length; if that parameter cannot be found, the
                    // fraction of the domain is used instead.
                    var hit = Locate(curve.PointAt(curve.NormalizedLengthParameter((double)i / count, out var t) ? t : curve.Domain.ParameterAt((double)i / count)), MaximumDistance);
                    var flat = hit.Face < 0 ? Point3d.Unset : Flatten(hit.Face, hit.Point);
                    // A jump of more than two steps inside one piece means the curve crossed a cut
                    // edge there.
                    if (hit.Face < 0 || (runFace >= 0 && (pieceOfFace[hit.Face] != pieceOfFace[runFace] || flat.DistanceTo(run[run.Count - 1]) > 2 * step + tolerance)))
                    {
                        // A lone point (on a cut edge) that lies on the face reached starts the next run.
                        var lone = run.Count == 1 && hit.Face >= 0 && mesh.Barycentric(hit.Face, last).All(x => x >= -1e-9) && Math.Abs((last - mesh.Corner(hit.Face, 0)) * mesh.FaceNormals[hit.Face]) <= 1e-9;
                        Close();
                        if (lone) run.Add(Flatten(hit.Face, last));
                    }
                    if (hit.Face < 0) continue;
                    runFace = hit.Face;
                    run.Add(flat);
                    last = hit.Point;
                }
                Close();
            }
            Set(tree, parts);
        }

        // Where the axis (extended by the rivet distance at both ends) crosses the mesh (once a place).
        private IEnumerable<(int Face, Point3d Point)> RivetHits(Line axis)
        {
            var d = axis.Direction;
            if (!d.Unitize()) yield break;
            var from = axis.From - d * rivetDistance;
            var length = axis.Length + 2 * rivetDistance;
            var hits = new List<Point3d>();
            for (var f = 0; f < mesh.Triangles.Length; f++)
            {
                var n = mesh.FaceNormals[f];
                var dn = d * n;
                // An axis parallel to the face plane cannot cross it.
                if (Math.Abs(dn) < 1e-12) continue;
                var t = (mesh.Corner(f, 0) - from) * n / dn;
                if (t < 0 || t > length) continue;
                var p = from + d * t;
                var b = mesh.Barycentric(f, p);
                // A crossing on an edge shared by two faces is kept once, for the lower face
                // index.
                if (b.All(x => x >= -1e-9) && !hits.Any(h => h.DistanceTo(p) <= tolerance))
                {
                    hits.Add(p);
                    yield return (f, p);
                }
            }
        }
    }
}

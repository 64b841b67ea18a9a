// Stand-in for RhinoCommon's geometry kernel, simplified: a Brep is a list of faces, each keeping a
// mesh of itself and its outline curves. Builders (planar curves, extrusions, pipes, two-rail sweeps,
// boxes, cylinders, spheres, surfaces) mesh their shape directly; no trimming, booleans or splits.
// A face answers TryGetFiniteCylinder by fitting a cylinder to its mesh vertices; IsPointInside counts
// ray crossings of the face meshes; an extrusion's side splits where the profile turns by more than 30°.
// Areas are those of the face meshes; a RevSurface turns its curve about its axis exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;

namespace Rhino.Geometry
{
    public enum PipeCapMode
    {
        None = 0,
        Flat = 1,
        Round = 2
    }

    [Serializable]
    public class MeshingParameters
    {
        public MeshingParameters()
        {
        }

        public MeshingParameters(double density)
        {
            GridMinCount = (int)(4 + 28 * RhinoMath.Clamp(density, 0, 1));
        }

        public int GridMinCount { get; set; } = 16;
        public bool SimplePlanes { get; set; }
        public static MeshingParameters Default => new MeshingParameters();
        public static MeshingParameters FastRenderMesh => new MeshingParameters { GridMinCount = 8, SimplePlanes = true };
        public static MeshingParameters QualityRenderMesh => new MeshingParameters { GridMinCount = 32 };
        public static MeshingParameters Minimal => new MeshingParameters { GridMinCount = 4, SimplePlanes = true };
    }

    [Serializable]
    internal sealed class BrepFacePiece
    {
        internal Mesh Mesh;
        internal List<Curve> Outline = new List<Curve>();

        internal BrepFacePiece Duplicate()
        {
            return new BrepFacePiece { Mesh = Mesh.DuplicateMesh(), Outline = Outline.Select(c => c.DuplicateCurve()).ToList() };
        }
    }

    [Serializable]
    public class Brep : GeometryBase
    {
        internal List<BrepFacePiece> m_faces = new List<BrepFacePiece>();

        public Brep()
        {
        }

        public override ObjectType ObjectType => ObjectType.Brep;

        public override bool IsValid => m_faces.Count > 0 && m_faces.All(f => f.Mesh.IsValid);

        internal Brep AddFace(Mesh mesh, IEnumerable<Curve> outline)
        {
            if (mesh != null && mesh.Faces.Count > 0)
            {
                if (mesh.Normals.Count != mesh.Vertices.Count) mesh.RebuildNormals();
                m_faces.Add(new BrepFacePiece { Mesh = mesh, Outline = outline?.Where(c => c != null).ToList() ?? new List<Curve>() });
            }
            return this;
        }

        internal IEnumerable<Mesh> FaceMeshes => m_faces.Select(f => f.Mesh);

        public BrepFaceList Faces => new BrepFaceList(this);

        public double GetArea() => FaceMeshes.SelectMany(m => m.Triangles()).Sum(t => Vector3d.CrossProduct(t.b - t.a, t.c - t.a).Length / 2);

        // Odd count of crossings along a ray in a direction no builder lines up with.
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            var box = GetBoundingBox(true);
            if (!box.IsValid)
            {
                return false;
            }
            var direction = new Vector3d(0.5377, 0.3121, 0.7832);
            direction.Unitize();
            var ray = new Line(point, point + direction * (box.Diagonal.Length + point.DistanceTo(box.Center) + 1));
            var hits = FaceMeshes.SelectMany(m => Intersect.Intersection.MeshLine(m, ray)).Select(p => point.DistanceTo(p)).OrderBy(d => d).ToList();
            if (hits.Count > 0 && hits[0] <= tolerance)
            {
                return !strictlyIn;
            }
            var crossings = hits.Where((d, i) => i == 0 || d - hits[i - 1] > RhinoMath.SqrtEpsilon).Count();
            return crossings % 2 == 1;
        }

        public override BoundingBox GetBoundingBox(Transform xform)
        {
            var box = BoundingBox.Empty;
            foreach (var f in m_faces) box.Union(f.Mesh.GetBoundingBox(xform));
            return box;
        }

        public override bool Transform(Transform xform)
        {
            foreach (var f in m_faces)
            {
                f.Mesh.Transform(xform);
                foreach (var c in f.Outline) c.Transform(xform);
            }
            return true;
        }

        public override GeometryBase Duplicate() => DuplicateBrep();

        public Brep DuplicateBrep()
        {
            var b = new Brep();
            b.m_faces.AddRange(m_faces.Select(f => f.Duplicate()));
            return b;
        }

        // One face that keeps the whole mesh (Rhino makes a face per mesh face).
        public static Brep CreateFromMesh(Mesh mesh, bool trimmedTriangles) => mesh == null || mesh.Faces.Count == 0 ? null : new Brep().AddFace(mesh.DuplicateMesh(), null);

        // One flat face per closed planar curve, meshed by ear clipping of its outline.
        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance) => CreatePlanarBreps(new[] { inputLoop }, tolerance);

        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops, double tolerance)
        {
            var r = new List<Brep>();
            foreach (var c in inputLoops ?? Enumerable.Empty<Curve>())
            {
                var mesh = c == null ? null : PlanarMesher.Cap(c, tolerance);
                if (mesh != null) r.Add(new Brep().AddFace(mesh, new[] { c.DuplicateCurve() }));
            }
            return r.Count > 0 ? r.ToArray() : null;
        }

        public static Brep[] CreatePipe(Curve rail, double radius, bool localBlending, PipeCapMode cap, bool fitRail, double absoluteTolerance, double angleToleranceRadians)
        {
            if (rail == null || radius <= 0)
            {
                return null;
            }
            var ts = Resample(rail, 8);
            var frames = TransportFrames(rail, ts);
            const int around = 24;
            var rings = frames.Select(f => Enumerable.Range(0, around).Select(j => f.PointAt(radius * Math.Cos(2 * Math.PI * j / around), radius * Math.Sin(2 * Math.PI * j / around))).ToArray()).ToList();
            var brep = new Brep().AddFace(Loft(rings, true), new Curve[] { rail.DuplicateCurve() });
            if (cap != PipeCapMode.None && !rail.IsClosed)
            {
                brep.AddFace(PlanarMesher.Cap(new PolylineCurve(rings[0].Concat(new[] { rings[0][0] })), absoluteTolerance), null);
                brep.AddFace(PlanarMesher.Cap(new PolylineCurve(rings[rings.Count - 1].Concat(new[] { rings[rings.Count - 1][0] })), absoluteTolerance), null);
            }
            return new[] { brep };
        }

        // Each station places the shape between the two rails by a similarity transform.
        public static Brep[] CreateFromSweep(Curve rail1, Curve rail2, Curve shape, bool closed, double tolerance)
        {
            if (rail1 == null || rail2 == null || shape == null)
            {
                return new Brep[0];
            }
            const int stations = 32;
            var shapeTs = Resample(shape, 4);
            var shapePts = shapeTs.Select(shape.PointAt).ToArray();
            var frame0 = SweepFrame(rail1.PointAtStart, rail2.PointAtStart, rail1.TangentAtStart, out var width0);
            var s0 = shape.PointAtStart;
            var s1 = shape.PointAtEnd;
            var sFrame = SweepFrame(s0, s1, frame0.ZAxis, out var shapeWidth);
            if (shapeWidth <= 0)
            {
                return new Brep[0];
            }
            var rings = new List<Point3d[]>();
            for (var i = 0; i <= stations; i++)
            {
                var s = (double)i / stations;
                rail1.NormalizedLengthParameter(s, out var t1);
                rail2.NormalizedLengthParameter(s, out var t2);
                var frame = SweepFrame(rail1.PointAt(t1), rail2.PointAt(t2), rail1.TangentAt(t1), out var width);
                var scale = width / shapeWidth;
                var xform = Geometry.Transform.PlaneToPlane(sFrame, frame) * Geometry.Transform.Scale(sFrame.Origin, scale);
                rings.Add(shapePts.Select(p => xform * p).ToArray());
            }
            return new[] { new Brep().AddFace(Loft(rings, false), new[] { rail1.DuplicateCurve(), rail2.DuplicateCurve(), shape.DuplicateCurve() }) };
        }

        private static Plane SweepFrame(Point3d a, Point3d b, Vector3d tangent, out double width)
        {
            var x = b - a;
            width = x.Length;
            var z = tangent - x * ((tangent * x) / Math.Max(x.SquareLength, 1e-300));
            if (!z.Unitize())
            {
                z.PerpendicularTo(x);
            }
            return new Plane(a, x, Vector3d.CrossProduct(z, x));
        }

        internal static double[] Resample(Curve curve, int minimumPerSpan)
        {
            var ts = curve.SampleParameters();
            if (curve.SamplesAreExact && ts.Length >= 2 && minimumPerSpan <= 1)
            {
                return ts;
            }
            var n = Math.Max(ts.Length - 1, minimumPerSpan);
            var r = new double[n + 1];
            for (var i = 0; i <= n; i++)
            {
                curve.NormalizedLengthParameter((double)i / n, out r[i]);
            }
            return r;
        }

        internal static List<Plane> TransportFrames(Curve rail, double[] ts)
        {
            var frames = new List<Plane>();
            var tan = rail.TangentAt(ts[0]);
            var x = new Vector3d();
            x.PerpendicularTo(tan);
            x.Unitize();
            foreach (var t in ts)
            {
                var nt = rail.TangentAt(t);
                x = Geometry.Transform.Rotation(tan, nt, Point3d.Origin) * x;
                x -= nt * (x * nt);
                x.Unitize();
                tan = nt;
                frames.Add(new Plane(rail.PointAt(t), x, Vector3d.CrossProduct(nt, x)));
            }
            return frames;
        }

        // Quads between consecutive rows of points; closedRows joins each row's last point to its first.
        internal static Mesh Loft(IList<Point3d[]> rows, bool closedRows)
        {
            var mesh = new Mesh();
            if (rows.Count < 2)
            {
                return mesh;
            }
            var n = rows[0].Length;
            foreach (var row in rows) mesh.Vertices.AddVertices(row);
            var m = closedRows ? n : n - 1;
            for (var i = 0; i < rows.Count - 1; i++)
            {
                for (var j = 0; j < m; j++)
                {
                    var j1 = (j + 1) % n;
                    mesh.Faces.AddFace(i * n + j, i * n + j1, (i + 1) * n + j1, (i + 1) * n + j);
                }
            }
            mesh.RebuildNormals();
            return mesh;
        }
    }

    public class BrepFaceList : IEnumerable<BrepFace>
    {
        private readonly Brep m_brep;

        internal BrepFaceList(Brep brep)
        {
            m_brep = brep;
        }

        public int Count => m_brep.m_faces.Count;

        public BrepFace this[int index] => new BrepFace(m_brep, index);

        public IEnumerator<BrepFace> GetEnumerator() => Enumerable.Range(0, Count).Select(i => this[i]).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepFace
    {
        private readonly Brep m_brep;

        internal BrepFace(Brep brep, int index)
        {
            m_brep = brep;
            FaceIndex = index;
        }

        public int FaceIndex { get; }

        public Brep Brep => m_brep;

        public Brep DuplicateFace(bool duplicateMeshes)
        {
            var b = new Brep();
            b.m_faces.Add(m_brep.m_faces[FaceIndex].Duplicate());
            return b;
        }

        // The axis is normal to every facet normal; the section is the least-squares circle of the
        // vertices projected across the axis; every vertex must lie within tolerance of that cylinder.
        public bool TryGetFiniteCylinder(out Cylinder cylinder, double tolerance)
        {
            cylinder = Cylinder.Unset;
            var mesh = m_brep.m_faces[FaceIndex].Mesh;
            var normals = Enumerable.Range(0, mesh.Faces.Count).Select(mesh.FaceNormalAt).ToList();
            var axis = Vector3d.Zero;
            foreach (var n in normals)
            {
                var c = Vector3d.CrossProduct(normals[0], n);
                if (c.Length > axis.Length) axis = c;
            }
            if (axis.Length < 0.05 || !axis.Unitize() || normals.Any(n => Math.Abs(n * axis) > 0.01))
            {
                return false;
            }
            var plane = new Plane(mesh.GetBoundingBox(true).Center, axis);
            var uv = mesh.Vertices.Select(v =>
            {
                plane.ClosestParameter(v, out var x, out var y);
                return (x, y, z: (v - plane.Origin) * axis);
            }).ToList();
            // x² + y² + D x + E y + F = 0 by normal equations.
            double sxx = 0, sxy = 0, syy = 0, sx = 0, sy = 0, sxr = 0, syr = 0, sr = 0;
            foreach (var (x, y, _) in uv)
            {
                var r = -(x * x + y * y);
                sxx += x * x; sxy += x * y; syy += y * y; sx += x; sy += y; sxr += x * r; syr += y * r; sr += r;
            }
            var m = new double[,] { { sxx, sxy, sx }, { sxy, syy, sy }, { sx, sy, uv.Count } };
            var det = Det(m, null, -1);
            if (Math.Abs(det) < 1e-300)
            {
                return false;
            }
            var rhs = new[] { sxr, syr, sr };
            double d = Det(m, rhs, 0) / det, e = Det(m, rhs, 1) / det, f = Det(m, rhs, 2) / det;
            double cx = -d / 2, cy = -e / 2, radius = Math.Sqrt(Math.Max(cx * cx + cy * cy - f, 0));
            if (radius <= 0 || uv.Any(p => Math.Abs(Math.Sqrt((p.x - cx) * (p.x - cx) + (p.y - cy) * (p.y - cy)) - radius) > tolerance))
            {
                return false;
            }
            var basePlane = plane;
            basePlane.Origin = plane.PointAt(cx, cy);
            cylinder = new Cylinder(new Circle(basePlane, radius)) { Height1 = uv.Min(p => p.z), Height2 = uv.Max(p => p.z) };
            return cylinder.IsFinite;
        }

        private static double Det(double[,] m, double[] column, int replaced)
        {
            double A(int i, int j) => j == replaced ? column[i] : m[i, j];
            return A(0, 0) * (A(1, 1) * A(2, 2) - A(1, 2) * A(2, 1)) - A(0, 1) * (A(1, 0) * A(2, 2) - A(1, 2) * A(2, 0)) + A(0, 2) * (A(1, 0) * A(2, 1) - A(1, 1) * A(2, 0));
        }
    }

    // Ear clipping of a closed planar outline, in the outline's own plane.
    internal static class PlanarMesher
    {
        internal static Mesh Cap(Curve loop, double tolerance)
        {
            if (loop == null || !loop.IsClosed || !loop.TryGetPlane(out var plane, Math.Max(tolerance, RhinoMath.SqrtEpsilon)))
            {
                return null;
            }
            var ts = loop.TryGetPolyline(out var pl) ? null : Brep.Resample(loop, 8);
            var pts = pl != null ? pl.ToList() : ts.Select(loop.PointAt).ToList();
            if (pts.Count > 1 && pts[0].DistanceTo(pts[pts.Count - 1]) <= RhinoMath.SqrtEpsilon) pts.RemoveAt(pts.Count - 1);
            if (pts.Count < 3)
            {
                return null;
            }
            var uv = pts.Select(p =>
            {
                plane.ClosestParameter(p, out var u, out var v);
                return new Point2d(u, v);
            }).ToList();
            var area = 0.0;
            for (var i = 0; i < uv.Count; i++) area += uv[i].X * uv[(i + 1) % uv.Count].Y - uv[(i + 1) % uv.Count].X * uv[i].Y;
            var idx = Enumerable.Range(0, uv.Count).ToList();
            if (area < 0) idx.Reverse();
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(pts);
            var guard = 0;
            while (idx.Count > 3 && guard++ < 10000)
            {
                var clipped = false;
                for (var k = 0; k < idx.Count; k++)
                {
                    int a = idx[(k + idx.Count - 1) % idx.Count], b = idx[k], c = idx[(k + 1) % idx.Count];
                    if (Cross(uv[a], uv[b], uv[c]) <= 0) continue;
                    var inside = false;
                    foreach (var o in idx)
                    {
                        if (o == a || o == b || o == c) continue;
                        if (Cross(uv[a], uv[b], uv[o]) >= 0 && Cross(uv[b], uv[c], uv[o]) >= 0 && Cross(uv[c], uv[a], uv[o]) >= 0)
                        {
                            inside = true;
                            break;
                        }
                    }
                    if (inside) continue;
                    mesh.Faces.AddFace(a, b, c);
                    idx.RemoveAt(k);
                    clipped = true;
                    break;
                }
                if (!clipped)
                {
                    mesh.Faces.AddFace(idx[0], idx[1], idx[2]);
                    idx.RemoveAt(1);
                }
            }
            if (idx.Count == 3) mesh.Faces.AddFace(idx[0], idx[1], idx[2]);
            if (area < 0) mesh.Flip(false, false, true);
            mesh.RebuildNormals();
            return mesh;
        }

        private static double Cross(Point2d a, Point2d b, Point2d c) => (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
    }

    [Serializable]
    public abstract class Surface : GeometryBase
    {
        public override ObjectType ObjectType => ObjectType.Surface;

        public abstract Interval Domain(int direction);

        public abstract Point3d PointAt(double u, double v);

        public virtual Vector3d NormalAt(double u, double v)
        {
            Interval du = Domain(0), dv = Domain(1);
            double hu = du.Length * 1e-6, hv = dv.Length * 1e-6;
            var su = PointAt(Math.Min(u + hu, du.Max), v) - PointAt(Math.Max(u - hu, du.Min), v);
            var sv = PointAt(u, Math.Min(v + hv, dv.Max)) - PointAt(u, Math.Max(v - hv, dv.Min));
            var n = Vector3d.CrossProduct(su, sv);
            n.Unitize();
            return n;
        }

        public virtual Curve IsoCurve(int direction, double constantParameter)
        {
            var d = Domain(direction);
            var pts = Enumerable.Range(0, 65).Select(i => direction == 0 ? PointAt(d.ParameterAt(i / 64.0), constantParameter) : PointAt(constantParameter, d.ParameterAt(i / 64.0)));
            return new PolylineCurve(pts);
        }

        internal virtual int GridCount(int direction) => 16;

        internal Mesh GridMesh()
        {
            int nu = GridCount(0), nv = GridCount(1);
            Interval du = Domain(0), dv = Domain(1);
            var rows = new List<Point3d[]>();
            for (var j = 0; j <= nv; j++)
            {
                rows.Add(Enumerable.Range(0, nu + 1).Select(i => PointAt(du.ParameterAt((double)i / nu), dv.ParameterAt((double)j / nv))).ToArray());
            }
            var mesh = Brep.Loft(rows, false);
            mesh.Vertices.CombineIdentical(true, true);
            mesh.Faces.CullDegenerateFaces();
            mesh.Compact();
            mesh.RebuildNormals();
            return mesh;
        }

        public virtual Brep ToBrep()
        {
            Interval du = Domain(0), dv = Domain(1);
            var outline = new[] { IsoCurve(0, dv.T0), IsoCurve(1, du.T1), IsoCurve(0, dv.T1), IsoCurve(1, du.T0) };
            return new Brep().AddFace(GridMesh(), outline);
        }

        public override BoundingBox GetBoundingBox(Transform xform) => GridMesh().GetBoundingBox(xform);
    }

    [Serializable]
    public class NurbsSurface : Surface
    {
        internal int m_degreeU, m_degreeV;
        internal ControlPoint[,] m_cv;
        internal double[] m_knotsU, m_knotsV;

        internal NurbsSurface(int degreeU, int degreeV, ControlPoint[,] points, double[] knotsU, double[] knotsV)
        {
            m_degreeU = degreeU;
            m_degreeV = degreeV;
            m_cv = points;
            m_knotsU = knotsU;
            m_knotsV = knotsV;
        }

        public int OrderU => m_degreeU + 1;
        public int OrderV => m_degreeV + 1;

        public override Interval Domain(int direction)
        {
            var k = direction == 0 ? m_knotsU : m_knotsV;
            var d = direction == 0 ? m_degreeU : m_degreeV;
            return new Interval(k[d - 1], k[k.Length - d]);
        }

        internal override int GridCount(int direction) => 8 * Math.Max(1, (direction == 0 ? m_cv.GetLength(0) - m_degreeU : m_cv.GetLength(1) - m_degreeV));

        // A curve made from one row of the control net evaluated at the constant parameter.
        public override Curve IsoCurve(int direction, double constantParameter)
        {
            var alongU = direction == 0;
            var n = m_cv.GetLength(alongU ? 0 : 1);
            var m = m_cv.GetLength(alongU ? 1 : 0);
            var degree = alongU ? m_degreeU : m_degreeV;
            var curve = new NurbsCurve(degree, n);
            for (var i = 0; i < n; i++)
            {
                var column = Enumerable.Range(0, m).Select(j => alongU ? m_cv[i, j] : m_cv[j, i]).ToArray();
                curve.m_cv[i] = Evaluate(column, alongU ? m_knotsV : m_knotsU, alongU ? m_degreeV : m_degreeU, constantParameter);
            }
            curve.m_knots = (alongU ? m_knotsU : m_knotsV).ToList();
            return curve;
        }

        public override Point3d PointAt(double u, double v)
        {
            var n = m_cv.GetLength(0);
            var row = new ControlPoint[n];
            for (var i = 0; i < n; i++)
            {
                row[i] = Evaluate(Enumerable.Range(0, m_cv.GetLength(1)).Select(j => m_cv[i, j]).ToArray(), m_knotsV, m_degreeV, v);
            }
            return Evaluate(row, m_knotsU, m_degreeU, u).Location;
        }

        // de Boor on homogeneous points; Rhino-style knots (count + degree - 1).
        internal static ControlPoint Evaluate(ControlPoint[] cv, double[] knots, int p, double t)
        {
            var n = cv.Length;
            var full = new double[knots.Length + 2];
            full[0] = knots[0];
            Array.Copy(knots, 0, full, 1, knots.Length);
            full[full.Length - 1] = knots[knots.Length - 1];
            t = RhinoMath.Clamp(t, full[p], full[n]);
            var k = p;
            while (k < n - 1 && t >= full[k + 1]) k++;
            var h = new double[p + 1, 4];
            for (var j = 0; j <= p; j++)
            {
                var c = cv[k - p + j];
                h[j, 0] = c.Location.X * c.Weight;
                h[j, 1] = c.Location.Y * c.Weight;
                h[j, 2] = c.Location.Z * c.Weight;
                h[j, 3] = c.Weight;
            }
            for (var r = 1; r <= p; r++)
            {
                for (var j = p; j >= r; j--)
                {
                    var i = k - p + j;
                    var den = full[i + p - r + 1] - full[i];
                    var a = den != 0 ? (t - full[i]) / den : 0;
                    for (var q = 0; q < 4; q++) h[j, q] = (1 - a) * h[j - 1, q] + a * h[j, q];
                }
            }
            var w = h[p, 3] != 0 ? h[p, 3] : 1;
            return new ControlPoint(new Point3d(h[p, 0] / w, h[p, 1] / w, h[p, 2] / w), h[p, 3]);
        }

        public override bool Transform(Transform xform)
        {
            for (var i = 0; i < m_cv.GetLength(0); i++)
            {
                for (var j = 0; j < m_cv.GetLength(1); j++) m_cv[i, j] = new ControlPoint(xform * m_cv[i, j].Location, m_cv[i, j].Weight);
            }
            return true;
        }

        public override GeometryBase Duplicate() => new NurbsSurface(m_degreeU, m_degreeV, (ControlPoint[,])m_cv.Clone(), (double[])m_knotsU.Clone(), (double[])m_knotsV.Clone());

        // Surface of revolution: the unit circle times a meridian half circle (u longitude, v latitude).
        internal static NurbsSurface CreateFromSphere(Sphere sphere)
        {
            var s2 = Math.Sqrt(0.5);
            var circle = new[] { (1.0, 0.0, 1.0), (1.0, 1.0, s2), (0.0, 1.0, 1.0), (-1.0, 1.0, s2), (-1.0, 0.0, 1.0), (-1.0, -1.0, s2), (0.0, -1.0, 1.0), (1.0, -1.0, s2), (1.0, 0.0, 1.0) };
            var meridian = new[] { (0.0, -1.0, 1.0), (1.0, -1.0, s2), (1.0, 0.0, 1.0), (1.0, 1.0, s2), (0.0, 1.0, 1.0) };
            var cv = new ControlPoint[9, 5];
            var pl = sphere.EquatorialPlane;
            var r = sphere.Radius;
            for (var i = 0; i < 9; i++)
            {
                for (var j = 0; j < 5; j++)
                {
                    var (cx, cy, cw) = circle[i];
                    var (mr, mz, mw) = meridian[j];
                    cv[i, j] = new ControlPoint(pl.PointAt(r * cx * mr, r * cy * mr, r * mz), cw * mw);
                }
            }
            var h = Math.PI / 2;
            var ku = new[] { 0, 0, h, h, 2 * h, 2 * h, 3 * h, 3 * h, 4 * h, 4 * h };
            var kv = new[] { -h, -h, 0, 0, h, h };
            return new NurbsSurface(2, 2, cv, ku, kv);
        }
    }

    [Serializable]
    public class Extrusion : Surface
    {
        private Curve m_profile;
        private Vector3d m_direction;
        private bool m_capped;

        public override ObjectType ObjectType => ObjectType.Extrusion;

        // The profile is moved along its plane's normal; caps need a closed profile.
        public static Extrusion Create(Curve planarCurve, double height, bool cap)
        {
            if (planarCurve == null || height == 0 || !planarCurve.TryGetPlane(out var plane, RhinoMath.SqrtEpsilon * 100))
            {
                return null;
            }
            return new Extrusion { m_profile = planarCurve.DuplicateCurve(), m_direction = plane.ZAxis * height, m_capped = cap && planarCurve.IsClosed };
        }

        public bool IsCappedAtBottom => m_capped;
        public bool IsCappedAtTop => m_capped;
        public Line PathLineCurve() => new Line(m_profile.PointAtStart, m_profile.PointAtStart + m_direction);

        public override Interval Domain(int direction) => direction == 0 ? m_profile.Domain : new Interval(0, m_direction.Length);

        public override Point3d PointAt(double u, double v)
        {
            var l = m_direction.Length;
            return m_profile.PointAt(u) + (l > 0 ? m_direction * (v / l) : Vector3d.Zero);
        }

        public override Brep ToBrep()
        {
            var ts = Brep.Resample(m_profile, 1);
            var bottom = ts.Select(m_profile.PointAt).ToArray();
            var top0 = m_profile.DuplicateCurve();
            top0.Translate(m_direction);
            var brep = new Brep();
            foreach (var piece in SplitAtKinks(bottom))
            {
                var lifted = piece.Select(p => p + m_direction).ToArray();
                brep.AddFace(Brep.Loft(new[] { piece, lifted }, false), new Curve[] { new PolylineCurve(piece), new PolylineCurve(lifted) });
            }
            if (m_capped)
            {
                var b = PlanarMesher.Cap(m_profile, RhinoMath.SqrtEpsilon);
                var t = PlanarMesher.Cap(top0, RhinoMath.SqrtEpsilon);
                if (b != null && t != null)
                {
                    var outward = m_direction;
                    if (b.FaceNormals.Count > 0 && (Vector3d)b.FaceNormals[0] * outward > 0) b.Flip(true, true, true);
                    if (t.FaceNormals.Count > 0 && (Vector3d)t.FaceNormals[0] * outward < 0) t.Flip(true, true, true);
                    brep.AddFace(b, new[] { m_profile.DuplicateCurve() }).AddFace(t, new[] { top0 });
                }
            }
            return brep;
        }

        // Runs of the profile between turns sharper than 30°, as Rhino splits kinky extrusion sides.
        private List<Point3d[]> SplitAtKinks(Point3d[] points)
        {
            var closed = m_profile.IsClosed && points.Length > 3;
            var n = closed ? points.Length - 1 : points.Length;
            var kinks = Enumerable.Range(0, n).Where(i => (closed || (i > 0 && i < n - 1))
                && Vector3d.VectorAngle(points[i] - points[(i + n - 1) % n], points[(i + 1) % n] - points[i]) > Math.PI / 6).ToList();
            if (kinks.Count == 0)
            {
                return new List<Point3d[]> { points };
            }
            var starts = closed ? kinks : new[] { 0 }.Concat(kinks).ToList();
            return starts.Select((from, j) =>
            {
                var to = j + 1 < starts.Count ? starts[j + 1] : closed ? starts[0] + n : n - 1;
                return Enumerable.Range(from, to - from + 1).Select(i => points[i % n]).ToArray();
            }).ToList();
        }

        public override bool Transform(Transform xform)
        {
            var start = m_profile.PointAtStart;
            var end = xform * (start + m_direction);
            m_profile.Transform(xform);
            m_direction = end - m_profile.PointAtStart;
            return true;
        }

        public override GeometryBase Duplicate() => new Extrusion { m_profile = m_profile.DuplicateCurve(), m_direction = m_direction, m_capped = m_capped };
    }

    [Serializable]
    public class RevSurface : Surface
    {
        private Curve m_curve;
        private Line m_axis;
        private Interval m_angle;

        public static RevSurface Create(Curve revoluteCurve, Line axisOfRevolution) => Create(revoluteCurve, axisOfRevolution, 0, 2 * Math.PI);

        // u is the angle about the axis, v the curve's parameter.
        public static RevSurface Create(Curve revoluteCurve, Line axisOfRevolution, double startAngleRadians, double endAngleRadians)
        {
            if (revoluteCurve == null || !(axisOfRevolution.Length > 0) || !(endAngleRadians > startAngleRadians))
            {
                return null;
            }
            return new RevSurface { m_curve = revoluteCurve.DuplicateCurve(), m_axis = axisOfRevolution, m_angle = new Interval(startAngleRadians, endAngleRadians) };
        }

        public override Interval Domain(int direction) => direction == 0 ? m_angle : m_curve.Domain;

        public override Point3d PointAt(double u, double v) => Geometry.Transform.Rotation(u, m_axis.Direction, m_axis.From) * m_curve.PointAt(v);

        internal override int GridCount(int direction) => direction == 0 ? Math.Max(4, (int)Math.Ceiling(48 * m_angle.Length / (2 * Math.PI))) : Math.Max(16, m_curve.SpanCount);

        public override bool Transform(Transform xform)
        {
            m_curve.Transform(xform);
            m_axis.Transform(xform);
            return true;
        }

        public override GeometryBase Duplicate() => new RevSurface { m_curve = m_curve.DuplicateCurve(), m_axis = m_axis, m_angle = m_angle };
    }

    [Serializable]
    public class SubD : GeometryBase
    {
        private Mesh m_control = new Mesh();

        public override ObjectType ObjectType => ObjectType.SubD;

        public static SubD CreateFromMesh(Mesh mesh) => mesh == null ? null : new SubD { m_control = mesh.DuplicateMesh() };

        public Brep ToBrep() => new Brep().AddFace(m_control.DuplicateMesh(), null);

        public override BoundingBox GetBoundingBox(Transform xform) => m_control.GetBoundingBox(xform);

        public override bool Transform(Transform xform) => m_control.Transform(xform);

        public override GeometryBase Duplicate() => new SubD { m_control = m_control.DuplicateMesh() };
    }

    public partial struct Sphere
    {
        public NurbsSurface ToNurbsSurface() => IsValid ? NurbsSurface.CreateFromSphere(this) : null;

        public Brep ToBrep() => ToNurbsSurface()?.ToBrep();
    }

    public partial struct Cylinder
    {
        public Brep ToBrep(bool capBottom, bool capTop)
        {
            if (!IsValid || !IsFinite)
            {
                return null;
            }
            var side = Mesh.CreateFromCylinder(this, 1, 32, false, false);
            var brep = new Brep().AddFace(side, new Curve[] { new ArcCurve(CircleAt(Height1)), new ArcCurve(CircleAt(Height2)) });
            if (capBottom)
            {
                var c = CircleAt(Height1);
                var m = PlanarMesher.Cap(new ArcCurve(c), 0);
                if (m != null && (Vector3d)m.FaceNormals[0] * Axis > 0) m.Flip(true, true, true);
                brep.AddFace(m, new Curve[] { new ArcCurve(c) });
            }
            if (capTop)
            {
                var c = CircleAt(Height2);
                var m = PlanarMesher.Cap(new ArcCurve(c), 0);
                if (m != null && (Vector3d)m.FaceNormals[0] * Axis < 0) m.Flip(true, true, true);
                brep.AddFace(m, new Curve[] { new ArcCurve(c) });
            }
            return brep;
        }
    }
}

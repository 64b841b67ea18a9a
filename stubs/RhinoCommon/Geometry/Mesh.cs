// Stand-in for RhinoCommon: Mesh with real vertices, faces, normals, colours, texture coordinates and
// topology; closest points, inside tests and ray hits are brute force over triangles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public class MeshPoint
    {
        public Mesh Mesh { get; internal set; }
        public int FaceIndex { get; internal set; }
        public double[] T { get; internal set; }
        public Point3d Point { get; internal set; }
    }

    public struct MeshThicknessMeasurement
    {
        public MeshThicknessMeasurement(int meshIndex, int vertexIndex, double thickness, Point3d point, Point3d oppositePoint)
        {
            MeshIndex = meshIndex;
            VertexIndex = vertexIndex;
            Thickness = thickness;
            Point = point;
            OppositePoint = oppositePoint;
        }

        public int MeshIndex { get; }
        public int VertexIndex { get; }
        public double Thickness { get; }
        public Point3d Point { get; }
        public Point3d OppositePoint { get; }
    }

    [Serializable]
    public partial class Mesh : GeometryBase
    {
        private int m_version;
        private int m_topologyVersion = -1;
        private MeshTopologyData m_topology;

        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            Normals = new MeshVertexNormalList(this);
            FaceNormals = new MeshFaceNormalList(this);
            VertexColors = new MeshVertexColorList(this);
            TextureCoordinates = new MeshTextureCoordinateList(this);
            TopologyVertices = new MeshTopologyVertexList(this);
            TopologyEdges = new MeshTopologyEdgeList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }
        public MeshFaceNormalList FaceNormals { get; }
        public MeshVertexColorList VertexColors { get; }
        public MeshTextureCoordinateList TextureCoordinates { get; }
        public MeshTopologyVertexList TopologyVertices { get; }
        public MeshTopologyEdgeList TopologyEdges { get; }

        public override ObjectType ObjectType => ObjectType.Mesh;

        internal void Touch() => m_version++;

        internal MeshTopologyData Topology
        {
            get
            {
                if (m_topology == null || m_topologyVersion != m_version)
                {
                    m_topology = new MeshTopologyData(this);
                    m_topologyVersion = m_version;
                }
                return m_topology;
            }
        }

        public override bool IsValid => Vertices.Count > 0 && Faces.Count > 0 && Faces.All(f => f.IsValid(Vertices.Count));

        public bool IsClosed
        {
            get
            {
                var t = Topology;
                return t.Edges.Count > 0 && t.EdgeFaces.All(f => f.Count == 2);
            }
        }

        /// <summary>
        /// The topologicalTest argument is ignored in this stub, and the result always comes from
        /// the same shared topology; in RhinoCommon it selects between a topological and a
        /// geometric test.
        /// </summary>
        public bool IsManifold(bool topologicalTest, out bool isOriented, out bool hasBoundary)
        {
            var t = Topology;
            hasBoundary = t.EdgeFaces.Any(f => f.Count == 1);
            isOriented = true;
            for (var e = 0; e < t.Edges.Count; e++)
            {
                if (t.EdgeFaces[e].Count != 2) continue;
                TopologyEdges.GetConnectedFaces(e, out var same);
                if (same[0] == same[1]) isOriented = false;
            }
            return t.EdgeFaces.All(f => f.Count <= 2);
        }

        /// <summary>
        /// Always false in this stub, whatever the mesh holds.
        /// </summary>
        public bool HasCachedTextures => false;

        internal Vector3d FaceNormalAt(int faceIndex)
        {
            var f = Faces[faceIndex];
            Point3d a = Vertices[f.A], b = Vertices[f.B], c = Vertices[f.C], d = Vertices[f.D];
            var n = f.IsTriangle ? Vector3d.CrossProduct(b - a, c - a) : Vector3d.CrossProduct(c - a, d - b);
            n.Unitize();
            return n;
        }

        public override BoundingBox GetBoundingBox(Transform xform)
        {
            return new BoundingBox(Vertices.Select(v => (Point3d)v), xform);
        }

        public override bool Transform(Transform xform)
        {
            for (var i = 0; i < Vertices.Count; i++) Vertices.m_items[i] = (Point3f)(xform * (Point3d)Vertices.m_items[i]);
            Touch();
            var linear = xform;
            linear.M03 = linear.M13 = linear.M23 = 0;
            var normalXform = linear.TryGetInverse(out var inv) ? inv.Transpose() : linear;
            for (var i = 0; i < Normals.Count; i++)
            {
                var n = normalXform * (Vector3d)Normals.m_items[i];
                n.Unitize();
                Normals.m_items[i] = (Vector3f)n;
            }
            if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
            return true;
        }

        public override GeometryBase Duplicate() => DuplicateMesh();

        public Mesh DuplicateMesh()
        {
            var m = new Mesh();
            m.Vertices.m_items.AddRange(Vertices.m_items);
            m.Vertices.UseDoublePrecisionVertices = Vertices.UseDoublePrecisionVertices;
            m.Faces.m_items.AddRange(Faces.m_items);
            m.Normals.m_items.AddRange(Normals.m_items);
            m.FaceNormals.m_items.AddRange(FaceNormals.m_items);
            m.VertexColors.m_items.AddRange(VertexColors.m_items);
            m.TextureCoordinates.m_items.AddRange(TextureCoordinates.m_items);
            return m;
        }

        public void Append(Mesh other)
        {
            if (other == null || other.Vertices.Count == 0)
            {
                return;
            }
            int v0 = Vertices.Count, f0 = Faces.Count;
            var hadNormals = Normals.Count == v0 && v0 > 0;
            var otherNormals = other.Normals.Count == other.Vertices.Count;
            var colors = (VertexColors.Count == v0 || v0 == 0) && other.VertexColors.Count == other.Vertices.Count;
            var uv = (TextureCoordinates.Count == v0 || v0 == 0) && other.TextureCoordinates.Count == other.Vertices.Count;
            var faceNormals = FaceNormals.Count == f0 && other.FaceNormals.Count == other.Faces.Count;
            Vertices.m_items.AddRange(other.Vertices.m_items);
            Faces.m_items.AddRange(other.Faces.m_items.Select(f => new MeshFace(f.A + v0, f.B + v0, f.C + v0, f.D + v0)));
            if ((hadNormals || v0 == 0) && otherNormals) Normals.m_items.AddRange(other.Normals.m_items);
            else if (hadNormals || otherNormals) Normals.ComputeNormals();
            else Normals.m_items.Clear();
            if (colors) VertexColors.m_items.AddRange(other.VertexColors.m_items);
            else VertexColors.m_items.Clear();
            if (uv) TextureCoordinates.m_items.AddRange(other.TextureCoordinates.m_items);
            else TextureCoordinates.m_items.Clear();
            if (faceNormals) FaceNormals.m_items.AddRange(other.FaceNormals.m_items);
            else if (FaceNormals.Count > 0 || other.FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
            Touch();
        }

        public void Append(IEnumerable<Mesh> meshes)
        {
            foreach (var m in meshes) Append(m);
        }

        // Keeps the listed vertices (old indices), map sends every old index to its new one.
        internal void KeepVertices(List<int> keep, int[] map)
        {
            List<T> Pick<T>(List<T> items) => items.Count == Vertices.Count ? keep.Select(i => items[i]).ToList() : items;
            Normals.m_items = Pick(Normals.m_items);
            VertexColors.m_items = Pick(VertexColors.m_items);
            TextureCoordinates.m_items = Pick(TextureCoordinates.m_items);
            Vertices.m_items = keep.Select(i => Vertices.m_items[i]).ToList();
            Faces.m_items = Faces.m_items.Select(f => new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D])).ToList();
            Touch();
        }

        public bool Compact()
        {
            var used = new bool[Vertices.Count];
            var valid = Faces.m_items.Where(f => f.IsValid(Vertices.Count)).ToList();
            if (valid.Count != Faces.Count)
            {
                if (FaceNormals.Count == Faces.Count)
                {
                    FaceNormals.m_items = FaceNormals.m_items.Where((n, i) => Faces.m_items[i].IsValid(Vertices.Count)).ToList();
                }
                Faces.m_items = valid;
            }
            foreach (var f in valid)
            {
                used[f.A] = used[f.B] = used[f.C] = used[f.D] = true;
            }
            var keep = Enumerable.Range(0, used.Length).Where(i => used[i]).ToList();
            var map = new int[used.Length];
            for (var i = 0; i < keep.Count; i++) map[keep[i]] = i;
            KeepVertices(keep, map);
            return true;
        }

        public void RebuildNormals()
        {
            FaceNormals.ComputeFaceNormals();
            Normals.ComputeNormals();
        }

        public void Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
        {
            if (vertexNormals) Normals.Flip();
            if (faceNormals)
            {
                for (var i = 0; i < FaceNormals.Count; i++) FaceNormals.m_items[i] = -FaceNormals.m_items[i];
            }
            if (faceOrientation)
            {
                Faces.m_items = Faces.m_items.Select(f => f.Flip()).ToList();
                Touch();
            }
        }

        // Breadth-first over shared edges: each face is turned to agree with the face it was reached from;
        // then a closed piece is turned outward and an open one keeps the orientation most faces had.
        public int UnifyNormals()
        {
            var t = Topology;
            var visited = new bool[Faces.Count];
            var original = Faces.m_items.ToArray();
            for (var seed = 0; seed < Faces.Count; seed++)
            {
                if (visited[seed]) continue;
                visited[seed] = true;
                var queue = new Queue<int>();
                var component = new List<int>();
                var closed = true;
                queue.Enqueue(seed);
                while (queue.Count > 0)
                {
                    var fi = queue.Dequeue();
                    component.Add(fi);
                    foreach (var e in t.FaceEdges[fi])
                    {
                        if (t.EdgeFaces[e].Count != 2) closed = false;
                        var dir = EdgeDirection(fi, t.Edges[e]);
                        foreach (var g in t.EdgeFaces[e])
                        {
                            if (visited[g]) continue;
                            visited[g] = true;
                            if (EdgeDirection(g, t.Edges[e]) == dir) Faces.m_items[g] = Faces.m_items[g].Flip();
                            queue.Enqueue(g);
                        }
                    }
                }
                bool turn;
                if (closed)
                {
                    var volume = 0.0;
                    foreach (var fi in component)
                    {
                        var f = Faces.m_items[fi];
                        Vector3d a = (Vector3d)(Point3d)Vertices[f.A], b = (Vector3d)(Point3d)Vertices[f.B], c = (Vector3d)(Point3d)Vertices[f.C];
                        volume += a * Vector3d.CrossProduct(b, c);
                        if (f.IsQuad) volume += a * Vector3d.CrossProduct(c, (Point3d)Vertices[f.D] - Point3d.Origin);
                    }
                    turn = volume < 0;
                }
                else
                {
                    turn = component.Count(fi => Faces.m_items[fi] != original[fi]) * 2 > component.Count;
                }
                if (turn)
                {
                    foreach (var fi in component) Faces.m_items[fi] = Faces.m_items[fi].Flip();
                }
            }
            var flipped = Enumerable.Range(0, Faces.Count).Count(i => Faces.m_items[i] != original[i]);
            if (flipped > 0)
            {
                Touch();
                if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
                if (Normals.Count > 0) Normals.ComputeNormals();
            }
            return flipped;
        }

        private int EdgeDirection(int faceIndex, IndexPair edge)
        {
            var f = Faces.m_items[faceIndex];
            var n = f.IsTriangle ? 3 : 4;
            var map = Topology.VertexToTopo;
            for (var k = 0; k < n; k++)
            {
                int a = map[f[k]], b = map[f[(k + 1) % n]];
                if (a == edge.I && b == edge.J) return 1;
                if (a == edge.J && b == edge.I) return -1;
            }
            return 0;
        }

        public Mesh[] ExplodeAtUnweldedEdges()
        {
            var parent = Enumerable.Range(0, Vertices.Count).ToArray();
            int Find(int x)
            {
                while (parent[x] != x) x = parent[x] = parent[parent[x]];
                return x;
            }
            foreach (var f in Faces.m_items)
            {
                parent[Find(f.B)] = Find(f.A);
                parent[Find(f.C)] = Find(f.A);
                parent[Find(f.D)] = Find(f.A);
            }
            var groups = new Dictionary<int, List<int>>();
            for (var i = 0; i < Faces.Count; i++)
            {
                var root = Find(Faces.m_items[i].A);
                if (!groups.TryGetValue(root, out var list)) groups[root] = list = new List<int>();
                list.Add(i);
            }
            return groups.Values.Select(SubMesh).ToArray();
        }

        internal Mesh SubMesh(IEnumerable<int> faceIndices)
        {
            var m = new Mesh();
            var map = new Dictionary<int, int>();
            var normals = Normals.Count == Vertices.Count;
            var colors = VertexColors.Count == Vertices.Count;
            var uv = TextureCoordinates.Count == Vertices.Count;
            int Map(int v)
            {
                if (map.TryGetValue(v, out var n)) return n;
                n = m.Vertices.Add(Vertices[v]);
                if (normals) m.Normals.Add(Normals[v]);
                if (colors) m.VertexColors.Add(VertexColors[v]);
                if (uv) m.TextureCoordinates.Add(TextureCoordinates[v]);
                map[v] = n;
                return n;
            }
            foreach (var i in faceIndices)
            {
                var f = Faces[i];
                m.Faces.AddFace(new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D)));
                if (FaceNormals.Count == Faces.Count) m.FaceNormals.AddFaceNormal(FaceNormals[i]);
            }
            return m;
        }

        internal IEnumerable<(int face, Point3d a, Point3d b, Point3d c, int[] corners)> Triangles()
        {
            for (var i = 0; i < Faces.Count; i++)
            {
                var f = Faces.m_items[i];
                if (!f.IsValid(Vertices.Count)) continue;
                yield return (i, Vertices[f.A], Vertices[f.B], Vertices[f.C], new[] { 0, 1, 2 });
                if (f.IsQuad) yield return (i, Vertices[f.A], Vertices[f.C], Vertices[f.D], new[] { 0, 2, 3 });
            }
        }

        internal static Point3d ClosestOnTriangle(Point3d p, Point3d a, Point3d b, Point3d c, out double u, out double v, out double w)
        {
            Vector3d ab = b - a, ac = c - a, ap = p - a;
            double d1 = ab * ap, d2 = ac * ap;
            if (d1 <= 0 && d2 <= 0) { u = 1; v = 0; w = 0; return a; }
            var bp = p - b;
            double d3 = ab * bp, d4 = ac * bp;
            if (d3 >= 0 && d4 <= d3) { u = 0; v = 1; w = 0; return b; }
            var vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0)
            {
                var t = d1 / (d1 - d3);
                u = 1 - t; v = t; w = 0;
                return a + ab * t;
            }
            var cp = p - c;
            double d5 = ab * cp, d6 = ac * cp;
            if (d6 >= 0 && d5 <= d6) { u = 0; v = 0; w = 1; return c; }
            var vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0)
            {
                var t = d2 / (d2 - d6);
                u = 1 - t; v = 0; w = t;
                return a + ac * t;
            }
            var va = d3 * d6 - d5 * d4;
            if (va <= 0 && (d4 - d3) >= 0 && (d5 - d6) >= 0)
            {
                var t = (d4 - d3) / ((d4 - d3) + (d5 - d6));
                u = 0; v = 1 - t; w = t;
                return b + (c - b) * t;
            }
            var denom = 1.0 / (va + vb + vc);
            v = vb * denom;
            w = vc * denom;
            u = 1 - v - w;
            return a + ab * v + ac * w;
        }

        // Moller-Trumbore; returns the ray parameter or NaN.
        internal static double RayTriangle(Point3d origin, Vector3d dir, Point3d a, Point3d b, Point3d c)
        {
            Vector3d e1 = b - a, e2 = c - a;
            var p = Vector3d.CrossProduct(dir, e2);
            var det = e1 * p;
            if (Math.Abs(det) < 1e-20) return double.NaN;
            var inv = 1.0 / det;
            var s = origin - a;
            var u = (s * p) * inv;
            if (u < -1e-12 || u > 1 + 1e-12) return double.NaN;
            var q = Vector3d.CrossProduct(s, e1);
            var v = (dir * q) * inv;
            if (v < -1e-12 || u + v > 1 + 1e-12) return double.NaN;
            return (e2 * q) * inv;
        }

        public MeshPoint ClosestMeshPoint(Point3d testPoint, double maximumDistance)
        {
            MeshPoint best = null;
            var bestD = double.MaxValue;
            foreach (var (face, a, b, c, corners) in Triangles())
            {
                var q = ClosestOnTriangle(testPoint, a, b, c, out var u, out var v, out var w);
                var d = q.DistanceTo(testPoint);
                if (d >= bestD) continue;
                bestD = d;
                var t = new double[4];
                t[corners[0]] += u;
                t[corners[1]] += v;
                t[corners[2]] += w;
                if (Faces[face].IsTriangle)
                {
                    t[3] = 0;
                }
                best = new MeshPoint { Mesh = this, FaceIndex = face, T = t, Point = q };
            }
            if (best == null || (maximumDistance > 0 && bestD > maximumDistance))
            {
                return null;
            }
            return best;
        }

        public Point3d ClosestPoint(Point3d testPoint)
        {
            var mp = ClosestMeshPoint(testPoint, 0);
            return mp?.Point ?? Point3d.Unset;
        }

        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, double maximumDistance)
        {
            var mp = ClosestMeshPoint(testPoint, maximumDistance);
            pointOnMesh = mp?.Point ?? Point3d.Unset;
            return mp?.FaceIndex ?? -1;
        }

        public int ClosestPoint(Point3d testPoint, out Point3d pointOnMesh, out Vector3d normalAtPoint, double maximumDistance)
        {
            var mp = ClosestMeshPoint(testPoint, maximumDistance);
            pointOnMesh = mp?.Point ?? Point3d.Unset;
            normalAtPoint = mp != null ? NormalAt(mp) : Vector3d.Unset;
            return mp?.FaceIndex ?? -1;
        }

        public Point3d PointAt(MeshPoint meshPoint) => PointAt(meshPoint.FaceIndex, meshPoint.T[0], meshPoint.T[1], meshPoint.T[2], meshPoint.T[3]);

        public Point3d PointAt(int faceIndex, double t0, double t1, double t2, double t3)
        {
            var f = Faces[faceIndex];
            var p = (Point3d)Vertices[f.A] * t0 + (Point3d)Vertices[f.B] * t1 + (Point3d)Vertices[f.C] * t2;
            return f.IsQuad ? p + (Point3d)Vertices[f.D] * t3 : p;
        }

        public Vector3d NormalAt(MeshPoint meshPoint) => NormalAt(meshPoint.FaceIndex, meshPoint.T[0], meshPoint.T[1], meshPoint.T[2], meshPoint.T[3]);

        public Vector3d NormalAt(int faceIndex, double t0, double t1, double t2, double t3)
        {
            if (Normals.Count != Vertices.Count)
            {
                Normals.ComputeNormals();
            }
            var f = Faces[faceIndex];
            var n = (Vector3d)Normals[f.A] * t0 + (Vector3d)Normals[f.B] * t1 + (Vector3d)Normals[f.C] * t2;
            if (f.IsQuad) n += (Vector3d)Normals[f.D] * t3;
            n.Unitize();
            return n;
        }

        public Color ColorAt(MeshPoint meshPoint) => ColorAt(meshPoint.FaceIndex, meshPoint.T[0], meshPoint.T[1], meshPoint.T[2], meshPoint.T[3]);

        public Color ColorAt(int faceIndex, double t0, double t1, double t2, double t3)
        {
            if (VertexColors.Count != Vertices.Count)
            {
                return Color.Transparent;
            }
            var f = Faces[faceIndex];
            var idx = new[] { f.A, f.B, f.C, f.D };
            var w = new[] { t0, t1, t2, f.IsQuad ? t3 : 0 };
            double a = 0, r = 0, g = 0, b = 0;
            for (var i = 0; i < 4; i++)
            {
                var c = VertexColors[idx[i]];
                a += c.A * w[i];
                r += c.R * w[i];
                g += c.G * w[i];
                b += c.B * w[i];
            }
            int Clamp(double x) => (int)Math.Round(RhinoMath.Clamp(x, 0, 255));
            return Color.FromArgb(Clamp(a), Clamp(r), Clamp(g), Clamp(b));
        }

        // Parity of ray crossings, voted over three skew directions.
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            if (!IsClosed)
            {
                return false;
            }
            var mp = ClosestMeshPoint(point, 0);
            if (mp != null && mp.Point.DistanceTo(point) <= Math.Max(tolerance, RhinoMath.ZeroTolerance))
            {
                return !strictlyIn;
            }
            var dirs = new[] { new Vector3d(0.5773, 0.5774, 0.5775), new Vector3d(-0.31, 0.83, -0.46), new Vector3d(0.72, -0.19, -0.67) };
            var votes = 0;
            foreach (var dir in dirs)
            {
                var hits = 0;
                foreach (var (_, a, b, c, _) in Triangles())
                {
                    var t = RayTriangle(point, dir, a, b, c);
                    if (!double.IsNaN(t) && t > 0) hits++;
                }
                if (hits % 2 == 1) votes++;
            }
            return votes >= 2;
        }

        /// <summary>
        /// The coordinateSystem argument is ignored here. The X, Y and Z flags always act on
        /// world-coordinate offsets, whereas RhinoCommon applies them in the chosen coordinate
        /// system.
        /// </summary>
        public bool Smooth(double smoothFactor, bool bXSmooth, bool bYSmooth, bool bZSmooth, bool bFixBoundaries, SmoothingCoordinateSystem coordinateSystem)
        {
            var t = Topology;
            var n = t.TopoPoints.Count;
            var neighbours = new List<int>[n];
            var boundary = new bool[n];
            for (var i = 0; i < n; i++) neighbours[i] = new List<int>();
            for (var e = 0; e < t.Edges.Count; e++)
            {
                var ed = t.Edges[e];
                neighbours[ed.I].Add(ed.J);
                neighbours[ed.J].Add(ed.I);
                if (t.EdgeFaces[e].Count < 2) boundary[ed.I] = boundary[ed.J] = true;
            }
            var moved = new Point3d[n];
            for (var i = 0; i < n; i++)
            {
                Point3d p = t.TopoPoints[i];
                moved[i] = p;
                if (neighbours[i].Count == 0 || (bFixBoundaries && boundary[i])) continue;
                var avg = new Point3d();
                foreach (var j in neighbours[i]) avg += (Point3d)t.TopoPoints[j];
                avg /= neighbours[i].Count;
                var d = avg - p;
                moved[i] = new Point3d(
                    p.X + (bXSmooth ? smoothFactor * d.X : 0),
                    p.Y + (bYSmooth ? smoothFactor * d.Y : 0),
                    p.Z + (bZSmooth ? smoothFactor * d.Z : 0));
            }
            var map = t.VertexToTopo;
            for (var v = 0; v < Vertices.Count; v++) Vertices.m_items[v] = (Point3f)moved[map[v]];
            Touch();
            if (Normals.Count > 0) Normals.ComputeNormals();
            if (FaceNormals.Count > 0) FaceNormals.ComputeFaceNormals();
            return true;
        }

        public static Mesh CreateFromBox(Box box, int xCount, int yCount, int zCount)
        {
            if (!box.IsValid)
            {
                return null;
            }
            int nx = Math.Max(1, xCount), ny = Math.Max(1, yCount), nz = Math.Max(1, zCount);
            var mesh = new Mesh();
            var index = new Dictionary<(int, int, int), int>();
            int V(int i, int j, int k)
            {
                if (!index.TryGetValue((i, j, k), out var v))
                {
                    v = mesh.Vertices.Add(box.PointAt((double)i / nx, (double)j / ny, (double)k / nz));
                    index[(i, j, k)] = v;
                }
                return v;
            }
            for (var i = 0; i < nx; i++)
            {
                for (var j = 0; j < ny; j++)
                {
                    mesh.Faces.AddFace(V(i, j, 0), V(i, j + 1, 0), V(i + 1, j + 1, 0), V(i + 1, j, 0));
                    mesh.Faces.AddFace(V(i, j, nz), V(i + 1, j, nz), V(i + 1, j + 1, nz), V(i, j + 1, nz));
                }
            }
            for (var i = 0; i < nx; i++)
            {
                for (var k = 0; k < nz; k++)
                {
                    mesh.Faces.AddFace(V(i, 0, k), V(i + 1, 0, k), V(i + 1, 0, k + 1), V(i, 0, k + 1));
                    mesh.Faces.AddFace(V(i, ny, k), V(i, ny, k + 1), V(i + 1, ny, k + 1), V(i + 1, ny, k));
                }
            }
            for (var j = 0; j < ny; j++)
            {
                for (var k = 0; k < nz; k++)
                {
                    mesh.Faces.AddFace(V(0, j, k), V(0, j, k + 1), V(0, j + 1, k + 1), V(0, j + 1, k));
                    mesh.Faces.AddFace(V(nx, j, k), V(nx, j + 1, k), V(nx, j + 1, k + 1), V(nx, j, k + 1));
                }
            }
            mesh.RebuildNormals();
            return mesh;
        }

        public static Mesh CreateFromBox(BoundingBox box, int xCount, int yCount, int zCount) => CreateFromBox(new Box(box), xCount, yCount, zCount);

        public static Mesh CreateFromCylinder(Cylinder cylinder, int vertical, int around) => CreateFromCylinder(cylinder, vertical, around, true, true);

        public static Mesh CreateFromCylinder(Cylinder cylinder, int vertical, int around, bool capBottom, bool capTop)
        {
            if (!cylinder.IsValid)
            {
                return null;
            }
            int nv = Math.Max(1, vertical), na = Math.Max(3, around);
            var mesh = new Mesh();
            var plane = cylinder.BasePlane;
            for (var i = 0; i <= nv; i++)
            {
                var h = cylinder.Height1 + (cylinder.Height2 - cylinder.Height1) * i / nv;
                for (var j = 0; j < na; j++)
                {
                    var a = 2 * Math.PI * j / na;
                    mesh.Vertices.Add(plane.PointAt(cylinder.Radius * Math.Cos(a), cylinder.Radius * Math.Sin(a), h));
                }
            }
            for (var i = 0; i < nv; i++)
            {
                for (var j = 0; j < na; j++)
                {
                    var j1 = (j + 1) % na;
                    mesh.Faces.AddFace(i * na + j, i * na + j1, (i + 1) * na + j1, (i + 1) * na + j);
                }
            }
            if (capBottom)
            {
                var c = mesh.Vertices.Add(plane.PointAt(0, 0, cylinder.Height1));
                for (var j = 0; j < na; j++) mesh.Faces.AddFace(c, (j + 1) % na, j);
            }
            if (capTop)
            {
                var c = mesh.Vertices.Add(plane.PointAt(0, 0, cylinder.Height2));
                var top = nv * na;
                for (var j = 0; j < na; j++) mesh.Faces.AddFace(c, top + j, top + (j + 1) % na);
            }
            mesh.RebuildNormals();
            return mesh;
        }

        public static Mesh CreateIcoSphere(Sphere sphere, int subdivisions)
        {
            if (!sphere.IsValid)
            {
                return null;
            }
            var g = (1 + Math.Sqrt(5)) / 2;
            var dirs = new List<Vector3d>
            {
                new Vector3d(-1, g, 0), new Vector3d(1, g, 0), new Vector3d(-1, -g, 0), new Vector3d(1, -g, 0),
                new Vector3d(0, -1, g), new Vector3d(0, 1, g), new Vector3d(0, -1, -g), new Vector3d(0, 1, -g),
                new Vector3d(g, 0, -1), new Vector3d(g, 0, 1), new Vector3d(-g, 0, -1), new Vector3d(-g, 0, 1)
            };
            var faces = new List<int[]>
            {
                new[] { 0, 11, 5 }, new[] { 0, 5, 1 }, new[] { 0, 1, 7 }, new[] { 0, 7, 10 }, new[] { 0, 10, 11 },
                new[] { 1, 5, 9 }, new[] { 5, 11, 4 }, new[] { 11, 10, 2 }, new[] { 10, 7, 6 }, new[] { 7, 1, 8 },
                new[] { 3, 9, 4 }, new[] { 3, 4, 2 }, new[] { 3, 2, 6 }, new[] { 3, 6, 8 }, new[] { 3, 8, 9 },
                new[] { 4, 9, 5 }, new[] { 2, 4, 11 }, new[] { 6, 2, 10 }, new[] { 8, 6, 7 }, new[] { 9, 8, 1 }
            };
            for (var i = 0; i < dirs.Count; i++)
            {
                var d = dirs[i];
                d.Unitize();
                dirs[i] = d;
            }
            for (var s = 0; s < Math.Max(0, subdivisions); s++)
            {
                var mid = new Dictionary<long, int>();
                int Mid(int a, int b)
                {
                    var key = MeshTopologyData.Key(a, b);
                    if (mid.TryGetValue(key, out var m)) return m;
                    var d = dirs[a] + dirs[b];
                    d.Unitize();
                    dirs.Add(d);
                    mid[key] = dirs.Count - 1;
                    return dirs.Count - 1;
                }
                var next = new List<int[]>();
                foreach (var f in faces)
                {
                    int ab = Mid(f[0], f[1]), bc = Mid(f[1], f[2]), ca = Mid(f[2], f[0]);
                    next.Add(new[] { f[0], ab, ca });
                    next.Add(new[] { f[1], bc, ab });
                    next.Add(new[] { f[2], ca, bc });
                    next.Add(new[] { ab, bc, ca });
                }
                faces = next;
            }
            var mesh = new Mesh();
            var pl = sphere.EquatorialPlane;
            foreach (var d in dirs) mesh.Vertices.Add(pl.PointAt(d.X * sphere.Radius, d.Y * sphere.Radius, d.Z * sphere.Radius));
            foreach (var f in faces) mesh.Faces.AddFace(f[0], f[1], f[2]);
            foreach (var d in dirs)
            {
                var n = pl.XAxis * d.X + pl.YAxis * d.Y + pl.ZAxis * d.Z;
                mesh.Normals.Add(n);
            }
            mesh.FaceNormals.ComputeFaceNormals();
            return mesh;
        }
    }
}

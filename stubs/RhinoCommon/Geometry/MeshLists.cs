// Stand-in for RhinoCommon: mesh faces and the per-vertex / per-face lists of a Mesh, plain data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Rhino.Geometry
{
    [Serializable]
    public struct MeshFace : IEquatable<MeshFace>
    {
        public MeshFace(int a, int b, int c) : this(a, b, c, c)
        {
        }

        public MeshFace(int a, int b, int c, int d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }

        public static MeshFace Unset => new MeshFace(-1, -1, -1, -1);

        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;

        public int this[int index]
        {
            get => index == 0 ? A : index == 1 ? B : index == 2 ? C : D;
            set
            {
                if (index == 0) A = value;
                else if (index == 1) B = value;
                else if (index == 2) C = value;
                else D = value;
            }
        }

        public bool IsValid() => A >= 0 && B >= 0 && C >= 0 && D >= 0 && A != B && B != C && A != C && (IsTriangle || (D != A && D != B));

        public bool IsValid(int vertexCount) => IsValid() && A < vertexCount && B < vertexCount && C < vertexCount && D < vertexCount;

        public MeshFace Flip() => IsTriangle ? new MeshFace(A, C, B) : new MeshFace(A, D, C, B);

        public void Set(int a, int b, int c) => this = new MeshFace(a, b, c);

        public void Set(int a, int b, int c, int d) => this = new MeshFace(a, b, c, d);

        public static bool operator ==(MeshFace a, MeshFace b) => a.A == b.A && a.B == b.B && a.C == b.C && a.D == b.D;
        public static bool operator !=(MeshFace a, MeshFace b) => !(a == b);

        public bool Equals(MeshFace other) => this == other;
        public override bool Equals(object obj) => obj is MeshFace f && this == f;
        public override int GetHashCode() => A ^ (B << 8) ^ (C << 16) ^ (D << 24);
        public override string ToString() => IsTriangle ? $"T({A}, {B}, {C})" : $"Q({A}, {B}, {C}, {D})";
    }

    public enum SmoothingCoordinateSystem
    {
        World = 0,
        Object = 1,
        CPlane = 2
    }
}

namespace Rhino.Geometry.Collections
{
    public abstract class MeshListBase<T> : IEnumerable<T>
    {
        internal readonly Mesh m_mesh;
        internal List<T> m_items = new List<T>();

        internal MeshListBase(Mesh mesh)
        {
            m_mesh = mesh;
        }

        public int Count => m_items.Count;

        public int Capacity
        {
            get => m_items.Capacity;
            set => m_items.Capacity = Math.Max(value, m_items.Count);
        }

        public T this[int index]
        {
            get => m_items[index];
            set
            {
                m_items[index] = value;
                Changed();
            }
        }

        internal virtual void Changed()
        {
        }

        internal int AddItem(T item)
        {
            m_items.Add(item);
            Changed();
            return m_items.Count - 1;
        }

        public void Clear()
        {
            m_items.Clear();
            Changed();
        }

        public void Destroy() => Clear();

        public IEnumerator<T> GetEnumerator() => m_items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => m_items.GetEnumerator();
    }

    public class MeshVertexList : MeshListBase<Point3f>
    {
        internal MeshVertexList(Mesh mesh) : base(mesh)
        {
        }

        internal override void Changed() => m_mesh.Touch();

        /// <summary>
        /// This flag is stored but nothing in this stub reads it, so every vertex is kept as a
        /// float and double inputs lose precision. In RhinoCommon, setting it to true makes the
        /// mesh keep double-precision vertices.
        /// </summary>
        public bool UseDoublePrecisionVertices { get; set; }

        public int Add(float x, float y, float z) => AddItem(new Point3f(x, y, z));
        public int Add(double x, double y, double z) => AddItem(new Point3f((float)x, (float)y, (float)z));
        public int Add(Point3f vertex) => AddItem(vertex);
        public int Add(Point3d vertex) => AddItem((Point3f)vertex);

        public void AddVertices(IEnumerable<Point3d> vertices)
        {
            m_items.AddRange(vertices.Select(p => (Point3f)p));
            Changed();
        }

        public void AddVertices(IEnumerable<Point3f> vertices)
        {
            m_items.AddRange(vertices);
            Changed();
        }

        public bool SetVertex(int index, Point3f vertex)
        {
            this[index] = vertex;
            return true;
        }

        public bool SetVertex(int index, Point3d vertex) => SetVertex(index, (Point3f)vertex);
        public bool SetVertex(int index, double x, double y, double z) => SetVertex(index, new Point3f((float)x, (float)y, (float)z));
        public bool SetVertex(int index, float x, float y, float z) => SetVertex(index, new Point3f(x, y, z));

        public Point3d Point3dAt(int index) => m_items[index];
        public Point3d[] ToPoint3dArray() => m_items.Select(p => (Point3d)p).ToArray();
        public Point3f[] ToPoint3fArray() => m_items.ToArray();

        public float[] ToFloatArray() => m_items.SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();

        public int[] GetVertexFaces(int vertexIndex)
        {
            var r = new List<int>();
            for (var i = 0; i < m_mesh.Faces.Count; i++)
            {
                var f = m_mesh.Faces[i];
                if (f.A == vertexIndex || f.B == vertexIndex || f.C == vertexIndex || f.D == vertexIndex) r.Add(i);
            }
            return r.ToArray();
        }

        public int[] GetConnectedVertices(int vertexIndex)
        {
            var r = new List<int>();
            foreach (var f in m_mesh.Faces)
            {
                var n = f.IsTriangle ? 3 : 4;
                for (var k = 0; k < n; k++)
                {
                    if (f[k] != vertexIndex) continue;
                    var a = f[(k + 1) % n];
                    var b = f[(k + n - 1) % n];
                    if (!r.Contains(a)) r.Add(a);
                    if (!r.Contains(b)) r.Add(b);
                }
            }
            return r.ToArray();
        }

        // Merges vertices at the same location and points the faces at the survivors.
        public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
        {
            // Both arguments are ignored here, and vertices merge only when their float positions
            // are exactly equal. RhinoCommon also compares vertex normals and other vertex data
            // unless the matching flag asks it to ignore them.
            var map = new int[Count];
            var keep = new List<int>();
            var seen = new Dictionary<Point3f, int>();
            for (var i = 0; i < Count; i++)
            {
                if (!seen.TryGetValue(m_items[i], out var j))
                {
                    j = keep.Count;
                    seen[m_items[i]] = j;
                    keep.Add(i);
                }
                map[i] = j;
            }
            if (keep.Count == Count)
            {
                return false;
            }
            m_mesh.KeepVertices(keep, map);
            return true;
        }
    }

    public class MeshFaceList : MeshListBase<MeshFace>
    {
        internal MeshFaceList(Mesh mesh) : base(mesh)
        {
        }

        internal override void Changed() => m_mesh.Touch();

        public int QuadCount => m_items.Count(f => f.IsQuad);
        public int TriangleCount => m_items.Count(f => f.IsTriangle);

        public int AddFace(MeshFace face) => AddItem(face);
        public int AddFace(int vertex1, int vertex2, int vertex3) => AddItem(new MeshFace(vertex1, vertex2, vertex3));
        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) => AddItem(new MeshFace(vertex1, vertex2, vertex3, vertex4));

        public int[] AddFaces(IEnumerable<MeshFace> faces)
        {
            var start = m_items.Count;
            m_items.AddRange(faces);
            Changed();
            return Enumerable.Range(start, m_items.Count - start).ToArray();
        }

        public MeshFace GetFace(int index) => m_items[index];

        public bool SetFace(int index, MeshFace face)
        {
            this[index] = face;
            return true;
        }

        public bool SetFace(int index, int a, int b, int c) => SetFace(index, new MeshFace(a, b, c));
        public bool SetFace(int index, int a, int b, int c, int d) => SetFace(index, new MeshFace(a, b, c, d));

        public bool GetFaceVertices(int faceIndex, out Point3f a, out Point3f b, out Point3f c, out Point3f d)
        {
            var f = m_items[faceIndex];
            var v = m_mesh.Vertices;
            a = v[f.A];
            b = v[f.B];
            c = v[f.C];
            d = v[f.D];
            return true;
        }

        public Point3d GetFaceCenter(int faceIndex)
        {
            var f = m_items[faceIndex];
            var v = m_mesh.Vertices;
            if (f.IsTriangle)
            {
                return ((Point3d)v[f.A] + (Point3d)v[f.B] + (Point3d)v[f.C]) / 3.0;
            }
            return ((Point3d)v[f.A] + (Point3d)v[f.B] + (Point3d)v[f.C] + (Point3d)v[f.D]) / 4.0;
        }

        public BoundingBox GetFaceBoundingBox(int faceIndex)
        {
            GetFaceVertices(faceIndex, out var a, out var b, out var c, out var d);
            return new BoundingBox(new Point3d[] { a, b, c, d });
        }

        /// <summary>
        /// This stub always answers false. RhinoCommon reports a face as hidden when any of its
        /// vertices is hidden.
        /// </summary>
        public bool IsHidden(int faceIndex) => false;

        // Splits each quad along its shorter diagonal.
        public bool ConvertQuadsToTriangles()
        {
            var v = m_mesh.Vertices;
            var result = new List<MeshFace>();
            var changed = false;
            foreach (var f in m_items)
            {
                if (f.IsTriangle)
                {
                    result.Add(f);
                    continue;
                }
                changed = true;
                if (v[f.A].DistanceTo(v[f.C]) <= v[f.B].DistanceTo(v[f.D]))
                {
                    result.Add(new MeshFace(f.A, f.B, f.C));
                    result.Add(new MeshFace(f.A, f.C, f.D));
                }
                else
                {
                    result.Add(new MeshFace(f.A, f.B, f.D));
                    result.Add(new MeshFace(f.B, f.C, f.D));
                }
            }
            if (!changed)
            {
                return false;
            }
            m_items = result;
            Changed();
            if (m_mesh.FaceNormals.Count > 0) m_mesh.FaceNormals.ComputeFaceNormals();
            return true;
        }

        /// <summary>
        /// This stub does nothing and always returns false, so no triangle pairs are ever merged.
        /// RhinoCommon joins adjacent triangles into quads within the given tolerances.
        /// </summary>
        public bool ConvertTrianglesToQuads(double angleToleranceRadians, double minimumDiagonalLengthRatio) => false;

        public int DeleteFaces(IEnumerable<int> faceIndexes) => DeleteFaces(faceIndexes, true);

        public int DeleteFaces(IEnumerable<int> faceIndexes, bool compact)
        {
            var drop = new HashSet<int>(faceIndexes);
            var before = m_items.Count;
            m_items = m_items.Where((f, i) => !drop.Contains(i)).ToList();
            if (m_mesh.FaceNormals.Count == before)
            {
                m_mesh.FaceNormals.m_items = m_mesh.FaceNormals.m_items.Where((n, i) => !drop.Contains(i)).ToList();
            }
            Changed();
            if (compact) m_mesh.Compact();
            return before - m_items.Count;
        }

        public void RemoveAt(int index) => DeleteFaces(new[] { index }, false);

        public int CullDegenerateFaces()
        {
            var bad = Enumerable.Range(0, Count).Where(i => !m_items[i].IsValid(m_mesh.Vertices.Count)).ToList();
            return DeleteFaces(bad, false);
        }

        public int[] AdjacentFaces(int faceIndex)
        {
            var edges = m_mesh.TopologyEdges;
            return edges.GetEdgesForFace(faceIndex).SelectMany(e => edges.GetConnectedFaces(e)).Where(f => f != faceIndex).Distinct().ToArray();
        }
    }

    public class MeshVertexNormalList : MeshListBase<Vector3f>
    {
        internal MeshVertexNormalList(Mesh mesh) : base(mesh)
        {
        }

        public int Add(float x, float y, float z) => AddItem(new Vector3f(x, y, z));
        public int Add(double x, double y, double z) => AddItem(new Vector3f((float)x, (float)y, (float)z));
        public int Add(Vector3f normal) => AddItem(normal);
        public int Add(Vector3d normal) => AddItem((Vector3f)normal);

        public bool AddRange(Vector3f[] normals)
        {
            m_items.AddRange(normals);
            return true;
        }

        public bool SetNormal(int index, Vector3f normal)
        {
            while (m_items.Count <= index) m_items.Add(Vector3f.Zero);
            m_items[index] = normal;
            return true;
        }

        public bool SetNormal(int index, Vector3d normal) => SetNormal(index, (Vector3f)normal);
        public bool SetNormal(int index, double x, double y, double z) => SetNormal(index, new Vector3f((float)x, (float)y, (float)z));

        public bool SetNormals(Vector3f[] normals)
        {
            m_items = normals.ToList();
            return true;
        }

        public Vector3f[] ToFloatArray3() => m_items.ToArray();

        // Average of the unit normals of the faces around each vertex.
        public bool ComputeNormals()
        {
            var mesh = m_mesh;
            var sums = new Vector3d[mesh.Vertices.Count];
            for (var i = 0; i < mesh.Faces.Count; i++)
            {
                var f = mesh.Faces[i];
                var n = mesh.FaceNormalAt(i);
                if (!f.IsValid(sums.Length)) continue;
                sums[f.A] += n;
                sums[f.B] += n;
                sums[f.C] += n;
                if (f.IsQuad) sums[f.D] += n;
            }
            m_items = new List<Vector3f>(sums.Length);
            foreach (var s in sums)
            {
                var v = s;
                v.Unitize();
                m_items.Add((Vector3f)v);
            }
            return mesh.Faces.Count > 0;
        }

        public bool UnitizeNormals()
        {
            for (var i = 0; i < m_items.Count; i++)
            {
                var v = m_items[i];
                v.Unitize();
                m_items[i] = v;
            }
            return true;
        }

        public void Flip()
        {
            for (var i = 0; i < m_items.Count; i++) m_items[i] = -m_items[i];
        }
    }

    public class MeshFaceNormalList : MeshListBase<Vector3f>
    {
        internal MeshFaceNormalList(Mesh mesh) : base(mesh)
        {
        }

        public int AddFaceNormal(Vector3f normal) => AddItem(normal);
        public int AddFaceNormal(Vector3d normal) => AddItem((Vector3f)normal);
        public int AddFaceNormal(double x, double y, double z) => AddItem(new Vector3f((float)x, (float)y, (float)z));

        public bool SetFaceNormal(int index, Vector3f normal)
        {
            while (m_items.Count <= index) m_items.Add(Vector3f.Zero);
            m_items[index] = normal;
            return true;
        }

        public bool SetFaceNormal(int index, Vector3d normal) => SetFaceNormal(index, (Vector3f)normal);

        public bool ComputeFaceNormals()
        {
            m_items = Enumerable.Range(0, m_mesh.Faces.Count).Select(i => (Vector3f)m_mesh.FaceNormalAt(i)).ToList();
            return m_items.Count > 0;
        }

        /// <summary>
        /// This stub returns true without touching the stored normals, so they keep whatever length
        /// they had. RhinoCommon scales each face normal to unit length.
        /// </summary>
        public bool UnitizeFaceNormals() => true;
    }

    public class MeshVertexColorList : MeshListBase<Color>
    {
        internal MeshVertexColorList(Mesh mesh) : base(mesh)
        {
        }

        public int Add(Color color) => AddItem(color);
        public int Add(int red, int green, int blue) => AddItem(Color.FromArgb(red, green, blue));

        public bool AppendColors(Color[] colors)
        {
            m_items.AddRange(colors);
            return true;
        }

        public bool SetColors(Color[] colors)
        {
            m_items = colors.ToList();
            return true;
        }

        public bool SetColor(int index, Color color)
        {
            while (m_items.Count <= index) m_items.Add(Color.Black);
            m_items[index] = color;
            return true;
        }

        public bool SetColor(int index, int red, int green, int blue) => SetColor(index, Color.FromArgb(red, green, blue));

        public bool SetColor(MeshFace face, Color color)
        {
            SetColor(face.A, color);
            SetColor(face.B, color);
            SetColor(face.C, color);
            SetColor(face.D, color);
            return true;
        }

        public bool CreateMonotoneMesh(Color baseColor)
        {
            m_items = Enumerable.Repeat(baseColor, m_mesh.Vertices.Count).ToList();
            return true;
        }

        public int[] ToARGBArray() => m_items.Select(c => c.ToArgb()).ToArray();
    }

    public class MeshTextureCoordinateList : MeshListBase<Point2f>
    {
        internal MeshTextureCoordinateList(Mesh mesh) : base(mesh)
        {
        }

        public int Add(Point2f tc) => AddItem(tc);
        public int Add(float s, float t) => AddItem(new Point2f(s, t));
        public int Add(double s, double t) => AddItem(new Point2f((float)s, (float)t));
        public int Add(Point3d tc) => AddItem(new Point2f((float)tc.X, (float)tc.Y));

        public bool AddRange(Point2f[] textureCoordinates)
        {
            m_items.AddRange(textureCoordinates);
            return true;
        }

        public bool SetTextureCoordinate(int index, Point2f tc)
        {
            while (m_items.Count <= index) m_items.Add(new Point2f(0f, 0f));
            m_items[index] = tc;
            return true;
        }

        public bool SetTextureCoordinate(int index, float s, float t) => SetTextureCoordinate(index, new Point2f(s, t));
        public bool SetTextureCoordinate(int index, double s, double t) => SetTextureCoordinate(index, new Point2f((float)s, (float)t));

        public bool SetTextureCoordinates(Point2f[] textureCoordinates)
        {
            m_items = textureCoordinates.ToList();
            return true;
        }

        public float[] ToFloatArray() => m_items.SelectMany(p => new[] { p.X, p.Y }).ToArray();

        public bool NormalizeTextureCoordinates()
        {
            if (m_items.Count == 0)
            {
                return false;
            }
            float x0 = m_items.Min(p => p.X), x1 = m_items.Max(p => p.X), y0 = m_items.Min(p => p.Y), y1 = m_items.Max(p => p.Y);
            m_items = m_items.Select(p => new Point2f(x1 > x0 ? (p.X - x0) / (x1 - x0) : 0, y1 > y0 ? (p.Y - y0) / (y1 - y0) : 0)).ToList();
            return true;
        }
    }
}

// Small replacement for the ObjParser library, written from the plug-in's callers (new Obj(), LoadObj(path)):
// reads the vertices (v), texture coordinates (vt), normals (vn) and faces (f, in the forms v, v/vt, v//vn and
// v/vt/vn, negative indices counting back from the end). Other statements (o, g, s, usemtl, mtllib, l, ...) are skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ObjParser
{
    public struct ObjVector
    {
        public ObjVector(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>One face: for each corner, 0-based indices into the vertex, texture and normal lists (-1 when absent).</summary>
    public class ObjFace
    {
        public List<int> VertexIndexList { get; } = new List<int>();
        public List<int> TextureVertexIndexList { get; } = new List<int>();
        public List<int> NormalIndexList { get; } = new List<int>();
    }

    /// <summary>An ASCII OBJ file read into lists.</summary>
    public class Obj
    {
        public List<ObjVector> VertexList { get; } = new List<ObjVector>();
        public List<ObjVector> TextureList { get; } = new List<ObjVector>();
        public List<ObjVector> NormalList { get; } = new List<ObjVector>();
        public List<ObjFace> FaceList { get; } = new List<ObjFace>();

        public void LoadObj(string path)
        {
            LoadObj(File.ReadAllLines(path));
        }

        public void LoadObj(IEnumerable<string> lines)
        {
            foreach (var raw in lines)
            {
                var hash = raw.IndexOf('#');
                var line = (hash >= 0 ? raw.Substring(0, hash) : raw).Trim();
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                switch (parts[0])
                {
                    case "v":
                        VertexList.Add(Vector(parts));
                        break;
                    case "vt":
                        TextureList.Add(Vector(parts));
                        break;
                    case "vn":
                        NormalList.Add(Vector(parts));
                        break;
                    case "f":
                        FaceList.Add(Face(parts));
                        break;
                }
            }
        }

        private static ObjVector Vector(string[] parts)
        {
            double At(int i) => i < parts.Length ? double.Parse(parts[i], CultureInfo.InvariantCulture) : 0;
            return new ObjVector(At(1), At(2), At(3));
        }

        private ObjFace Face(string[] parts)
        {
            var face = new ObjFace();
            for (var i = 1; i < parts.Length; i++)
            {
                var ids = parts[i].Split('/');
                face.VertexIndexList.Add(Index(ids, 0, VertexList.Count));
                face.TextureVertexIndexList.Add(Index(ids, 1, TextureList.Count));
                face.NormalIndexList.Add(Index(ids, 2, NormalList.Count));
            }
            return face;
        }

        // OBJ indices start at 1; negative ones count back from the last element read so far.
        private static int Index(string[] ids, int k, int count)
        {
            if (k >= ids.Length || ids[k].Length == 0)
            {
                return -1;
            }
            var i = int.Parse(ids[k], CultureInfo.InvariantCulture);
            return i < 0 ? count + i : i - 1;
        }
    }
}

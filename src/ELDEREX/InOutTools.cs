using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Reading meshes from files.</summary>
    public static class InOutTools
    {
        // Reads a binary or ASCII STL file: one mesh per solid (an ASCII file may hold several), each triangle
        // with its own three vertices as in the file unless cure welds them. Names come from the "solid" lines,
        // or from the 80-byte header of a binary file; an unnamed solid takes the file name.
        public static List<Mesh> ReadSTL(string path, bool cure, out List<string> names)
        {
            var bytes = File.ReadAllBytes(path);
            var meshes = new List<Mesh>();
            names = new List<string>();
            var fallback = Path.GetFileNameWithoutExtension(path);
            if (IsBinarySTL(bytes))
            {
                var count = Math.Min(BitConverter.ToUInt32(bytes, 80), (bytes.Length - 84) / 50);
                var mesh = new Mesh();
                for (var t = 0; t < count; t++)
                {
                    var at = 84 + t * 50 + 12;
                    for (var k = 0; k < 3; k++, at += 12)
                    {
                        mesh.Vertices.Add(BitConverter.ToSingle(bytes, at), BitConverter.ToSingle(bytes, at + 4), BitConverter.ToSingle(bytes, at + 8));
                    }
                    mesh.Faces.AddFace(3 * t, 3 * t + 1, 3 * t + 2);
                }
                meshes.Add(mesh);
                var header = Encoding.ASCII.GetString(bytes, 0, 80).TrimEnd('\0', ' ');
                if (header.StartsWith("solid", StringComparison.OrdinalIgnoreCase)) header = header.Substring(5).Trim();
                names.Add(header.Length > 0 ? header : fallback);
            }
            else
            {
                Mesh mesh = null;
                foreach (var raw in File.ReadAllLines(path))
                {
                    var line = raw.Trim();
                    var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    var key = parts[0].ToLowerInvariant();
                    if (key == "solid")
                    {
                        mesh = new Mesh();
                        meshes.Add(mesh);
                        var name = line.Substring(5).Trim();
                        names.Add(name.Length > 0 ? name : fallback);
                    }
                    else if (key == "vertex" && mesh != null && parts.Length >= 4)
                    {
                        double At(int i) => double.Parse(parts[i], CultureInfo.InvariantCulture);
                        var v = mesh.Vertices.Add(At(1), At(2), At(3));
                        if (v % 3 == 2) mesh.Faces.AddFace(v - 2, v - 1, v);
                    }
                }
            }
            foreach (var mesh in meshes)
            {
                if (cure) Cure(mesh);
                else mesh.Normals.ComputeNormals();
            }
            return meshes;
        }

        // A binary STL is 84 bytes of header and count then 50 bytes per triangle; an ASCII one starts with
        // "solid" (some binary headers do too, so the size decides first).
        private static bool IsBinarySTL(byte[] bytes)
        {
            if (bytes.Length >= 84 && bytes.Length == 84 + 50L * BitConverter.ToUInt32(bytes, 80))
            {
                return true;
            }
            return bytes.Length >= 84 && !Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 80)).TrimStart().StartsWith("solid", StringComparison.OrdinalIgnoreCase);
        }

        // As Rhino's mesh repair would: weld vertices at the same place, drop degenerate faces and unused
        // vertices, orient the faces alike and rebuild the normals.
        internal static void Cure(Mesh mesh)
        {
            mesh.Vertices.CombineIdentical(true, true);
            mesh.Faces.CullDegenerateFaces();
            mesh.Compact();
            mesh.UnifyNormals();
            mesh.Normals.Clear();
            mesh.RebuildNormals();
        }
    }
}

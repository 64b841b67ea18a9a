using System.Collections.Generic;
using System.Linq;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>Turns an OBJ read by ObjParser into a Rhino mesh (the plug-in's own addition to the library).</summary>
    public static class ObjTools
    {
        // One mesh vertex per distinct (v, vt, vn) corner, so texture and normal seams stay unwelded as in the file;
        // triangles and quads are kept, larger polygons are fanned from their first corner.
        // flipYZ maps OBJ Y (up) to Rhino Z: (x, y, z) -> (x, -z, y).
        public static Mesh ToMesh(this ObjParser.Obj obj, bool flipYZ, bool cure)
        {
            var mesh = new Mesh();
            var corners = new Dictionary<(int, int, int), int>();
            var uv = obj.TextureList.Count > 0;
            var normals = obj.NormalList.Count > 0;
            Point3d ToPoint(ObjParser.ObjVector v) => flipYZ ? new Point3d(v.X, -v.Z, v.Y) : new Point3d(v.X, v.Y, v.Z);
            int Corner(ObjParser.ObjFace face, int k)
            {
                var key = (face.VertexIndexList[k], face.TextureVertexIndexList[k], face.NormalIndexList[k]);
                if (!corners.TryGetValue(key, out var index))
                {
                    index = mesh.Vertices.Add(ToPoint(obj.VertexList[key.Item1]));
                    if (uv)
                    {
                        var t = key.Item2 >= 0 ? obj.TextureList[key.Item2] : default;
                        mesh.TextureCoordinates.Add(t.X, t.Y);
                    }
                    if (normals)
                    {
                        mesh.Normals.Add(key.Item3 >= 0 ? (Vector3d)ToPoint(obj.NormalList[key.Item3]) : Vector3d.Zero);
                    }
                    corners[key] = index;
                }
                return index;
            }
            foreach (var face in obj.FaceList)
            {
                var ids = Enumerable.Range(0, face.VertexIndexList.Count).Select(k => Corner(face, k)).ToList();
                if (ids.Count == 4)
                {
                    mesh.Faces.AddFace(ids[0], ids[1], ids[2], ids[3]);
                }
                else
                {
                    for (var k = 1; k + 1 < ids.Count; k++) mesh.Faces.AddFace(ids[0], ids[k], ids[k + 1]);
                }
            }
            if (cure)
            {
                InOutTools.Cure(mesh);
            }
            else if (!normals || mesh.Normals.Any(n => ((Vector3d)n).IsZero))
            {
                mesh.Normals.ComputeNormals();
            }
            return mesh;
        }
    }
}

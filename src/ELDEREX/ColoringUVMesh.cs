using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// A mesh with texture coordinates and its twin laid flat in the UV square: points of the texture found on the
    /// mesh (positions and normals, for baking a square texture) and UVs found from points on the mesh.
    /// </summary>
    public class ColoringUVMesh
    {
        private readonly Mesh mesh;
        private readonly Mesh uvMesh;

        public ColoringUVMesh(Mesh mesh)
        {
            this.mesh = mesh.DuplicateMesh();
            if (this.mesh.Normals.Count != this.mesh.Vertices.Count)
            {
                this.mesh.Normals.ComputeNormals();
            }
            uvMesh = mesh.DuplicateMesh();
            for (var i = 0; i < uvMesh.Vertices.Count; i++)
            {
                uvMesh.Vertices.SetVertex(i, mesh.TextureCoordinates[i].X, mesh.TextureCoordinates[i].Y, 0.0);
            }
            uvMesh.Normals.ComputeNormals();
        }

        // Where the pixels of the last CenterPoints / CornerPoints lie on the mesh, row after row from the top of the
        // texture (v = 1), and the mesh normals there.
        public Point3d[] positions { get; private set; } = new Point3d[0];

        public Vector3d[] normals { get; private set; } = new Vector3d[0];

        // The mesh laid on XY in the 1 x 1 UV cell.
        public Mesh GetUVMesh() => uvMesh;

        // Centres of the pixels of a pixels x pixels texture.
        public void CenterPoints(int pixels) => Sample(pixels, 0.5);

        // Bottom left corners (in UV) of the pixels.
        public void CornerPoints(int pixels) => Sample(pixels, 0.0);

        private void Sample(int pixels, double shift)
        {
            var points = new List<Point3d>();
            var vectors = new List<Vector3d>();
            for (var row = 0; row < pixels; row++)
            {
                for (var column = 0; column < pixels; column++)
                {
                    var uv = new Point3d((column + shift) / pixels, 1 - (row + 1 - shift) / pixels, 0);
                    var mp = uvMesh.ClosestMeshPoint(uv, 0);
                    points.Add(mesh.PointAt(mp.FaceIndex, mp.T[0], mp.T[1], mp.T[2], mp.T[3]));
                    vectors.Add(mesh.NormalAt(mp.FaceIndex, mp.T[0], mp.T[1], mp.T[2], mp.T[3]));
                }
            }
            positions = points.ToArray();
            normals = vectors.ToArray();
        }

        // UV (as {u, v, 0}) of the mesh point closest to each point, no farther than maximumDistance (0: no limit);
        // an unset point when none is that close.
        public List<Point3d> GetUVPoint(List<Point3d> points, double maximumDistance)
        {
            return points.Select(p =>
            {
                var mp = mesh.ClosestMeshPoint(p, maximumDistance);
                return mp == null ? Point3d.Unset : uvMesh.PointAt(mp.FaceIndex, mp.T[0], mp.T[1], mp.T[2], mp.T[3]);
            }).ToList();
        }

        // A copy of the other mesh whose vertices take the UV of the closest point of this mesh.
        public Mesh CopyUVtoAnotherMesh(Mesh other)
        {
            var copy = other.DuplicateMesh();
            copy.TextureCoordinates.Clear();
            foreach (var uv in GetUVPoint(copy.Vertices.Select(v => (Point3d)v).ToList(), 0))
            {
                copy.TextureCoordinates.Add(uv.X, uv.Y);
            }
            return copy;
        }

        // The faces of the other mesh grouped by the UV island (piece between unwelded edges) of the first mesh
        // nearest to their centre, one mesh per island with the UVs of that island, so that seams keep both UVs.
        // Vertices farther than limit from their island, and faces farther than limit from all, take the default UV.
        public static List<Mesh> CopyingUV(Mesh from, Mesh to, double limit, Point2f defaultUV)
        {
            var islands = from.ExplodeAtUnweldedEdges().Select(m => new ColoringUVMesh(m)).ToList();
            var groups = new Dictionary<int, List<int>>();
            for (var f = 0; f < to.Faces.Count; f++)
            {
                var center = to.Faces.GetFaceCenter(f);
                var best = -1;
                var bestDistance = limit;
                for (var i = 0; i < islands.Count; i++)
                {
                    var d = islands[i].mesh.ClosestPoint(center).DistanceTo(center);
                    if (d <= bestDistance)
                    {
                        best = i;
                        bestDistance = d;
                    }
                }
                if (!groups.TryGetValue(best, out var faces))
                {
                    groups[best] = faces = new List<int>();
                }
                faces.Add(f);
            }
            var meshes = new List<Mesh>();
            foreach (var group in groups.OrderBy(g => g.Key < 0 ? int.MaxValue : g.Key))
            {
                var part = new Mesh();
                var map = new Dictionary<int, int>();
                int Map(int v)
                {
                    if (!map.TryGetValue(v, out var n))
                    {
                        map[v] = n = part.Vertices.Add(to.Vertices[v]);
                        var uv = group.Key < 0 ? Point3d.Unset : islands[group.Key].GetUVPoint(new List<Point3d> { to.Vertices[v] }, limit)[0];
                        part.TextureCoordinates.Add(uv.IsValid ? new Point2f((float)uv.X, (float)uv.Y) : defaultUV);
                    }
                    return n;
                }
                foreach (var f in group.Value)
                {
                    var face = to.Faces[f];
                    part.Faces.AddFace(Map(face.A), Map(face.B), Map(face.C), Map(face.D));
                }
                part.Normals.ComputeNormals();
                meshes.Add(part);
            }
            return meshes;
        }
    }
}

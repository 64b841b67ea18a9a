using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // True when two faces of a mesh lying in the XY plane overlap (faces sharing an edge or a corner only touch).
        public static bool IsFlatMeshSelfIntersecting(Mesh mesh)
        {
            var flat = new MeshTriangles(mesh);
            var triangles = flat.Triangles.Select(t => t.Select(i => new Point3d(flat.Points[i].X, flat.Points[i].Y, 0)).ToArray()).ToArray();
            var boxes = triangles.Select(t => new BoundingBox(t)).ToArray();
            for (var i = 0; i < triangles.Length; i++)
            {
                for (var j = i + 1; j < triangles.Length; j++)
                {
                    if (boxes[i].Min.X >= boxes[j].Max.X || boxes[j].Min.X >= boxes[i].Max.X || boxes[i].Min.Y >= boxes[j].Max.Y || boxes[j].Min.Y >= boxes[i].Max.Y) continue;
                    if (MeshFlatten.Overlap(triangles[i], triangles[j])) return true;
                }
            }
            return false;
        }
    }
}

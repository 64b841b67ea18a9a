using System.Collections.Generic;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>A mesh whose faces each carry a material index, to be taken apart in one mesh a material.</summary>
    public class MeshMultiMaterial
    {
        private readonly Mesh mesh;
        private readonly List<int> materials;

        // materials: one index a face (faces past the list take the last one). fixedBorder, tolerance and the last
        // integer set the subdivision of the parts, which is not written here.
        public MeshMultiMaterial(Mesh mesh, List<int> materials, bool fixedBorder, double tolerance, int decimals)
        {
            this.mesh = mesh;
            this.materials = Enumerable.Range(0, mesh.Faces.Count).Select(f => materials.Count == 0 ? 0 : materials[System.Math.Min(f, materials.Count - 1)]).ToList();
        }

        // One mesh for each material present, in ascending order of material, its faces with their own vertices, all
        // of one colour: the gradient at the material remapped from [lowest, highest] to [0, 1].
        public List<Mesh> GetSeparateMeshes(GH_Gradient gradient)
        {
            var present = materials.Distinct().OrderBy(m => m).ToList();
            if (present.Count == 0)
            {
                return new List<Mesh>();
            }
            double low = present[0], range = present[present.Count - 1] - present[0];
            var meshes = new List<Mesh>();
            foreach (var material in present)
            {
                var color = gradient.ColourAt(range > 0 ? (material - low) / range : 0);
                var part = new Mesh();
                var index = new Dictionary<int, int>();
                int Vertex(int v)
                {
                    if (!index.TryGetValue(v, out var i))
                    {
                        i = index[v] = part.Vertices.Count;
                        part.Vertices.Add(mesh.Vertices[v]);
                        part.VertexColors.Add(color);
                    }
                    return i;
                }
                for (var f = 0; f < mesh.Faces.Count; f++)
                {
                    if (materials[f] != material)
                    {
                        continue;
                    }
                    var face = mesh.Faces[f];
                    if (face.IsQuad)
                    {
                        part.Faces.AddFace(Vertex(face.A), Vertex(face.B), Vertex(face.C), Vertex(face.D));
                    }
                    else
                    {
                        part.Faces.AddFace(Vertex(face.A), Vertex(face.B), Vertex(face.C));
                    }
                }
                part.Normals.ComputeNormals();
                meshes.Add(part);
            }
            return meshes;
        }
    }
}

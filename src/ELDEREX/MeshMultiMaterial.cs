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

        private readonly bool fixedBorder;
        private readonly int decimals;

        // materials: one index a face (faces past the list take the last one). fixedBorder: naked vertices stay put
        // when subdividing; vertices closer than tolerance are welded first (when no face collapses), and decimals is
        // kept for the meshes made from this one.
        public MeshMultiMaterial(Mesh mesh, List<int> materials, bool fixedBorder, double tolerance, int decimals)
        {
            this.materials = Enumerable.Range(0, mesh.Faces.Count).Select(f => materials.Count == 0 ? 0 : materials[System.Math.Min(f, materials.Count - 1)]).ToList();
            var welded = tolerance > 0 ? MeshTools.WeldVerticesWithTolerance_Optimized(mesh, tolerance) : mesh;
            this.mesh = welded.Faces.Count == mesh.Faces.Count ? welded : mesh;
            this.fixedBorder = fixedBorder;
            this.decimals = decimals;
        }

        // Catmull-Clark steps where the edges between two materials are creases (so each part keeps its outline,
        // smoothed as a curve) and naked edges too; with fixedBorder the naked vertices do not move. factor blends
        // between the plain split (0) and full smoothing (1). Each new face keeps its parent's material.
        public MeshMultiMaterial GetSubdividedMesh(int iterations, double factor = 1)
        {
            var current = mesh;
            var currentMaterials = materials.ToArray();
            for (var i = 0; i < iterations; i++)
            {
                var fixedVertices = fixedBorder ? MeshTools.MeshFixBoundary(current, new List<bool>()).ToArray() : new bool[current.Vertices.Count];
                var faceMaterials = currentMaterials;
                var step = MeshTools.CatmullClarkStep(current, fixedVertices, null, faces => faces.Count != 2 || faceMaterials[faces[0]] != faceMaterials[faces[1]], factor);
                current = step.Mesh;
                currentMaterials = step.Parent.Select(f => faceMaterials[f]).ToArray();
            }
            return new MeshMultiMaterial(current, currentMaterials.ToList(), fixedBorder, 0, decimals);
        }

        // The whole mesh.
        public Mesh GetMesh() => mesh.DuplicateMesh();

        // One mesh for each material present, in ascending order of material, its faces with their own vertices.
        public IEnumerable<Mesh> GetSeparateMeshes()
        {
            return materials.Distinct().OrderBy(m => m).Select(material => MeshTools.ExtractFaces(mesh, Enumerable.Range(0, mesh.Faces.Count).Where(f => materials[f] == material)));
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

using System.Linq;
using Grasshopper;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Cyclic cellular automaton on the faces of a mesh: von Neumann neighbours share an edge with the face, Moore
    /// neighbours share at least a vertex.
    /// </summary>
    public class ReactionSpiralCrystallizationMeshFaces
    {
        // one branch a record, one state a face
        public DataTree<int> dt_records;

        public ReactionSpiralCrystallizationMeshFaces(Mesh mesh, int states, int threshold, int iterations, int records, int seed, bool vonNeumann)
        {
            var topology = mesh.TopologyVertices;
            var neighbours = Enumerable.Range(0, mesh.Faces.Count).Select(f => vonNeumann
                ? mesh.Faces.AdjacentFaces(f)
                : new[] { mesh.Faces[f].A, mesh.Faces[f].B, mesh.Faces[f].C, mesh.Faces[f].D }.Select(v => topology.TopologyVertexIndex(v)).Distinct()
                    .SelectMany(t => topology.ConnectedFaces(t)).Where(g => g != f).Distinct().ToArray()).ToArray();
            dt_records = CyclicCellularAutomaton.Run(neighbours, states, threshold, iterations, records, seed);
        }
    }
}

using System.Linq;
using Grasshopper;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Cyclic cellular automaton on the vertices of a mesh, the neighbours of a vertex along its edges.</summary>
    public class ReactionSpiralCrystallization
    {
        // one branch a record, one state a mesh vertex (vertices at one place share theirs)
        public DataTree<int> dt_records;

        public ReactionSpiralCrystallization(Mesh mesh, int states, int threshold, int iterations, int records, int seed)
        {
            var topology = mesh.TopologyVertices;
            var neighbours = Enumerable.Range(0, topology.Count).Select(t => topology.ConnectedTopologyVertices(t)).ToArray();
            var onTopology = CyclicCellularAutomaton.Run(neighbours, states, threshold, iterations, records, seed);
            dt_records = new DataTree<int>();
            for (var b = 0; b < onTopology.BranchCount; b++)
            {
                var branch = onTopology.Branch(b);
                dt_records.AddRange(Enumerable.Range(0, mesh.Vertices.Count).Select(v => branch[topology.TopologyVertexIndex(v)]), onTopology.Paths[b]);
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshToolsMeasure
    {
        // For each topology edge the mean of the weights of its two ends, remapped to [0, 1] if asked (all 0 when equal).
        public static List<double> MeshWeightOnVertexToWeightOnEdge(Mesh mesh, List<double> weights, bool remap)
        {
            var topo = mesh.TopologyVertices;
            double Weight(int t) => weights[topo.MeshVertexIndices(t)[0]];
            var edges = Enumerable.Range(0, mesh.TopologyEdges.Count).Select(e =>
            {
                var pair = mesh.TopologyEdges.GetTopologyVertices(e);
                return (Weight(pair.I) + Weight(pair.J)) / 2;
            }).ToList();
            if (!remap || edges.Count == 0) return edges;
            double min = edges.Min(), range = edges.Max() - min;
            return edges.Select(w => range > 0 ? (w - min) / range : 0).ToList();
        }
    }
}

using System.Collections.Generic;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Topology edge index between each vertex and the next one of the closed list (-1 where they share no edge).
        public static List<int> ListOfVertexIndexToEdgesIndex(Mesh mesh, List<int> vertexIndexes)
        {
            var edges = new List<int>();
            for (var i = 0; i < vertexIndexes.Count && vertexIndexes.Count > 1; i++)
            {
                var a = mesh.TopologyVertices.TopologyVertexIndex(vertexIndexes[i]);
                var b = mesh.TopologyVertices.TopologyVertexIndex(vertexIndexes[(i + 1) % vertexIndexes.Count]);
                edges.Add(mesh.TopologyEdges.GetEdgeIndex(a, b));
            }
            return edges;
        }
    }
}

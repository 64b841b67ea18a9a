/*
 * Finds the mesh vertexes that a Grasshopper value points to. Points and vectors become one
 * target, curves and lines are divided into targets about one mean edge apart, and anything that
 * converts to an integer is taken directly as an index. Each target is matched to its nearest
 * vertex within maxDistance by a scan of all vertexes. Duplicates are dropped, and the chosen
 * vertexes are also returned as points.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class Tools
    {
        // Vertex indexes named by an object: an integer is an index; a point gives its closest vertex, a curve the closest
        // vertex of each of its points (divided at about the mean edge length), when nearer than maxDistance.
        // points: the vertices found.
        public static void ObjectToVertexIndex(IGH_Goo goo, Mesh mesh, double maxDistance, out List<int> vertexIndexes, out List<Point3d> points)
        {
            vertexIndexes = new List<int>();
            var targets = new List<Point3d>();
            var point = Point3d.Unset;
            Curve curve = null;
            var index = 0;
            if (goo is GH_Point || goo is GH_Vector)
            {
                GH_Convert.ToPoint3d(goo, ref point, GH_Conversion.Both);
                targets.Add(point);
            }
            else if (goo is GH_Curve || goo is GH_Line)
            {
                GH_Convert.ToCurve(goo, ref curve, GH_Conversion.Both);
            }
            else if (GH_Convert.ToInt32(goo, ref index, GH_Conversion.Both))
            {
                vertexIndexes.Add(index);
            }
            if (curve != null)
            {
                var edges = mesh.TopologyEdges;
                // With no edges the spacing falls back to 1. For example, a curve of length 10
                // over edges averaging 2.5 gives 4 segments, which is 5 points on an open curve.
                var meanEdge = edges.Count > 0 ? Enumerable.Range(0, edges.Count).Average(e => edges.EdgeLine(e).Length) : 1.0;
                var count = System.Math.Max(1, (int)System.Math.Ceiling(curve.GetLength() / meanEdge));
                curve.DivideByCount(count, true, out var divisions);
                targets.AddRange(divisions ?? new Point3d[0]);
            }
            foreach (var target in targets)
            {
                var best = -1;
                // Starting at maxDistance and using <= lets a vertex exactly at that distance
                // count, and on equal distances the later index wins.
                var bestDistance = maxDistance;
                for (var i = 0; i < mesh.Vertices.Count; i++)
                {
                    var d = target.DistanceTo(mesh.Vertices[i]);
                    if (d <= bestDistance)
                    {
                        bestDistance = d;
                        best = i;
                    }
                }
                if (best >= 0 && !vertexIndexes.Contains(best)) vertexIndexes.Add(best);
            }
            // Integer inputs are not checked against the mesh, so an index out of range stays in
            // vertexIndexes but gets no point.
            points = vertexIndexes.Where(i => i >= 0 && i < mesh.Vertices.Count).Select(i => (Point3d)mesh.Vertices[i]).ToList();
        }
    }
}

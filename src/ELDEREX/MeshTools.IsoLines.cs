using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    public static partial class MeshTools
    {
        // Iso lines of the vertex weights, one branch per iso value: in each triangle (quads cut along a diagonal) the
        // segment joining the points where the linearly interpolated weight equals the value. Weights within tolerance
        // of a value are lifted by tolerance, so that a line never runs through a vertex.
        public static DataTree<Line> MeshIsoSplittingToLines(Mesh mesh, List<double> weights, List<double> isoValues, double tolerance, bool parallel)
        {
            var triangles = new List<int[]>();
            foreach (var f in mesh.Faces)
            {
                triangles.Add(new[] { f.A, f.B, f.C });
                if (f.IsQuad) triangles.Add(new[] { f.A, f.C, f.D });
            }
            var branches = new List<Line>[isoValues.Count];
            void Branch(int i)
            {
                var iso = isoValues[i];
                var w = weights.Select(x => System.Math.Abs(x - iso) < tolerance ? iso + tolerance : x).ToArray();
                var lines = new List<Line>();
                foreach (var t in triangles)
                {
                    var crossings = new List<Point3d>();
                    for (var k = 0; k < 3; k++)
                    {
                        int a = t[k], b = t[(k + 1) % 3];
                        if ((w[a] - iso) * (w[b] - iso) < 0)
                        {
                            var s = (iso - w[a]) / (w[b] - w[a]);
                            crossings.Add((Point3d)mesh.Vertices[a] + s * ((Point3d)mesh.Vertices[b] - (Point3d)mesh.Vertices[a]));
                        }
                    }
                    if (crossings.Count == 2) lines.Add(new Line(crossings[0], crossings[1]));
                }
                branches[i] = lines;
            }
            if (parallel) Parallel.For(0, isoValues.Count, Branch);
            else for (var i = 0; i < isoValues.Count; i++) Branch(i);
            var tree = new DataTree<Line>();
            for (var i = 0; i < branches.Length; i++) tree.AddRange(branches[i], new GH_Path(i));
            return tree;
        }
    }
}

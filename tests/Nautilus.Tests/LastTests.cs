using System;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class LastTests
    {
        private static T[] Values<T>(Definition definition, string name, int output = 0) => definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (T)g.ScriptVariable()).ToArray();

        private static double Area(Mesh m) => m.Faces.Sum(f => (Vector3d.CrossProduct(m.Vertices[f.B] - m.Vertices[f.A], m.Vertices[f.C] - m.Vertices[f.A]).Length
            + (f.IsQuad ? Vector3d.CrossProduct(m.Vertices[f.C] - m.Vertices[f.A], m.Vertices[f.D] - m.Vertices[f.A]).Length : 0)) / 2);

        [Fact]
        public void AmmannBeenkerSubdividesByTheSilverRatio()
        {
            var d = Host.Run("o = AmmannBeenker Pattern=0 Subdivision=2", "s = AmmannBeenker Pattern=3 Subdivision=1", "q = AmmannBeenker Pattern=1 N=1 Subdivision=1");
            // The octagon of side 2: 8 + 8 + 8 tiles, then tiles 1 / (1 + √2)² as long, edge to edge (V - E + F = 1),
            // covering the same 8 + 8√2; rhombs and squares have a perimeter of 4 edges, lone triangles 2 + √2.
            Assert.Equal(24, Values<Curve>(d, "o").Length);
            var small = 1 / Math.Pow(1 + Math.Sqrt(2), 2);
            Assert.Equal(new[] { Math.Round((2 + Math.Sqrt(2)) * small, 6), Math.Round(4 * small, 6) }, Values<Curve>(d, "o", 1).Select(c => Math.Round(c.GetLength(), 6)).Distinct().OrderBy(x => x));
            var mesh = Values<Mesh>(d, "o", 2).Single();
            Assert.Equal(8 + 8 * Math.Sqrt(2), Area(mesh), 4);
            Assert.Equal(1, mesh.Vertices.Count - mesh.TopologyEdges.Count + mesh.Faces.Count);
            Assert.Equal(8 * Math.Sqrt(2) / 2, Area(Values<Mesh>(d, "s", 2).Single()), 4);
            Assert.Equal(9.0, Area(Values<Mesh>(d, "q", 2).Single()), 4);
        }
    }
}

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
        /// <summary>
        /// Flattens every branch of one output and casts each item's ScriptVariable to T; an item
        /// of another type throws.
        /// </summary>
        private static T[] Values<T>(Definition definition, string name, int output = 0) => definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (T)g.ScriptVariable()).ToArray();

        /// <summary>
        /// Not rounded, so the asserts pass a precision. Quads count as two triangles split on A-C,
        /// which is exact only for planar convex quads.
        /// </summary>
        private static double Area(Mesh m) => m.Faces.Sum(f => (Vector3d.CrossProduct(m.Vertices[f.B] - m.Vertices[f.A], m.Vertices[f.C] - m.Vertices[f.A]).Length
            + (f.IsQuad ? Vector3d.CrossProduct(m.Vertices[f.C] - m.Vertices[f.A], m.Vertices[f.D] - m.Vertices[f.A]).Length : 0)) / 2);

        [Fact]
        public void AmmannBeenkerSubdividesByTheSilverRatio()
        {
            var d = Host.Run("o = AmmannBeenker Pattern=0 Subdivision=2", "s = AmmannBeenker Pattern=3 Subdivision=1", "q = AmmannBeenker Pattern=1 N=1 Subdivision=1");
            // The octagon of side 2: 8 + 8 + 8 tiles, then tiles 1 / (1 + √2)² as long, edge to edge (V - E + F = 1),
            // covering the same 8 + 8√2; rhombs and squares have a perimeter of 4 edges, lone triangles 2 + √2.
            Assert.Equal(24, Values<Curve>(d, "o").Length);
            // The silver ratio squared: 1 / (1 + √2)² ≈ 0.1716 of the original edge length.
            var small = 1 / Math.Pow(1 + Math.Sqrt(2), 2);
            Assert.Equal(new[] { Math.Round((2 + Math.Sqrt(2)) * small, 6), Math.Round(4 * small, 6) }, Values<Curve>(d, "o", 1).Select(c => Math.Round(c.GetLength(), 6)).Distinct().OrderBy(x => x));
            var mesh = Values<Mesh>(d, "o", 2).Single();
            Assert.Equal(8 + 8 * Math.Sqrt(2), Area(mesh), 4);
            // The Euler characteristic of a disc is 1 only when neighbouring tiles share their
            // edges and vertices instead of duplicating them.
            Assert.Equal(1, mesh.Vertices.Count - mesh.TopologyEdges.Count + mesh.Faces.Count);
            Assert.Equal(8 * Math.Sqrt(2) / 2, Area(Values<Mesh>(d, "s", 2).Single()), 4);
            Assert.Equal(9.0, Area(Values<Mesh>(d, "q", 2).Single()), 4);
        }
    
        // A 10 cube centred on the origin.
        private static string Cube()
        {
            // A fixed name: every call overwrites the same file with the same cube.
            var cube = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "nautilus-last-cube.obj");
            System.IO.File.WriteAllText(cube, "v -5 -5 -5\nv 5 -5 -5\nv 5 5 -5\nv -5 5 -5\nv -5 -5 5\nv 5 -5 5\nv 5 5 5\nv -5 5 5\nf 1 4 3 2\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\nf 5 6 7 8\n");
            return "m = ReadOBJ FileName=\"" + cube + "\" FlipYZ=false";
        }

        [Fact]
        public void ObjectToCylindersKeepsTheWallsInsideTheSolid()
        {
            var d = Host.Run(Cube(), "c = ToCylinders Geometry=m.0 Circles=[circle({0,0,-10}, 2), circle({3,0,-10}, 1.5), circle({4,0,-10}, 2)]",
                "e = ToCylinders Geometry=5 Circles=[circle({0,0,-10}, 2)]", "a = ToCylinders Geometry=m.0 Circles=[circle({0,0,10}, 2), circle({3,0,10}, 1.5), circle({4,0,10}, 2)]");
            // Walls of 40-gon prisms cut at z = ±5, the third one also at x = 5: 10 times the perimeters inside the cube.
            var mesh = Values<Mesh>(d, "c").Single();
            Assert.Equal(303.441, Area(mesh), 2);
            // The circles above the solid: the same walls.
            Assert.Equal(303.441, Area(Values<Mesh>(d, "a").Single()), 2);
            var box = mesh.GetBoundingBox(true);
            // The third wall is cut by the face x = 5, so nothing reaches past it.
            Assert.Equal(new[] { -5.0, 5, 5 }, new[] { box.Min.Z, box.Max.Z, box.Max.X }.Select(v => Math.Round(v, 3)));
            Assert.Contains("could not be converted to a mesh", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
    
        [Fact]
        public void StackedSlicesCutLayersAndPinThemWithDowels()
        {
            var d = Host.Run(Cube(), "s = StackSlicer Geometry=m.0 Thickness=1 dR=1 dL=4 dS=2 dM=2", "e = StackSlicer Geometry=m.0 Direction={0,0,0}");
            // 10 square slices on the planes z = -4.5 ... 4.5.
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i - 4.5), Values<Plane>(d, "s", 2).Select(p => Math.Round(p.Origin.Z, 6)));
            Assert.All(Values<Curve>(d, "s"), c => Assert.Equal(40, c.GetLength(), 3));
            // Dowels 4 long through runs of 4 layers (0-3, 3-6, 6-9), two per run, at least 1 inside the squares' edges
            // and 4 apart from the dowels of their run and of the run before.
            var lines = Values<Line>(d, "s", 3);
            // Layer i starts at z = -5 + i, so runs starting at layers 0, 3 and 6 give dowels from
            // -5, -2 and 1, two each.
            Assert.Equal(new[] { -5.0, -5, -2, -2, 1, 1 }, lines.Select(l => Math.Round(l.FromZ, 6)));
            Assert.All(lines, l => Assert.True(l.Length == 4 && Math.Abs(l.FromX) <= 4 && Math.Abs(l.FromY) <= 4 && l.Direction.IsParallelTo(Vector3d.ZAxis) != 0));
            // Only the first two runs are checked. Each dowel's start is lifted to the other's
            // height, so this is the horizontal distance.
            Assert.All(lines.Take(4), l => Assert.True(lines.Take(4).Where(o => o != l).All(o => o.From.DistanceTo(l.From + (o.FromZ - l.FromZ) * Vector3d.ZAxis) >= 4)));
            Assert.Contains("Direction vector cannot be zero", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
    }
}

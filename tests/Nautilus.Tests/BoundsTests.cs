using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class BoundsTests
    {
        private static string Write(string name, string text)
        {
            var folder = Path.Combine(Path.GetTempPath(), "nautilus-bounds");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        private static T Item<T>(NautilusHost.Definition definition, string name, int output = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Goo<T>>().First().Value;
        }

        // A unit cube of six quads, two of them with texture and normal indices, and a pentagon fanned into triangles.
        private static readonly string Cube = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nvt 0 0\nvt 1 0\nvt 1 1\nvn 0 -1 0\n" +
            "f 1 4 3 2\nf 5 6 7 8\nf 1/1 2/2 6/3 5/1\nf 2//1 3//1 7//1 6//1\nf -5 -1 -2 -6\nf 4 1 5 8\n";

        [Fact]
        public void ReadObjGivesAMeshWhoseEdgesBecomeBooleans()
        {
            var cube = Write("cube.obj", Cube);
            var pentagon = Write("pentagon.obj", "v 0 0 0\nv 2 0 0\nv 2 2 0\nv 1 3 0\nv 0 2 0\nf 1 2 3 4 5\n");
            var definition = Host.Run(
                "m = ReadOBJ FileName=\"" + cube + "\"",
                "c = ReadOBJ FileName=\"" + cube + "\" FlipYZ=false Cure=true",
                "p = ReadOBJ FileName=\"" + pentagon + "\" FlipYZ=false",
                "x = ReadOBJ FileName=\"" + cube + ".missing\"",
                "e = EdgeIndexToIsTrueComponent M=m.0 Ie=[0, 2, 99]");
            var mesh = Item<Mesh>(definition, "m");
            Assert.Equal(16, mesh.Vertices.Count);
            Assert.Equal(new BoundingBox(0, -1, 0, 1, 0, 1).ToString(), mesh.GetBoundingBox(true).ToString());
            Assert.Equal("Mesh (8 vertices, 6 faces)", definition.Items("c").Single());
            Assert.Equal("Mesh (5 vertices, 3 faces)", definition.Items("p").Single());
            Assert.Empty(definition.Items("x"));
            var booleans = definition.Items("e");
            Assert.Equal(mesh.TopologyEdges.Count, booleans.Length);
            Assert.Equal(new[] { 0, 2 }, Enumerable.Range(0, booleans.Length).Where(i => booleans[i] == "True"));
            Assert.Contains("There was 1 indexes", definition.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void ReadStlGivesEachSolidAndItsName()
        {
            var facet = "facet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\nvertex 0 1 {0}\nendloop\nendfacet\n";
            var ascii = Write("two.stl", "solid first\n" + string.Format(facet, 0) + "endsolid first\nsolid\n" + string.Format(facet, 0) + string.Format(facet, 1) + "endsolid\n");
            var binary = Path.Combine(Path.GetDirectoryName(ascii), "one.stl");
            var bytes = new byte[84 + 50];
            bytes[80] = 1;
            foreach (var (at, value) in new[] { (108, 1f), (128, 2f) }) BitConverter.GetBytes(value).CopyTo(bytes, at);
            File.WriteAllBytes(binary, bytes);
            var definition = Host.Run(
                "a = ReadSTL FileName=\"" + ascii + "\" Cure=true",
                "b = ReadSTL FileName=\"" + binary + "\"",
                "x = ReadSTL FileName=\"" + ascii + ".missing\"");
            Assert.Equal(new[] { "Mesh (3 vertices, 1 faces)", "Mesh (4 vertices, 2 faces)" }, definition.Items("a"));
            Assert.Equal(new[] { "first", "two" }, definition.Items("a", 1));
            Assert.Equal(new[] { "one" }, definition.Items("b", 1));
            Assert.Equal(new BoundingBox(0, 0, 0, 1, 0, 2).ToString(), Item<Mesh>(definition, "b").GetBoundingBox(true).ToString());
            Assert.Empty(definition.Items("x"));
        }
    }
}

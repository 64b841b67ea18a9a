/*
 * Runs Nautilus bounding and file-reading components through the test host and compares their
 * outputs with geometry worked out by hand. Write puts input files in a shared temp folder. Item
 * pulls one value from a flattened output by unwrapping its goo.
 */
using System;
using System.Globalization;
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
        /// <summary>
        /// A file with the same name is overwritten, so a test sees only the last text written
        /// under that name.
        /// </summary>
        private static string Write(string name, string text)
        {
            var folder = Path.Combine(Path.GetTempPath(), "nautilus-bounds");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// The index counts across all branches after flattening; a goo of another type or an index
        /// past the end throws.
        /// </summary>
        private static T Item<T>(NautilusHost.Definition definition, string name, int output = 0, int index = 0)
        {
            return definition.Components[name].Params.Output[output].VolatileData.FlattenData().Cast<GH_Goo<T>>().ElementAt(index).Value;
        }

        // A unit cube of six quads, two of them with texture and normal indices, and a pentagon fanned into triangles.
        private static readonly string Cube = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nvt 0 0\nvt 1 0\nvt 1 1\nvn 0 -1 0\n" +
            "f 1 4 3 2\nf 5 6 7 8\nf 1/1 2/2 6/3 5/1\nf 2//1 3//1 7//1 6//1\nf -5 -1 -2 -6\nf 4 1 5 8\n";

        [Fact]
        public void ReadObjGivesAMeshWhoseEdgesBecomeBooleans()
        {
            // In the cube, f -5 -1 -2 -6 counts back from the eight vertices read so far: vertices
            // 4, 8, 7 and 3, the face at y = 1.
            var cube = Write("cube.obj", Cube);
            var pentagon = Write("pentagon.obj", "v 0 0 0\nv 2 0 0\nv 2 2 0\nv 1 3 0\nv 0 2 0\nf 1 2 3 4 5\n");
            var definition = Host.Run(
                "m = ReadOBJ FileName=\"" + cube + "\"",
                "c = ReadOBJ FileName=\"" + cube + "\" FlipYZ=false Cure=true",
                "p = ReadOBJ FileName=\"" + pentagon + "\" FlipYZ=false",
                "x = ReadOBJ FileName=\"" + cube + ".missing\"",
                "e = EdgeIndexToIsTrueComponent M=m.0 Ie=[0, 2, 99]");
            var mesh = Item<Mesh>(definition, "m");
            // The uncured read keeps 16 vertices against 8 with Cure=true; its box spans y −1..0
            // and z 0..1, so the default read swaps the file's y and z with a sign change.
            Assert.Equal(16, mesh.Vertices.Count);
            Assert.Equal(new BoundingBox(0, -1, 0, 1, 0, 1).ToString(), mesh.GetBoundingBox(true).ToString());
            Assert.Equal("Mesh (8 vertices, 6 faces)", definition.Items("c").Single());
            Assert.Equal("Mesh (5 vertices, 3 faces)", definition.Items("p").Single());
            Assert.Empty(definition.Items("x"));
            var booleans = definition.Items("e");
            Assert.Equal(mesh.TopologyEdges.Count, booleans.Length);
            // Index 99 lies past the mesh's edges, so only 0 and 2 come out True and the stray
            // index is warned about.
            Assert.Equal(new[] { 0, 2 }, Enumerable.Range(0, booleans.Length).Where(i => booleans[i] == "True"));
            Assert.Contains("There was 1 indexes", definition.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void ReadStlGivesEachSolidAndItsName()
        {
            var facet = "facet normal 0 0 1\nouter loop\nvertex 0 0 0\nvertex 1 0 0\nvertex 0 1 {0}\nendloop\nendfacet\n";
            var ascii = Write("two.stl", "solid first\n" + string.Format(facet, 0) + "endsolid first\nsolid\n" + string.Format(facet, 0) + string.Format(facet, 1) + "endsolid\n");
            var binary = Path.Combine(Path.GetDirectoryName(ascii), "one.stl");
            // Binary STL layout: an 80-byte header, a triangle count at offset 80, then a 50-byte
            // record. Offset 108 is the second vertex's x and 128 the third vertex's z, giving the
            // triangle (0,0,0), (1,0,0), (0,0,2).
            var bytes = new byte[84 + 50];
            bytes[80] = 1;
            foreach (var (at, value) in new[] { (108, 1f), (128, 2f) }) BitConverter.GetBytes(value).CopyTo(bytes, at);
            File.WriteAllBytes(binary, bytes);
            var definition = Host.Run(
                "a = ReadSTL FileName=\"" + ascii + "\" Cure=true",
                "b = ReadSTL FileName=\"" + binary + "\"",
                "x = ReadSTL FileName=\"" + ascii + ".missing\"");
            // The second solid's two facets share three corners, so curing welds six corners to
            // four vertices; nameless solids take the file's name, two or one.
            Assert.Equal(new[] { "Mesh (3 vertices, 1 faces)", "Mesh (4 vertices, 2 faces)" }, definition.Items("a"));
            Assert.Equal(new[] { "first", "two" }, definition.Items("a", 1));
            Assert.Equal(new[] { "one" }, definition.Items("b", 1));
            Assert.Equal(new BoundingBox(0, 0, 0, 1, 0, 2).ToString(), Item<Mesh>(definition, "b").GetBoundingBox(true).ToString());
            Assert.Empty(definition.Items("x"));
        }

        [Fact]
        public void BoundingSphereTouchesTheOuterPoints()
        {
            var definition = Host.Run(
                "s = BoundingSphere Objects=[{0,0,0},{2,0,0},{0,2,0},{0,0,2},{0.5,0.5,0.5}]",
                "f = BoundingSphere Objects=[{0,0,0},{4,0,0},{0,3,0},{1,1,0}]",
                "x = BoundingSphere Objects=[{1,1,1}]");
            // Tetrahedron corner: the sphere is the circle of the far face; flat points: the circle of the right triangle.
            Assert.Equal(new[] { "{0, 0, 2}", "{0, 2, 0}", "{2, 0, 0}" }, definition.Items("s", 2).OrderBy(p => p));
            // The far face's circle has centre (2/3, 2/3, 2/3) and radius √(8/3). The origin lies
            // 2/√3 ≈ 1.15 from that centre, inside the sphere. The first curve of output 1 ends at
            // the top, z = 2/3 + √(8/3).
            Assert.Equal(22, definition.Items("s", 1).Length);
            Assert.Equal(2 / 3.0 + Math.Sqrt(8 / 3.0), Item<Curve>(definition, "s", 1).PointAtEnd.Z, 9);
            // For the right triangle (0,0), (4,0), (0,3), the centre is the hypotenuse midpoint
            // (2, 1.5) and the radius 2.5; a lone point gives no sphere.
            Assert.Equal(0, Item<Curve>(definition, "f", 1).PointAtEnd.DistanceTo(new Point3d(2, 1.5, 2.5)), 9);
            Assert.Single(definition.Items("f"));
            Assert.Empty(definition.Items("x"));
        }

        [Fact]
        public void MinimumRectangleTurnsWithTheHull()
        {
            var definition = Host.Run(
                "r = MinRect Objects=[{1,0,0},{0,1,0},{-1,0,0},{0,-1,0},polyline({0,0,0},{0.2,0.3,0})] Plane={0,0,3}",
                "b = MinRect Objects=[{0,0,0},{4,0,0},{4,2,0},{0,2,0},{2,1,5}]");
            // The short polyline lies inside the diamond of the unit points, so the rectangle is
            // the diamond itself: side √2, perimeter 4√2, placed on the given plane at z = 3.
            Assert.Equal(Math.Sqrt(2), double.Parse(definition.Items("r", 3).Single()), 9);
            Assert.Equal(4 * Math.Sqrt(2), Item<Curve>(definition, "r", 1).GetLength(), 9);
            Assert.Equal(3, Item<Plane>(definition, "r", 2).OriginZ, 9);
            // Without a plane, b is measured in world XY, so the lifted point (2,1,5) changes
            // nothing: centre (2,1,0), sides 4 and 2.
            Assert.Equal("Plane O{2, 1, 0} Z{0, 0, 1}", definition.Items("b", 2).Single());
            Assert.Equal(new[] { "4", "2" }, new[] { definition.Items("b", 3).Single(), definition.Items("b", 4).Single() });
        }

        [Fact]
        public void PrincipalAxesGiveTheBoxOfATurnedBlock()
        {
            var turn = Transform.Rotation(Math.PI / 6, Vector3d.ZAxis, Point3d.Origin);
            var corners = new Box(Plane.WorldXY, new Interval(0, 4), new Interval(0, 2), new Interval(0, 1)).GetCorners().Select(p => turn * p);
            // Round-trip invariant formatting hands the host the exact rotated coordinates.
            var definition = Host.Run("o = \"OBB PCA\" Objects=[" + string.Join(", ", corners.Select(p => "{" + string.Join(",", new[] { p.X, p.Y, p.Z }.Select(v => v.ToString("R", CultureInfo.InvariantCulture))) + "}")) + "]");
            var box = Item<Box>(definition, "o");
            Assert.Equal(new[] { 4.0, 2.0, 1.0 }, new[] { box.X.Length, box.Y.Length, box.Z.Length }.Select(l => Math.Round(l, 9)));
            Assert.Equal(1, Math.Abs(box.Plane.XAxis * (turn * Vector3d.XAxis)), 9);
        }

        [Fact]
        public void EllipseEnclosesCoplanarPoints()
        {
            var definition = Host.Run(
                "e = BoundingEllipse P=[{3,0,1},{-3,0,1},{0,1,1},{0,-1,1},{0.5,0.2,1}] T=0.00001",
                "w = BoundingEllipse P=[{3,0,0},{-3,0,0}]");
            var box = Item<Curve>(definition, "e").GetBoundingBox(true);
            Assert.Equal(new[] { 3.0, 1.0, 1.0 }, new[] { box.Max.X, box.Max.Y, box.Max.Z }.Select(v => Math.Round(v, 3)));
            Assert.Null(definition.Items("w").Single());
        }

        [Fact]
        public void ExplodeMovesObjectsAwayFromTheRelativeCentre()
        {
            var objects = "Objects=[polyline({0,0,0},{1,0,0}), polyline({4,0,0},{5,0,0}), {2,3,0}]";
            var definition = Host.Run("p = ExplodePositions " + objects, "c = ExplodePositions " + objects + " Factor=0.5 C={-1,-1,-1}");
            // The numbers fit a move of Factor × (object centre − centre). By default the centre
            // is the middle of the objects' box (x 0..5, y 0..3), so the segments move by −2 and 2
            // and the point by (−0.5, 1.5). With Factor=0.5 and C=−1 the centre sits at x = 0,
            // giving 0.25, 2.25 and 1.
            Assert.Equal(new[] { "{1.5, 4.5, 0}" }, definition.Items("p").Skip(2));
            Assert.Equal(new[] { -2.0, 2, -0.5 }, definition.Items("p", 1).Select((t, i) => Item<Transform>(definition, "p", 1, i).M03));
            Assert.Equal(new[] { 0.25, 2.25, 1 }, definition.Items("c", 1).Select((t, i) => Item<Transform>(definition, "c", 1, i).M03));
        }

        [Fact]
        public void StablePositionsAreTheHullFacesUnderTheCentreOfGravity()
        {
            var tetrahedron = Write("tetrahedron.obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nv 4 0 1\nf 1 3 2\nf 1 2 4\nf 2 3 4\nf 3 1 4\n");
            var square = Write("square.obj", "v 0 0 2\nv 1 0 2\nv 1 1 2\nv 0 1 2\nf 1 2 3 4\n");
            var definition = Host.Run(
                "t = ReadOBJ FileName=\"" + tetrahedron + "\" FlipYZ=false", "s = Stable Objects=t.0",
                "q = ReadOBJ FileName=\"" + square + "\" FlipYZ=false", "f = Stable Objects=q.0");
            // The base (0,1,2) is not under the centre (1.25, 0.25, 0.25); the largest face (0,2,3) comes first.
            Assert.Equal("1", definition.Items("s", 1).Single());
            Assert.Equal(3, definition.Items("s", 2).Length);
            var first = Item<Transform>(definition, "s", 2);
            var corners = new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(4, 0, 1) };
            // The face through corners 0, 2 and 3 has normal (1, 0, −4); laid on the ground it
            // leaves corner 1 at height 1/√17.
            Assert.Equal(new[] { 0, 1 / Math.Sqrt(17), 0, 0 }.Select(z => Math.Round(z, 9)), corners.Select(p => Math.Round((first * p).Z, 9)));
            Assert.Equal("0", definition.Items("f", 1).Single());
            // The first transform takes the square's centre (0.5, 0.5, 2) to the origin.
            Assert.Equal(0, (Item<Transform>(definition, "f", 2) * new Point3d(0.5, 0.5, 2)).DistanceTo(Point3d.Origin), 9);
        }
    }
}

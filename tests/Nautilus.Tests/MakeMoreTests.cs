using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class MakeMoreTests
    {
        private static T[] Values<T>(Definition definition, string name, int output = 0) => definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (T)g.ScriptVariable()).ToArray();

        /// <summary>
        /// Sums only the A-B-C triangle of each face; the second half of a quad is not counted.
        /// </summary>
        private static double Area(Mesh m) => m.Faces.Sum(f => Vector3d.CrossProduct(m.Vertices[f.B] - m.Vertices[f.A], m.Vertices[f.C] - m.Vertices[f.A]).Length / 2);

        // A 10 cube without its top, its faces seen from outside.
        private static string OpenBox()
        {
            var file = Path.Combine(Path.GetTempPath(), "nautilus-make-openbox.obj");
            // The top at z = 10 is left out, so the box is open and can unroll into a cross.
            File.WriteAllText(file, "v 0 0 0\nv 10 0 0\nv 10 10 0\nv 0 10 0\nv 0 0 10\nv 10 0 10\nv 10 10 10\nv 0 10 10\nf 1 4 3 2\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n");
            return "m = ReadOBJ FileName=\"" + file + "\" FlipYZ=false";
        }

        [Fact]
        public void UnrollMeshLaysTheFacesFlatAndCarriesTheGeometry()
        {
            // A fan of six faces around a saddle point (471 degrees around it) cannot lie flat in one piece.
            var saddle = Path.Combine(Path.GetTempPath(), "nautilus-make-saddle.obj");
            // A hexagon of radius 10 with heights alternating +5 and -5. Invariant formatting
            // keeps the decimal point whatever the culture.
            File.WriteAllText(saddle, "v 0 0 0\n" + string.Concat(Enumerable.Range(0, 6).Select(k => FormattableString.Invariant($"v {10 * Math.Cos(k * Math.PI / 3)} {10 * Math.Sin(k * Math.PI / 3)} {(k % 2 == 0 ? 5 : -5)}\n")))
                + string.Concat(Enumerable.Range(0, 6).Select(k => $"f 1 {k + 2} {(k + 1) % 6 + 2}\n")));
            var d = Host.Run(OpenBox(), "u = UnrollMesh M=m.0 C=[polyline({0,0,5},{10,0,5},{10,10,5})] R=[polyline({5,5,-1},{5,5,1}), polyline({5,-1,5},{5,1,5})] P=[{5,5,0}, {0,5,5}, {50,50,50}]",
                "s = ReadOBJ FileName=\"" + saddle + "\" FlipYZ=false", "v = UnrollMesh M=s.0", "e = UnrollMesh",
                "o = UnrollMesh M=m.0 C=[polyline({5,0,5},{5,0,20},{5,10,20},{5,10,5}), polyline({1,0,1},{9,0,1},{9,0,1.1},{9.1,0,1.1},{9.1,0,1.2})]");
            // The box opens into a cross of five squares (12 vertices), flattest folds first: the bottom stays whole.
            var flat = Values<Mesh>(d, "u", 1).Single();
            Assert.Equal(12, flat.Vertices.Count);
            Assert.Equal(500, Area(flat), 6);
            // Three squares of 10 across in each direction give 30 x 30, and Z is 0 because
            // everything lies flat.
            Assert.Equal(new[] { 30.0, 30, 0 }, new[] { flat.GetBoundingBox(true).Diagonal.X, flat.GetBoundingBox(true).Diagonal.Y, flat.GetBoundingBox(true).Diagonal.Z });
            Assert.Equal("False", d.Items("u", 5).Single());
            // The curve goes round a corner that the cross cuts open: two pieces of 10 (less a step of tolerance at the cut).
            Assert.Equal(new[] { 10.0, 9.9 }, Values<Curve>(d, "u", 2).Select(c => Math.Round(c.GetLength(), 6)));
            // Over the open top and back down: a piece on each side; a long segment then short ones: one piece.
            Assert.Equal(new[] { 5.0, 5, 8.3 }, Values<Curve>(d, "o", 2).Select(c => Math.Round(c.GetLength(), 6)));
            // The bottom's middle and the rivets through the bottom and the front; the far point is dropped.
            Assert.Equal(new[] { "{15, 15, 0}", "{5, 15, 0}" }, d.Items("u", 3));
            // The rivet lines through the bottom at (5, 5) and the front at (5, 0, 5) land on the
            // flat cross.
            Assert.Equal(new[] { "{15, 15, 0}", "{15, 5, 0}" }, d.Items("u", 4));
            // The saddle: four faces (314 degrees) then two; all six unfolded at once overlap.
            Assert.Equal(new[] { 4, 2 }, Values<Mesh>(d, "v", 1).Select(m => m.Faces.Count));
            Assert.Equal("True", d.Items("v", 5).Single());
            // With no mesh given, the component only warns and outputs nothing.
            Assert.Contains("failed to collect data", d.Messages("e", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void UnrollMeshAndPlanesTurnsThePlanesWithTheFaces()
        {
            var d = Host.Run(OpenBox(), "u = \"Unroll Mesh and planes\" M=m.0 Pl=[{5,5,0}, {5,5,9}] P=[{0,5,5}] D=2");
            // The plane on the bottom, its Z axis into the box: the flattened faces show their outside, so it points down.
            var plane = Values<Plane>(d, "u", 3).Single();
            Assert.Equal(new Point3d(15, 15, 0), plane.Origin);
            // Z points down because the faces are flattened showing their outside.
            Assert.Equal(-1, plane.ZAxis.Z, 9);
            Assert.Equal(new[] { "{15, 5, 0}" }, d.Items("u", 4));
        }

        [Fact]
        public void ReRollPutsTheCutOutBackOnTheMesh()
        {
            var d = Host.Run(OpenBox(), "u = UnrollMesh M=m.0", "r = ReRoll Mfrom=u.0 Mflat=u.1 B=[polyline({5,12,0},{25,12,0},{25,18,0},{5,18,0},{5,12,0})] H=[circle({15,15,0},2)]",
                "e = ReRoll Mfrom=u.0", "s = ReRoll Mfrom=u.0 Mflat=u.1 B=[polyline({5,12,0},{25,12,0},{25,18,0},{5,18,0},{5,12,0}), polyline({10,10,0},{20,10,0},{20,20,0},{10,20,0},{10,10,0})]",
                "c = ReRoll Mfrom=u.0 Mflat=u.1 B=[polyline({5,12,0},{25,12,0},{25,18,0},{5,18,0},{5,12,0}), polyline({10,10,0},{10,20,0},{20,20,0},{20,10,0},{10,10,0})]");
            // A strip 20 x 6 across the front, the bottom and the back, less a hole of radius 2 in the bottom: back in 3d it
            // runs from z = 5 down the front, across the bottom and up the back, every vertex on the box.
            var mesh = Values<Mesh>(d, "r").Single();
            var box = mesh.GetBoundingBox(true);
            Assert.Equal(new[] { 2.0, 0, 0, 8, 10, 5 }, new[] { box.Min.X, box.Min.Y, box.Min.Z, box.Max.X, box.Max.Y, box.Max.Z }.Select(x => Math.Round(x, 4)));
            // Every vertex lies on the front (y = 0), the back (y = 10) or the bottom (z = 0).
            Assert.All(mesh.Vertices.Select(v => (Point3d)v), p => Assert.Equal(0, new[] { p.Y, 10 - p.Y, p.Z }.Min(), 4));
            // Triangles bridging a fold cut its corner: the area is a little under 120 - 4 pi.
            Assert.InRange(Area(mesh), 100, 108);
            Assert.Empty(d.Items("e"));
            // Two overlapping borders, the second drawn clockwise: the same region as drawn counter-clockwise.
            Assert.Equal(Area(Values<Mesh>(d, "s").Single()), Area(Values<Mesh>(d, "c").Single()), 6);
        }

        [Fact]
        public void ContourWithThicknessKeepsTheSheetInsideOrOutside()
        {
            var pyramid = Path.Combine(Path.GetTempPath(), "nautilus-make-pyramid.obj");
            File.WriteAllText(pyramid, "v 0 0 0\nv 10 0 0\nv 10 10 0\nv 0 10 0\nv 5 5 10\nf 1 4 3 2\nf 1 2 5\nf 2 3 5\nf 3 4 5\nf 4 1 5\n");
            var d = Host.Run("m = ReadOBJ FileName=\"" + pyramid + "\" FlipYZ=false", "c = \"Make Contour with thickness\" Geom=m.0 Pln={0,0,5} Th=2 I=[true, false]",
                "o = \"Make Contour with thickness\" Geom=m.0 Pln={0,0,5} Th=2 Offset=1 NC=1", "e = \"Make Contour with thickness\" Geom={1,2,3}");
            // A sheet from z = 4 to 6 through a pyramid 10 high on a 10 square: cuts at z = 4.01, 5 and 5.99 (squares of
            // 5.99, 5 and 4.01, on a grid of 0.01; both runs fill the same branches); inside, the smallest; outside, the largest.
            Assert.Equal(new[] { 23.96, 20, 16.04 }, Values<Curve>(d, "c").Select(c => Math.Round(c.GetLength(), 6)).Distinct());
            Assert.Equal(new[] { 16.0, 24 }, Values<Curve>(d, "c", 1).Select(c => Math.Round(c.GetLength(), 6)));
            Assert.All(Values<Curve>(d, "c", 1), c => Assert.Equal(5, c.PointAtStart.Z, 9));
            // One cut, offset by 1 with round corners: 20 + 2 pi.
            Assert.InRange(Values<Curve>(d, "o", 1).Single().GetLength(), 20 + 2 * Math.PI - 0.01, 20 + 2 * Math.PI + 0.01);
            Assert.Contains("should be either Brep, Mesh", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }
    }
}

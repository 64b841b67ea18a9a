using System;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using NautilusHost;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class MakeTests
    {
        // The six faces of a 10 cube, counter-clockwise seen from outside; face 0 (the bottom) comes first.
        private const string Cube = "Curves=[polyline({0,0,0},{0,10,0},{10,10,0},{10,0,0},{0,0,0}), polyline({0,0,10},{10,0,10},{10,10,10},{0,10,10},{0,0,10}), " +
            "polyline({0,0,0},{10,0,0},{10,0,10},{0,0,10},{0,0,0}), polyline({0,10,0},{0,10,10},{10,10,10},{10,10,0},{0,10,0}), " +
            "polyline({0,0,0},{0,0,10},{0,10,10},{0,10,0},{0,0,0}), polyline({10,0,0},{10,10,0},{10,10,10},{10,0,10},{10,0,0})]";

        private static T[] Values<T>(Definition definition, string name, int output = 0) => definition.Components[name].Params.Output[output].VolatileData.FlattenData().Select(g => (T)g.ScriptVariable()).ToArray();

        // Area of a closed planar polyline: half the length of the sum of the cross products of its points.
        private static double Area(Curve curve)
        {
            curve.TryGetPolyline(out var pl);
            return Enumerable.Range(0, pl.Count - 1).Aggregate(Vector3d.Zero, (sum, i) => sum + Vector3d.CrossProduct((Vector3d)pl[i], (Vector3d)pl[i + 1])).Length / 2;
        }

        [Fact]
        public void FingerJointObjectsKeepTheirPattern()
        {
            var d = Host.Run("f = FJRegular Width=3 Length=0.4", "t = FJ2 Ratio1=0.3 Ratio2=0.2", "b = FJBits nBits=5 Shuffle=true Seed=3", "c = FJBits nBits=5",
                "m = FJBits nBits=30");
            Assert.Equal("Finger Joint Regular (width 3, length 0.4, thickness 1)", d.Items("f").Single());
            // 2 R1 + 2 R2 + Min(R1, R2) = 1.2 > 1: all scaled by 1 / 1.2.
            Assert.StartsWith("Finger Joint Two (ratios 0.25, 0.167, 0.167", d.Items("t").Single());
            // Codes of 5 bits up to reversal: (32 + 8) / 2; shuffled, the same codes in another order.
            Assert.Equal("20", d.Items("b", 1).Single());
            // At most 20 bits: (2^20 + 2^10) / 2 codes, listed in a second.
            Assert.Equal("524800", d.Items("m", 1).Single());
            var codes = d.Items("c", 2);
            Assert.Equal(20, codes.Distinct().Count());
            Assert.All(codes, code => Assert.True(string.CompareOrdinal(code, new string(code.Reverse().ToArray())) <= 0));
            Assert.NotEqual(codes, d.Items("b", 2));
            Assert.Equal(codes.OrderBy(x => x), d.Items("b", 2).OrderBy(x => x));
        }

        [Fact]
        public void MakeFingerJointInterlocksTheFacesOfACube()
        {
            var d = Host.Run("f = FJRegular Width=2", "m = FingerJoint " + Cube + " Finger=f.0", "w = FingerJoint " + Cube + " Finger=f.0 Method=false");
            // Edges of 10 in 5 fingers of 2, going 0.5 out or in; the bottom face owns the ends of its edges, whose
            // corner squares are cut: 100 + 4 (2.5 - 2) - 4 * 0.25.
            var bottom = Values<Curve>(d, "m").First();
            Assert.Equal(101, Area(bottom), 6);
            Assert.Equal(60, bottom.GetLength(), 6);
            Assert.Equal(6, d.Items("m", 2).Length);
            // Left face: two fingers and three notches on each edge, the end notches overlapping at the corners.
            Assert.Equal(100 + 4 * (2 - 3) * 2 * 0.5 + 4 * 0.25, Area(Values<Curve>(d, "m")[4]), 6);
            // Walking the edges instead: the corners are where the offset edges cross (11 x 11 less eight notches).
            Assert.Equal(121 - 16, Area(Values<Curve>(d, "w").First()), 6);
        }

        [Fact]
        public void MakeFingerJoint2FillsTheCubeCornersAndExtrudes()
        {
            var d = Host.Run("f = FJRegular Width=2", "k = FingerJoint2 " + Cube + " Finger=f.0 Corner=true", "c = FingerJoint2 " + Cube + " Finger=f.0 Orient=2");
            // With corner tabs the bottom keeps its four corner squares: 11 x 11 less eight notches of 2 x 1.
            Assert.Equal(121 - 16, Area(Values<Curve>(d, "k").First()), 6);
            // Breps: both sides of the face plus its outline times the thickness.
            Assert.Equal(2 * 105 + 60, Values<Brep>(d, "k", 3).First().GetArea(), 6);
            Assert.Equal(2 * 101 + 60, Values<Brep>(d, "c", 3).First().GetArea(), 6);
            // Orient 2: the faces turned the other way, so the planes face in.
            Assert.Equal(new Vector3d(0, 0, 1), Values<Plane>(d, "c", 2).First().ZAxis);
        }

        [Fact]
        public void FingerAngleGivesTheDihedralAngles()
        {
            var d = Host.Run("f = FJRegular", "a = FingerAngle " + Cube + " Finger=f.0",
                "t = FingerAngle Curves=[polyline({0,0,0},{0,10,0},{10,10,0},{10,0,0},{0,0,0}), polyline({0,0,0},{10,0,0},{10,-5,8.660254},{0,-5,8.660254},{0,0,0})] Finger=f.0");
            Assert.Equal(12, Values<double>(d, "a", 1).Length);
            Assert.All(Values<double>(d, "a", 1), a => Assert.Equal(Math.PI / 2, a, 9));
            Assert.Equal(2 * Math.PI / 3, Values<double>(d, "t", 1).Single(), 6);
            Assert.Equal(10, Values<Curve>(d, "t").Single().GetLength(), 9);
            Assert.Equal("Licence < 1 => Component will output partial results", d.Messages("t", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void MakeTabs2KeepsHalfTheFacesAtLicenceZero()
        {
            var d = Host.Run("o = Tabs2 " + Cube + " TabWidth=2");
            Assert.Equal(3, d.Components["o"].Params.Output[0].VolatileData.PathCount);
            Assert.Equal(6, d.Items("o", 2).Length);
            Assert.Equal(101, Area(Values<Curve>(d, "o").First()), 6);
        }

        [Fact]
        public void ConnectorBasicIsATenonedBar()
        {
            var d = Host.Run("c = ConnectorBasic Width=6 SlotWidth=3 Thickness=1 SheetThickness=1 SheetDistance=10 OffsetInSheet=0.05");
            // Body 6 x 9 between the sheets, tenons 3 x 1 through them.
            var outline = Values<Curve>(d, "c", 1).Single();
            Assert.Equal(60, Area(outline), 6);
            Assert.Equal(34, outline.GetLength(), 6);
            Assert.Equal(2 * 60 + 34, Values<Brep>(d, "c", 2).Single().GetArea(), 6);
            Assert.Equal(2 * (3.1 + 1.1), Values<Curve>(d, "c", 3).Single().GetLength(), 6);
        }

        [Fact]
        public void ConnectorClickEndsInBarbs()
        {
            var d = Host.Run("c = Click SheetDistance=10 GripAngleDeg=20 GripLateralMovement=0.5 GripHeight=1 GripDepth=4");
            // Past the sheet (0.5 beyond its middle), barbs 1 high whose outer faces lean 20 degrees over 0.5.
            var top = 0.5 + 1 + 0.5 / Math.Tan(Math.PI / 9);
            var box = Values<Brep>(d, "c", 2).Single().GetBoundingBox(true);
            Assert.Equal(-top, box.Min.Z, 5);
            Assert.Equal(10 + top, box.Max.Z, 5);
            Assert.Equal(6, box.Diagonal.X, 5);
            // Split tenons: the slit (0.5 each side of the axis) goes 4 down from the top; the barbs stick out 0.5 past
            // the slot (3) on a face rising 5 degrees from the sheet.
            Values<Curve>(d, "c", 1).Single().TryGetPolyline(out var pl);
            Assert.Contains(pl, p => p.DistanceTo(new Point3d(0.5, 10 + top - 4, 0)) < 1e-9);
            Assert.Contains(pl, p => p.DistanceTo(new Point3d(2, 10.5 + 0.5 * Math.Tan(Math.PI / 36), 0)) < 1e-9);
        }

        [Fact]
        public void ConnectorClickAndBasicSlidesInOneSheetAndClicksInTheOther()
        {
            var d = Host.Run("c = ConnectorClic SheetDistance=10", "k = Click SheetDistance=10");
            var box = Values<Brep>(d, "c", 2).Single().GetBoundingBox(true);
            Assert.Equal(-0.5, box.Min.Z, 5);
            Assert.Equal(Values<Brep>(d, "k", 2).Single().GetBoundingBox(true).Max.Z, box.Max.Z, 5);
            Assert.Equal(Values<Curve>(d, "k", 1).Single().GetLength(), Values<Curve>(d, "c", 5).Single().GetLength(), 9);
            Assert.Equal(Values<Curve>(d, "c", 1).Single().GetLength(), Values<Curve>(d, "c", 4).Single().GetLength(), 9);
            Assert.Equal(8.4, Values<Curve>(d, "c", 3).Single().GetLength(), 9);
        }

        [Fact]
        public void ConnectorOrientsAndPopulationsAreObjects()
        {
            var d = Host.Run("o = OrientOnCurve Adeg=45", "v = Orient V={0,2,0}", "r = ConnectorRadius D=15", "a = ConnectorAround D=20 Min=2 Max=5");
            Assert.Equal("Connector Orient Curve (45 deg)", d.Items("o").Single());
            Assert.Equal("Connector Orient On Vector 0,2,0", d.Items("v").Single());
            Assert.Equal("Connector Populate Radius (distance 15, offset ratio 1.2)", d.Items("r").Single());
            Assert.Equal("Connectors Populate Around (distance 20, offset ratio 1.2, 2 to 5)", d.Items("a").Single());
        }

        [Fact]
        public void ConnectedSlicesPutConnectorsInBothSlices()
        {
            var box = Path.Combine(Path.GetTempPath(), "nautilus-make-box.obj");
            File.WriteAllText(box, "v 0 0 0\nv 40 0 0\nv 40 30 0\nv 0 30 0\nv 0 0 25\nv 40 0 25\nv 40 30 25\nv 0 30 25\nf 1 4 3 2\nf 5 6 7 8\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n");
            var d = Host.Run("m = ReadOBJ FileName=\"" + box + "\" FlipYZ=false", "c = ConnectorBasic SheetDistance=10", "v = Orient V={0,1,0}",
                "o = OrientOnCurve", "r = ConnectorRadius D=15", "a = ConnectorAround D=20 Min=2 Max=5",
                "s = ConnectedSlices Geom=m.0 Pln={0,0,1} C=c.0 Pop=r.0 4=v.0", "t = ConnectedSlices Geom=m.0 Pln={0,0,1} C=c.0 Pop=a.0 4=o.0");
            // Slices at z = 1, 11, 21: the box's section, then the slots (3.1 x 1.1) of the connectors below and above.
            var slices = d.Components["s"].Params.Output[0].VolatileData;
            Assert.Equal(3, slices.PathCount);
            Assert.Equal(140, Values<Curve>(d, "s").First().GetLength(), 6);
            // Kept 1.2 x 3.04 (half the diagonal of 6 x 1) from the sides: a grid of step 15 centred on the box fits
            // x = 5, 20, 35 at y = 15, the connectors turned along Y.
            var bars = Values<Brep>(d, "s", 2).Select(b => b.GetBoundingBox(true)).ToArray();
            Assert.Equal(new[] { 5.0, 20, 35, 5, 20, 35 }, bars.Select(b => Math.Round(b.Center.X, 4)));
            Assert.All(bars, b => Assert.Equal(new[] { 1.0, 6, 11 }, new[] { b.Diagonal.X, b.Diagonal.Y, b.Diagonal.Z }.Select(x => Math.Round(x, 4))));
            Assert.Equal(7, slices.get_Branch(slices.Paths[1]).Count);
            // Around: the inset outline (32.7 x 22.7) is 110.8 long, 6 connectors at 20 apart, at most 5.
            Assert.Equal(10, Values<Curve>(d, "t", 1).Length);
        }
        // Two 10 x 6 upright rectangles crossing square in their middles, and a 10 x 10 floor at height 2.
        private const string Crate = "C=[polyline({0,5,0},{10,5,0},{10,5,6},{0,5,6},{0,5,0}), polyline({5,0,0},{5,10,0},{5,10,6},{5,0,6},{5,0,0})";

        [Fact]
        public void RegionSlitsCutHalfWayIntoEachSheet()
        {
            var d = Host.Run("s = RegionSlitsExt " + Crate + "] Th=[1, 2]", "f = RegionSlitsExt " + Crate + ", polyline({0,0,2},{10,0,2},{10,10,2},{0,10,2},{0,0,2})] Th=[1, 2] I=4",
                "b = RegionSlitsExt C=[polyline({0,0,0},{1,0,0},{1,1,1},{0,1,0},{0,0,0}), " + Crate.Substring(3) + "] Th=[3, 1, 2]");
            // Each slit half the height (3), as wide as the other sheet: 2 in the first, 1 in the second.
            Assert.Equal(new[] { 60.0 - 6, 60 - 3 }, Values<Curve>(d, "s").Select(c => Math.Round(Area(c), 6)));
            Assert.Equal(new[] { 32.0 + 6, 32 + 6 }, Values<Curve>(d, "s").Select(c => Math.Round(c.GetLength(), 6)));
            // Index 4 of 3: the second sheet, slit by the first (1 wide, from the middle down) and by the floor (1 thick,
            // from the middle to one end), which cuts off a piece 4.5 x 1.5 under it.
            Assert.Equal(new[] { 60 - 3 - 4.5 - 4.5 * 1.5, 4.5 * 1.5 }, Values<Curve>(d, "f").Select(c => Math.Round(Area(c), 6)));
            Assert.Equal("2", d.Items("f", 1).Single());
            // A curve left out keeps the thicknesses of the others in place.
            Assert.Equal(new[] { "1", "2" }, d.Items("b", 1));
        }

        [Fact]
        public void RegionSlitsV2GivesSheetsThicknessesAndPlanes()
        {
            var d = Host.Run("v = RegionSlitsExtV2 " + Crate + ", polyline({0,0,0},{1,0,0},{1,1,1},{0,1,0},{0,0,0})] Th=[1, 2]",
                "b = RegionSlitsExtV2 C=[polyline({0,0,0},{1,0,0},{1,1,1},{0,1,0},{0,0,0}), " + Crate.Substring(3) + "] Th=[3, 1, 2]");
            Assert.Equal(new[] { 60.0 - 6, 60 - 3 }, Values<Curve>(d, "v").Select(c => Math.Round(Area(c), 6)));
            Assert.Equal(new[] { "1", "2" }, d.Items("v", 1));
            Assert.Equal(new[] { "1", "2" }, d.Items("b", 1));
            Assert.Equal(new[] { new Vector3d(0, 1, 0), new Vector3d(1, 0, 0) }, Values<Plane>(d, "v", 2).Select(p => p.ZAxis));
            Assert.Equal("Curve n°2 has a problem, null, not valid or planar", d.Messages("v", GH_RuntimeMessageLevel.Warning));
            Assert.Equal("Licence < 1 => Component will output partial results", d.Messages("v", GH_RuntimeMessageLevel.Error));
        }
    }
}

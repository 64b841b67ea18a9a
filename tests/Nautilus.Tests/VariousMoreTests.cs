/*
 * Checks a mix of components: some that change objects in Rhino's document by their Guids, one
 * that reads the components out of a ghx file, extrusion and hole finding on breps, inverse
 * distance interpolation of colours, numbers, vectors and points, materials, sun and moon
 * positions, random vectors, and a human figure built by a static method called through
 * reflection. Rhino objects are added with "rhino" lines in Host.Run and read back through the
 * Guid a component got as input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Xunit;

namespace Nautilus.Tests
{
    public class VariousMoreTests
    {
        /// <summary>
        /// Gives n + 1 points on a circle of radius r centred at (10, 10), from angle from to angle
        /// to, written with invariant formatting so decimals use a point.
        /// </summary>
        private static string Arc(double r, double from, double to, int n) => string.Join(",", Enumerable.Range(0, n + 1).Select(k =>
            FormattableString.Invariant($"{{{10 + r * Math.Cos(from + (to - from) * k / n)},{10 + r * Math.Sin(from + (to - from) * k / n)},0}}")));

        // The geometry in Rhino's document of the Guid that a component got as its first input.
        private static GeometryBase Rhino(NautilusHost.Definition d, string component, int index) =>
            RhinoDoc.ActiveDoc.Objects.Find(new Guid(d.Components[component].Params.Input[0].VolatileData.FlattenData()[index].ToString())).Geometry;

        [Fact]
        public void ChangesTheRadiusOfCirclesOfTheRadiusAskedOnly()
        {
            // The third Guid is new and names no object in the document.
            var d = Host.Run("a = rhino circle({0,0,0}, 2)", "b = rhino circle({9,0,0}, 5)", "c = ChangeRadius Guid=[a.0, b.0, \"" + Guid.NewGuid() + "\"] Rfrom=2 Rto=3 T=10 Run=true",
                "w = ChangeRadius Guid=a.0 Rfrom=3 Rto=3.1 T=10 Run=true");
            // A curve that is not a circle counts as radius 0.
            double Radius(int index) => ((Curve)Rhino(d, "c", index)).TryGetCircle(out var circle) ? circle.Radius : 0;
            // Only the circle of radius 2 becomes 3; the one of radius 5 is kept.
            Assert.Equal(new[] { 3.0, 5.0 }, new[] { Radius(0), Radius(1) });
            // w asks for a change from 3 to 3.1 with T=10 and gets a warning instead.
            Assert.Contains("infinite loop", d.Messages("w", GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void TransformsTheRhinoObjectsOnRun()
        {
            var d = Host.Run("p = rhino polyline({0,0,0},{1,0,0})", "q = rhino polyline({0,0,0},{1,0,0})", "t = TransformGeom Guid=[p.0, \"" + Guid.NewGuid() + "\"] T=move({0,0,7}) Run=true",
                "f = TransformGeom Guid=q.0 T=move({0,0,7}) Run=false");
            Assert.Equal(new Point3d(1, 0, 7), ((Curve)Rhino(d, "t", 0)).PointAtEnd);
            // Run=false leaves the object where it was.
            Assert.Equal(new Point3d(1, 0, 0), ((Curve)Rhino(d, "f", 0)).PointAtEnd);
        }

        [Fact]
        public void ListsTheComponentsOfAGhxFile()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.ghx");
            string Item(string name, string value) => "<item name=\"" + name + "\">" + value + "</item>";
            string Object(string guid, string lib, string name, string nick) => "<chunk name=\"Object\"><items>" + Item("GUID", guid) + lib + "</items><chunks><chunk name=\"Container\"><items>"
                + Item("Name", name) + Item("NickName", nick) + "</items></chunk></chunks></chunk>";
            // This Id ties the library chunk to the first object's Lib item.
            var library = "de542c5b-7e56-4a06-8116-00e2b9b676c0";
            // Writes a small archive: one library chunk with Id and Name, then two objects, the
            // first with a Lib item naming that library and the second without one.
            File.WriteAllText(file, "<Archive name=\"Root\"><chunks><chunk name=\"Definition\"><chunks><chunk name=\"GHALibraries\"><chunks><chunk name=\"Library\"><items>" + Item("Id", library)
                + Item("Name", "Nautilus") + "</items></chunk></chunks></chunk><chunk name=\"DefinitionObjects\"><chunks>" + Object("74bf5ced-ce3e-4f52-ab95-21c7995deb79", Item("Lib", library), "Planet Radius", "Radii")
                + Object("57da07bd-ecab-415d-9d86-af36d7073abc", "", "Number Slider", "Size") + "</chunks></chunk></chunks></chunk></chunks></Archive>");
            var d = Host.Run("f = Plugins F=\"" + file + "\"", "m = Plugins F=\"" + file + ".missing\"");
            // Output 0 gives the names and output 1 the nicknames.
            Assert.Equal(new[] { "Planet Radius", "Number Slider" }, d.Items("f", 0));
            Assert.Equal(new[] { "Radii", "Size" }, d.Items("f", 1));
            // An object with no Lib item is counted as Grasshopper's, and outputs 3 and 4 stay
            // empty for it.
            Assert.Equal(new[] { "Nautilus", "Grasshopper" }, d.Items("f", 2));
            Assert.Equal(new[] { "Nautilus", "" }, d.Items("f", 3));
            Assert.Equal(new[] { "Various", "" }, d.Items("f", 4));
            // A file that does not exist gives no output.
            Assert.Empty(d.Items("m"));
        }

        [Fact]
        public void ExtrudesAPlanarCurveToBothSides()
        {
            var d = Host.Run("e = ExtrudeSheet Curve=polyline({0,0,5},{10,0,5},{10,10,5},{0,10,5},{0,0,5}) Thickness=2", "n = ExtrudeSheet Curve=polyline({0,0,0},{1,0,0},{1,1,0},{0,1,1})");
            // The square at z = 5 is extruded 1 each way, to z 4 to 6; the area is 2 * 100 + 4 *
            // 10 * 2 = 280.
            Assert.Equal("Brep (6 faces, area 280, box {0, 0, 4} to {10, 10, 6})", d.Items("e").Single());
            // A polyline with one corner lifted is not planar.
            Assert.Equal("Curve must be planar", d.Messages("n", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void FindsTheHoleThroughAPlateAndNoneInAPeg()
        {
            // The angle at which a circle of radius 3 is 0.01 off its middle line.
            var a = Math.Asin(0.01 / 3);
            // A 20 by 20 plate with a slit 0.02 wide from the left side into a round hole of
            // radius 3 at (10, 10), traced by 48 segments of the arc.
            var plate = "polyline({0,0,0},{20,0,0},{20,20,0},{0,20,0},{0,10.01,0}," + Arc(3, Math.PI - a, a - Math.PI, 48) + ",{0,9.99,0},{0,0,0})";
            var d = Host.Run("k = ExtrudeSheet Curve=" + plate + " Thickness=2", "h = BrepHoles Brep=k.0", "f = BrepHoles Brep=k.0 Ratio=0.999",
                "e = ExtrudeSheet Curve=polyline(" + Arc(3, 0, 2 * Math.PI, 24) + ")", "p = BrepHoles Brep=e.0");
            var plane0 = ((Grasshopper.Kernel.Types.GH_Plane)d.Components["h"].Params.Output[0].VolatileData.FlattenData().Single()).Value;
            // Adds the distance of the plane's origin from (10, 10, -1) to how far its Z axis is
            // from -Z; both must be near 0.
            Assert.InRange(plane0.Origin.DistanceTo(new Point3d(10, 10, -1)) + (plane0.ZAxis + Vector3d.ZAxis).Length, 0, 1e-6);
            // Output 2 is the radius of the hole.
            Assert.Equal(3, double.Parse(d.Items("h", 2).Single()), 6);
            Assert.Equal(new[] { "True", "False" }, new[] { d.Items("h", 3).Single(), d.Items("h", 4).Single() });
            // Output 5 falls just under 1 for the 48 sided hole.
            Assert.InRange(double.Parse(d.Items("h", 5).Single()), 0.995, 0.999);
            // Ratio=0.999 sets a bar the hole does not reach, so no radius comes out.
            Assert.Empty(d.Items("f", 2));
            // A solid round peg has no hole.
            Assert.Empty(d.Items("p", 2));
        }

        [Fact]
        public void InterpolatesColoursNumbersAndVectorsByInverseDistance()
        {
            var d = Host.Run("c = InvDistColors Pr=[{0,0,0},{10,0,0}] Cr=[\"255,0,0\", \"0,0,255\"] Pp=[{0,0,0},{2.5,0,0},{20,0,0}]",
                "n = InvDistNum Pr=[{0,0,0},{10,0,0},{0,10,0}] Wr=[0, 10, 20] Pw=2 Pp=[{5,0,0},{5,5,0}]",
                "v = InvDistVect Pr=[{0,0,0},{10,0,0}] Vr=[{1,0,0},{0,1,0}] Pp=[{2.5,0,0},{10,0,0}]",
                "e = InvDistVect Pr=[{0,0,0}] Vr=[{1,0,0},{0,1,0}] Pp={1,0,0}");
            // At the first point the colour is exactly red; at 2.5 the weights 1/2.5 and 1/7.5
            // give 0.75 red and 0.25 blue, 191 and 64; at 20 the weights 1/20 and 1/10 give a
            // third and two thirds, 85 and 170.
            Assert.Equal(new[] { "255,255,0,0", "255,191,0,64", "255,85,0,170" }, d.Items("c"));
            // With Pw=2 at (5,0,0) the weights are 1/25, 1/25 and 1/125, so (0 + 10/25 + 20/125) /
            // (11/125) = 6.3636; at (5,5,0) all three are sqrt50 away, giving the mean 10.
            Assert.Equal(new[] { "6.363636364", "10" }, d.Items("n"));
            // At 2.5 the vectors mix 0.75 and 0.25; at (10,0,0) the point sits on the second and
            // takes it whole.
            Assert.Equal(new[] { "{0.75, 0.25, 0}", "{0, 1, 0}" }, d.Items("v"));
            // One point and two vectors: the counts differ.
            Assert.Equal("There must be the same number of points and colors", d.Messages("e", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void PointsOfACloudPullTowardsTheirNearbyMean()
        {
            var d = Host.Run("p = InvDistPoints Pr=[{0,0,0},{2,0,0},{0,5,0}] Radius=3 Pg=[{1,0,0},{1,1,0},{0,5,0},{50,0,0}]");
            // Within radius 3, (1,0,0) is at the mean of (0,0,0) and (2,0,0) and (1,1,0) is one
            // above it, so the outputs are moves to the nearby mean; (0,5,0) is its own mean and
            // (50,0,0) has no neighbours.
            Assert.Equal(new[] { "{0, 0, 0}", "{0, -1, 0}", "{0, 0, 0}", "{0, 0, 0}" }, d.Items("p"));
        }

        [Fact]
        public void MaterialsCarryTheirInputs()
        {
            var texture = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bump.png");
            // The texture file only has to exist.
            File.WriteAllText(texture, "x");
            var d = Host.Run("s = \"Material Simple\" DiffuseColor=\"0,128,255\" Reflection=0.25 Smoothness=0.75",
                "c = \"Material Options\" DiffuseColor=\"10,20,30\" Reflectivity=1.5 Transparency=0.4 IndexOfRefraction=2.5",
                "t = MaterialTextures fB=\"" + texture + "\" fD=\"missing.png\"");
            Assert.StartsWith("Basic material (diffuse 0,128,255, reflection 255,255,255 x0.25, glossiness 0.75,", d.Items("s").Single());
            // Reflectivity 1.5 comes out as 1.
            Assert.Contains("diffuse 10,20,30, reflection 255,255,255 x1, glossiness 0.5,", d.Items("c").Single());
            Assert.Contains("transparency 0.4 0,0,0, refraction glossiness 0, IOR 2.5,", d.Items("c").Single());
            Assert.StartsWith("Basic material (diffuse 255,0,0,", d.Items("t").Single());
            // Only the bump texture that exists is listed; missing.png is left out.
            Assert.EndsWith("textures Bump=" + texture + ")", d.Items("t").Single());
        }

        [Fact]
        public void PlacesTheSunAndTheMoonInTheSky()
        {
            var d = Host.Run("s = PlanetCoordinate Date=\"2000-01-01 12:00\" Long=0 Lat=0", "m = PlanetCoordinate Date=\"1990-04-19 00:00\" Long=0 Lat=0 Name=\"Moon\"", "r = PlanetRadius");
            double Value(string name, int output) => double.Parse(d.Items(name, output).Single());
            // Outputs 0 and 1 are two angles of the sun; output 2 is a distance in metres, 0.9833
            // of 149597870700.
            Assert.Equal(178.06, Value("s", 0), 2);
            Assert.Equal(66.95, Value("s", 1), 2);
            Assert.Equal(0.9833, Value("s", 2) / 149597870700, 4);
            Assert.Equal(109.54, Value("m", 0), 2);
            Assert.Equal(-12.88, Value("m", 1), 2);
            // Output 3 is the moon's radius in metres.
            Assert.Equal(1737400, Value("m", 3));
            // Output 0 of PlanetRadius lists names and output 1 radii, matched by position.
            Assert.Equal("6371000", d.Items("r", 1)[d.Items("r").ToList().IndexOf("Earth")]);
            Assert.Contains("Unknown planet name Vulcan", Host.Run("v = PlanetCoordinate Name=\"Vulcan\"").Messages("v", GH_RuntimeMessageLevel.Error));
        }

        [Fact]
        public void RandomVectorsStayInTheirCone()
        {
            var d = Host.Run("r = RndVect D={0,0,5} A=10 N=50 S=1", "s = RndVect D={0,0,5} A=10 N=50 S=1");
            var vectors = d.Components["r"].Params.Output[0].VolatileData.FlattenData().Select(g => ((Grasshopper.Kernel.Types.GH_Vector)g).Value).ToList();
            Assert.Equal(50, vectors.Count);
            // Every vector is within 10 degrees, pi/18, of the direction D.
            Assert.All(vectors, v => Assert.InRange(Vector3d.VectorAngle(v, Vector3d.ZAxis), 0, Math.PI / 18));
            // The vectors are unit length even though D is 5 long.
            Assert.All(vectors, v => Assert.Equal(1, v.Length, 9));
            // The same seed S gives the same vectors.
            Assert.Equal(d.Items("r"), d.Items("s"));
        }

        [Fact]
        public void TheHumanIsBuiltOfBreps()
        {
            // GetBrepHuman is static, takes four numbers and returns a list of breps.
            var human = (List<Brep>)Host.Plugin.Assembly.GetType("Nautilus.Human").GetMethod("GetBrepHuman").Invoke(null, new object[] { 1800.0, 90.0, 0.28, 0.5 });
            var box = BoundingBox.Empty;
            // The union of all their boxes.
            human.ForEach(b => box.Union(b.GetBoundingBox(true)));
            Assert.Equal(6, human.Count);
            Assert.Equal(new Point3d(-676, -140, 0), box.Min);
            Assert.Equal(1530, box.Max.Z, 6);
        }
    }
}

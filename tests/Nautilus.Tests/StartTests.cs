/*
 * Checks that the plugin loads under its name and category symbol, lists its components and has 24
 * pixel wide icons, then runs single components to see how inputs are gathered: a widget fed into
 * an input, a list given to an item input, and a missing required input.
 */
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Xunit;

namespace Nautilus.Tests
{
    public class StartTests
    {
        [Fact]
        public void PluginLoadsAndListsComponentsWithIcons()
        {
            var output = new StringWriter();
            Host.Plugin.List(output);
            Assert.Equal("Nautilus", Host.Plugin.Info.Name);
            Assert.Equal(GH_LoadingInstruction.Proceed, Host.Plugin.Loading);
            Assert.Equal('N', Grasshopper.Instances.ComponentServer.CategorySymbols["Nautilus"]);
            Assert.Contains("Topology | Index to Is True (IndexToTrue)", output.ToString());
            var resources = Host.Plugin.Assembly.GetType("Nautilus.Properties.Resources");
            // Every Bitmap property of the resources class must be 24 pixels wide.
            foreach (var icon in resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(p => p.PropertyType == typeof(Bitmap)))
            {
                Assert.Equal(24, ((Bitmap)icon.GetValue(null)).Width);
            }
        }

        [Fact]
        public void WidgetsThatComponentsPutOnTheCanvasFeedTheirInputs()
        {
            var definition = Host.Run("d = Download URL=\"http://127.0.0.1:1/none.txt\"");
            var input = definition.Components["d"].Params.Input[1];
            // Download gets a boolean toggle as the only source of input 1.
            Assert.IsType<Grasshopper.Kernel.Special.GH_BooleanToggle>(input.Sources.Single());
            // The output is the URL's file name in the temp folder.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "none.txt"), definition.Items("d").Single());
        }

        [Fact]
        public void ItemInputsGivenListsRunOncePerItem()
        {
            var definition = Host.Run("p = PIO Geometry=polyline({0,0,0},{2,0,0},{2,2,4}) RelativePosition=[0, 0.5, 1]");
            // Each of the three positions gives a plane; the origins keep x and y at 1, the middle
            // of the polyline's box, and rise to 0, 2 and 4 of its height.
            Assert.Equal(new[] { "Plane O{1, 1, 0} Z{0, 0, 1}", "Plane O{1, 1, 2} Z{0, 0, 1}", "Plane O{1, 1, 4} Z{0, 0, 1}" }, definition.Items("p"));
        }

        [Fact]
        public void MissingRequiredInputStopsTheSolveWithAWarning()
        {
            var definition = Host.Run("p = PIO RelativePosition=0.5");
            Assert.Empty(definition.Items("p"));
            // G was not given, so the component warns and gives no output.
            Assert.Contains("Input parameter G failed to collect data", definition.Messages("p", GH_RuntimeMessageLevel.Warning));
        }
    }
}

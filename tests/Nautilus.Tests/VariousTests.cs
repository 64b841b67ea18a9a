/*
 * These tests drive named components through Host.Run, one "name = Component Input=value" string
 * each, and read outputs back by name with Items, optionally picking an output index. They check
 * the licence level without a key, plane placement, file lookup, and an HTTP download from a local
 * listener.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace Nautilus.Tests
{
    public class VariousTests
    {
        [Fact]
        public void LicenceStaysAtLevelZeroWithoutAKeyAndTheLogSaysWhy()
        {
            var definition = Host.Run("l = LicInfo", "g = NautilusLog", "c = NautilusLog Clear=true");
            Assert.Contains("Licence level for this user is :0", definition.Items("l").Single());
            Assert.Equal(0, ELDEREX.SingletonLicence.Instance.GetLicenceLevel());
            Assert.Contains(definition.Items("g"), line => line.Contains("Licence: no public key file"));
            Assert.Empty(definition.Items("c"));
        }

        [Fact]
        public void PlaneSitsAtTheRelativeHeightOfTheBoundingBox()
        {
            var definition = Host.Run("p = PIO Geometry=polyline({0,0,0},{10,0,0},{10,4,8}) Vector={0,0,2} RelativePosition=0.25");
            // The box spans x 0..10, y 0..4 and z 0..8, so the origin is the box centre (5, 2) in
            // x and y, and 0.25 × 8 = 2 in z.
            Assert.Equal("Plane O{5, 2, 2} Z{0, 0, 1}", definition.Items("p").Single());
        }

        [Fact]
        public void FileRadarFindsAFileBesideTheDefinition()
        {
            // The file is written to the base directory so that the relative "radar.txt" resolves
            // beside it; output 1 reports how each path was found.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "radar.txt");
            File.WriteAllText(file, "x");
            var definition = Host.Run("r = FileRadar Path=\"radar.txt\"", "a = FileRadar Path=\"" + file + "\"", "e = FileRadar Path=\" \"");
            Assert.Equal(file, definition.Items("r", 0).Single());
            Assert.Contains("Found in Grasshopper file directory", definition.Items("r", 1).Single());
            Assert.Contains("Found immediately", definition.Items("a", 1).Single());
            Assert.Equal("Input path is empty.", definition.Items("e", 1).Single());
        }

        [Fact]
        public void DownloadsAFileIntoTheTemporaryFolder()
        {
            // Binding port 0 lets the OS choose a free port, which is released straight away for
            // the HttpListener to take.
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var name = "nautilus-" + Guid.NewGuid().ToString("N") + ".txt";
            // The thread answers exactly one request with "served" and then ends.
            var server = new Thread(() =>
            {
                var context = listener.GetContext();
                var body = Encoding.UTF8.GetBytes("served");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            server.Start();
            var definition = Host.Run("d = Download URL=\"http://127.0.0.1:" + port + "/" + name + "\" D=true");
            var path = definition.Items("d").Single();
            Assert.Equal(Path.Combine(Path.GetTempPath(), name), path);
            server.Join(10000);
            // Polls up to 300 × 100 ms (30 s) because the file may not be written or filled yet
            // when Run returns.
            for (var i = 0; i < 300 && !(File.Exists(path) && new FileInfo(path).Length > 0); i++)
            {
                Thread.Sleep(100);
            }
            listener.Stop();
            Assert.Equal("served", File.ReadAllText(path));
        }
    }
}

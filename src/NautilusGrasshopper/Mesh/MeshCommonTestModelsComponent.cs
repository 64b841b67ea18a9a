/*
 * Grasshopper component that fetches one model from a fixed list of OBJ files, caches it in the
 * system temp folder and parses it into a Rhino mesh. The item index picks a URL from
 * GetUrlAdress. The file name from that URL, placed under the temp path, serves as both the cache
 * check and the FilePath output. A download is tried only when the download input is true and the
 * file is not cached yet. Loading is then retried up to ten times, one second apart, while reading
 * throws IOException. Component and document are kept in fields so InputTools helpers can receive
 * them by ref.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshCommonTestModelsComponent : GH_Component
    {
        /// <summary>
        /// Refilled from OnPingDocument on each solve and passed by ref to the InputTools helpers.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        public MeshCommonTestModelsComponent()
          : base("Common Test Models", "TestModels",
              "Download from internet some common test models provided by Alec Jacobson " +
                 "https://github.com/alecjacobson/common-3d-test-models/tree/master?tab=readme-ov-file\n" +
                 "if there is an error it means that file is downloading\n" +
              "If models are already in temp files they are not downloaded\n" +
              "this tools will wait up to 10 seconds until the model is downloaded",
              "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Item", "I", "Item number [0, 22]", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("FlipYZ", "YZ", "Map OBJ Y to Rhino Z", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Download", "D", "If true, file will be downloaded in temporary file", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh in the OBJ file", GH_ParamAccess.item);
            pManager.AddTextParameter("FilePath", "F", "Filepath of OBJ file", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = this.OnPingDocument();
            // The InputTools helper for input 0 is called only while nothing is wired to it.
            if (Component.Params.Input[0].SourceCount == 0)
            {
                InputTools.AlecJacobsonList(ref Component, ref GrasshopperDocument, 0, 11);
            }
            int item = 0; DA.GetData(0, ref item);
            // The URL is looked up before any file work. An index outside the list throws here, so
            // nothing is downloaded or output.
            string url = GetUrlAdress(item);

            // true is both the fallback and the value handed to the helper when input 1 is
            // unwired.
            bool FlipYZ = true;
            if (Component.Params.Input[1].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 1, 11, FlipYZ);
            }
            DA.GetData(1, ref FlipYZ);

            // false is the value handed to the helper when input 2 is unwired, and the fallback if
            // GetData fails.
            bool download = false;
            if (Component.Params.Input[2].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 2, 11, download);
            }
            DA.GetData(2, ref download);


            // Only the file name from the URL is kept, so each item always maps to the same temp
            // file. For example, a URL ending in cow.obj maps to cow.obj inside the temp folder.
            string filepath = Path.Combine(Path.GetTempPath(), Path.GetFileName(url));
            // Download only when the file is not cached and the download input is true. A cached
            // file is reused whatever the download input says.
            if (!File.Exists(filepath) & download)
            {
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    try
                    {
                        // DownloadFile is synchronous, so the solve blocks until the file is
                        // written or the request fails.
                        client.DownloadFile(new Uri(url), filepath);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                        // A failed download may leave a partial file. Deleting it stops the next
                        // solve's File.Exists check from treating it as a finished model.
                        if (File.Exists(filepath)) { File.Delete(filepath); }
                    }
                }
            }
            Rhino.Geometry.Mesh mesh = null;
            int maxRetries = 10;
            int delayMilliseconds = 1000;
            // Retries the load, not the download. Each pass either parses the file, finds nothing
            // to parse, or waits one second after an IOException. With ten passes the longest wait
            // is about ten seconds.
            for (int retryCount = 1; retryCount <= maxRetries; retryCount++)
            {
                try
                {
                    // The extension check is case-sensitive, so only a lower-case ".obj" name is
                    // parsed. When no file exists, the loop ends on its first pass with mesh left
                    // null.
                    if (File.Exists(filepath) && Path.GetExtension(filepath).Equals(".obj"))
                    {
                        ObjParser.Obj objModel = new ObjParser.Obj();
                        objModel.LoadObj(filepath);
                        // The first argument is the FlipYZ input; the second is fixed to false.
                        mesh = objModel.ToMesh(FlipYZ, false);
                    }
                    // Reached after a parse or when there is nothing to parse. Only an IOException
                    // keeps the loop going; other exceptions are not caught here.
                    break; // Success, exit the loop
                }
                catch (IOException) when (retryCount <= maxRetries)
                {
                    Thread.Sleep(delayMilliseconds); // Sleep before retrying
                }
            }
            // The mesh output is left unset when nothing was parsed. The path is always output, so
            // the expected file location stays visible.
            if (mesh != null) { DA.SetData(0, mesh); }
            DA.SetData(1, filepath);
        }

        /// <summary>
        /// Returns the entry at the given index from an inline list of 24 URLs, indices 0 to 23.
        /// Any other index makes the List indexer throw ArgumentOutOfRangeException. The list is
        /// rebuilt on every call.
        /// </summary>
        public string GetUrlAdress(int number)
        {
            return new List<string>() {
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/alligator.obj", //0
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/armadillo.obj", //1
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/beast.obj", //2
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/beetle.obj", //3
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/beetle-alt.obj", //4
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/bimba.obj", //5
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/cheburashka.obj", //6
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/cow.obj", //7
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/fandisk.obj", //8
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/happy.obj", //9
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/homer.obj", //10
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/horse.obj", //11
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/igea.obj", //12
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/lucy.obj", //13
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/max-planck.obj", //14
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/nefertiti.obj", //15
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/ogre.obj", //16
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/rocker-arm.obj", //17
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/spot.obj", //18
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/stanford-bunny.obj", //19
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/suzanne.obj", //20
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/teapot.obj", //21
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/xyzrgb_dragon.obj", //22
            "https://raw.githubusercontent.com/alecjacobson/common-3d-test-models/master/data/woody.obj"}[number];
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshCommonModelsComponent;
        public override Guid ComponentGuid => new Guid("869148F3-97E0-4645-B703-8434F6A5B9C3");
    }
}

using System;
using System.IO;
using System.Net;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Rhino.NodeInCode;

namespace Nautilus.Various
{
    /// <summary>
    /// Download a file
    /// </summary>
    public class DownloadFileComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        public DownloadFileComponent()
          : base("Download File", "Download", "Download a file and put it on the temporary folder", "Nautilus", "Various")
        {
        }

        /// <summary>
        /// Exposure
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Adress", "URL", "Adress of the file", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Download", "D", "If true, file will be downloaded in temporary file, if false it must be already in the temporary file", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("FilePath", "F", "Filepath int the temporary folder", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Kept in fields because ToggleButton takes the component and document by ref.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            string URL = string.Empty;
            DA.GetData(0, ref URL);
            bool download = false;
            // The toggle helper runs only when the Download input has no wire, so a wired input is
            // left alone.
            if (Component.Params.Input[1].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, 1, 11, download);
            }
            DA.GetData(1, ref download);
            // The local name is the URL's last segment in the temp folder, so two URLs ending in
            // the same file name share one file.
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(URL));
            // A file that already exists is reused and never downloaded again. With download false
            // the path is output even if no file exists.
            if (!File.Exists(fileName) & download) { using (var client = new WebClient()) { client.DownloadFile(new Uri(URL), fileName); } }
            DA.SetData(0, fileName);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DownloadFileComponent;
        public override Guid ComponentGuid => new Guid("BB206A59-6A85-41B1-A942-1050F93B822A");
    }
}

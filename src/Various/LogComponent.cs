/*
 * Shows the plugin's shared log in Grasshopper. On each solve it can clear SingletonLog.Instance,
 * reads its entries into the list output, and calls an InputTools helper to place a panel on that
 * output. Inputs with no source get a Button helper attached first.
 */
using System;

using Grasshopper.Kernel;
using Rhino.Geometry;

using Grasshopper.Kernel.Data;
using static Nautilus.InputTools;
using Nautilus.Properties;
using ELDEREX;
using System.Drawing;

namespace Nautilus.Various
{
    public class LogComponent : GH_Component
    {
        public LogComponent()
          : base("See Nautilus Log", "NautilusLog",
              "Update Nautilus Log Output",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.septenary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Update", "Update", "Update Log", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Clear", "Clear", "Clear Log", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Log", "Log", "Log information", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These are stored in fields because the InputTools helpers take the component and
            // document by ref, and this cannot be passed by ref.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            const int indexUpdate = 0;

            if (Component.Params.Input[indexUpdate].SourceCount == 0)
            {
                Button(ref Component, ref GrasshopperDocument, indexUpdate, 11);
            }

            const int indexClear = 1;
            if (Component.Params.Input[indexClear].SourceCount == 0)
            {
                Button(ref Component, ref GrasshopperDocument, indexClear, 11);
            }

            bool clear = false;
            DA.GetData(indexClear, ref clear);
            // Clearing happens before GetLogs, so when Clear is true the output holds only what
            // the log returns after clearing.
            if (clear)
            {
                SingletonLog.Instance.Clear();
            }
            
            logTexts = SingletonLog.Instance.GetLogs();

            DA.SetDataList(0, logTexts);

            // This is called only after the data list is set, with output index 0.
            SetPanelToOutput(ref Component, ref GrasshopperDocument, 0, 0);
        }

        protected override System.Drawing.Bitmap Icon => Resources.LogComponent;

        public override Guid ComponentGuid => new Guid("7F6D6AB1-DE61-4287-A317-BECDEA585858");

        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        /// <summary>
        /// Holds the last log snapshot read in SolveInstance.
        /// </summary>
        string[] logTexts;
    }
}

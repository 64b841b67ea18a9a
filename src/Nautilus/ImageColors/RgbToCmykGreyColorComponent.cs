using System;
using System.Collections.Generic;
using System.Drawing;

using Grasshopper.Kernel;
using ELDEREX;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Converts RGB colours into four lists of grey colours, one list per CMYK channel, shaped by a
    /// power.
    /// </summary>
    public class RgbToCmykGreyColorComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public RgbToCmykGreyColorComponent()
          : base("RGB To CMYK GreyColor ", "RGBToCMYK", "Transform a list of RGB color to CMYK as Grey Color values using Robin Sample equations https://discourse.mcneel.com/t/gh-cmyk-channel-messes-up-values/81453/3",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("Colors", "C", "List of RGB colors", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Revert", "R", "If true outputs will be reverted", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Power", "P", "Non inverted CMYK will be transformed to CMYK^Power [0.2, 5]", GH_ParamAccess.item, 1);
            
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddColourParameter("Cyan", "C", "Cyan", GH_ParamAccess.list);
            pManager.AddColourParameter("Magenta", "M", "Magenta", GH_ParamAccess.list);
            pManager.AddColourParameter("Yellow", "Y", "Yellow", GH_ParamAccess.list);
            pManager.AddColourParameter("Key", "K", "Key or Black", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var colors = new List<Color>();
            // Colours are read first, so with no colours no toggle or slider is created.
            if (!DA.GetDataList(0, colors))
                return;

            // InputTools takes both fields by ref, so they are set before the first call.
            Component = this;
            //Here we will set our worksheet
            GrasshopperDocument = OnPingDocument();

            int arg = 1;
            bool revert = false;
            // The toggle is only created when Revert has no source.
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, arg, 11, revert);
            DA.GetData(1, ref revert);

            // This variable holds the Power input, not a scale.
            double scale = 1;
            arg = 2;
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, arg, 11, 0.2, 5, 2, 1);
            DA.GetData(2, ref scale);

            // The tuple items map in order to the Cyan, Magenta, Yellow and Key outputs.
            var tuple = ColorTools.RgbToCmykAsGreyColor(colors, scale, revert);
            DA.SetDataList(0, tuple.Item1);
            DA.SetDataList(1, tuple.Item2);
            DA.SetDataList(2, tuple.Item3);
            DA.SetDataList(3, tuple.Item4);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.RgbToCmykGreyColorComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("5627bfbe-5ee3-4950-9e07-eb47d4f839f4"); }
        }
    }
}

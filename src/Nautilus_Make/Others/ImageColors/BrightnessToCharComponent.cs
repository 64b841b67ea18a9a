/*
 * Maps a list of brightness values to single-character strings for text-based rendering of images.
 * Each value goes through one of two character-ramp helpers, a short ramp or a longer one, chosen
 * by the Steps flag. The resulting characters are output in the same order as the inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

using Grasshopper.GUI.Gradient;

namespace Nautilus.ImageColors
{
    public class BrightnessToCharComponent : GH_Component
    {

        public BrightnessToCharComponent()
          : base("Brightness To Char", "BrightnessToChar",
              "Convert a brightness value from 0 to 1 to char, as depicted by Paul Bourke https://paulbourke.net/dataformats/asciiart/",
              "Nautilus", "Text")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Brightness", "B", "Brightness value [0, 1]", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Steps", "S", "If true 69 chars or 10 chars if false", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddTextParameter("Text", "T", "List of chars", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<double> vCharValue = new List<double>();
            // A missing brightness list ends the solve with no output.
            if (!DA.GetDataList(0, vCharValue)) { return; };

            bool steps = true;
            DA.GetData(1, ref steps);









            List<string> outText = new List<string>();
            // One string is produced per input value, so output index i corresponds to input index
            // i.
            foreach (double value in vCharValue)
            {

                // The short-ramp character is computed first and kept when steps is false. When
                // steps is true, it is replaced by the longer-ramp result.
                char charUsed=ELDEREX.TextTools.GreyScaleToChar10(value);
                if (steps)
                {
                    charUsed=ELDEREX.TextTools.GreyScaleToChar70(value);
                }
                // Each char is converted to a one-character string because the output parameter
                // holds text.
                outText.Add(charUsed.ToString());
            

            }


            DA.SetDataList(0, outText);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.BrightnessToText;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("FFD9203F-0D21-414A-9858-100A4E724DB8"); }
        }
    }
}

/*
 * Grasshopper component that reads three numbers (sheet thickness, finger length and approximate
 * width) and wraps them in one TabsRegular object. It outputs that object as a generic value for
 * downstream finger-joint components to use. RegisterInputParams fixes the input order, and
 * SolveInstance reads by those same indices, so the two must change together.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX.Topology;
using ELDEREX;

namespace Nautilus.Make
{
    public class TabsRegularComponent : GH_Component
    {
        public TabsRegularComponent()
          : base("Finger Joint", "FJRegular",
              "Make Finger Joints that are regular along the edges",
              "Nautilus", "Make")
        {
        }


        /// <summary>
        /// Puts the component in the fourth exposure group of the "Make" panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Indices 0, 1 and 2 here are the indices SolveInstance reads. The defaults apply when
            // an input is left unconnected.
            pManager.AddNumberParameter("Thickness", "Th", "Sheet thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Length", "TL", "Finger Joint length", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Width", "TW", "Approximate  width", GH_ParamAccess.item, 2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of regular Finger Joint", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // The local values match the registered defaults; GetData leaves a variable unchanged
            // when it reads nothing.
            double thickness = 1;
            DA.GetData(0, ref thickness);

            double tabLen = 0.5;
            DA.GetData(1, ref tabLen);

            double tabWidth = 2;
            DA.GetData(2, ref tabWidth);



            // The constructor takes width first, then length, then thickness, which is not the
            // order the inputs are registered in.
            TabsRegular tab = new TabsRegular(tabWidth, tabLen, thickness);

            DA.SetData(0, tab);



        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.tabs_regular;

        /// <summary>
        /// Grasshopper uses this identity to reconnect saved definitions; changing it detaches
        /// existing files from this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("719C4100-DD9F-4AF7-8438-7C058A1B78F7");
    }
}

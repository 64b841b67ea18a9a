/*
 * Grasshopper component that packages sheet thickness, finger length and two ratios into one
 * TabsTwo object and outputs it as a generic value for a downstream finger-joint component. No
 * geometry is built here. The ratios are passed on exactly as read, so any clamping or
 * normalisation described in the ratio help text is left to TabsTwo.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX.Topology;
using ELDEREX;

namespace Nautilus.Make
{
    public class TabsTwoTabsComponent1 : GH_Component
    {
        public TabsTwoTabsComponent1()
          : base("Two Finger Joint", "FJ2",
              "Make 2 and 3 Finger Joints along the edge, something like that https://fabclass.example/classes/week2.html",
              "Nautilus", "Make")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Thickness", "Th", "Sheet thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Length", "TL", "Finger lengths", GH_ParamAccess.item, 0.5);
            // Neither ratio input is range-checked in this class; values outside the stated range
            // reach TabsTwo as given.
            pManager.AddNumberParameter("Ratio1", "R1", "Ratio of length [0.01, 0.5] ", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Ratio2", "R2", "Ratio [0.01, 0.5], at the end all is normalized in order to have 2*R1+2*R2+R3=1, so if 2*R1+2*R2+Min(R1, R2) > 1, normalized to have   ", GH_ParamAccess.item, 0.2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of regular Finger Joint", GH_ParamAccess.item);

        }

        /// <summary>
        /// Reads by the registration indices 0 to 3; a failed read keeps the local default beside
        /// it.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            double thickness = 1;
            DA.GetData(0, ref thickness);

            double length = 0.5;
            DA.GetData(1, ref length);


            double r1 = 0.1;
            DA.GetData(2, ref r1);
            double r2 = 0.2;
            DA.GetData(3, ref r2);





            // The arguments go in the order ratios, then length, then thickness, which is not the
            // input order. Swapping them would silently mix up geometry, because all four are
            // doubles.
            TabsTwo tab = new TabsTwo(r1, r2, length, thickness);

            DA.SetData(0, tab);




        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.tabs_two;

        /// <summary>
        /// Grasshopper matches saved definitions to this component by this identity, so it must
        /// stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("FA6A9F4B-100F-4540-9D94-19AE420E1C14");
    }
}

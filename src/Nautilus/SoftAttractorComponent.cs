using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper.Kernel;
using ELDEREX;
using static ELDEREX.KernelAttractors;
using static Nautilus.InputTools;
using Grasshopper;


namespace Nautilus
{
    /// <summary>
    /// Moves a curve softly toward attractor points using the chosen kernel and returns the result
    /// as a polyline.
    /// </summary>
    public class SoftAttractorComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        public SoftAttractorComponent()
          : base("Kernel Soft Attractor", "KernelSoftAttractor",
              "Deform softly a curve using attractor points and kernel type, same tool as in this discussion https://discourse.mcneel.com/t/point-attracts-other-points-softly/111711", "Nautilus","Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curves, polylines or Lines", GH_ParamAccess.item);
            pManager.AddPointParameter("Attractors", "P", "Point used as attractor", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Kernel", "K", "Kernel type : Gaussian=0, Square=1, Triangle=2, Circle=4",GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Coefficient", "C", "Relative width of the Kernel", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Height", "H", "If height is more than 0, this value will be used for the height of the deformation, if 0 or less point attractor will be used", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Divisions", "N", "Division number of the curve [5 [", GH_ParamAccess.item,500);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve as a polyline", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve input = null;
            if (!DA.GetData(0, ref input)) return;
            List<Point3d> points = new List<Point3d>();
            // No attractor points means no output.
            if (!DA.GetDataList(1, points)) return;
            int kernelType = 0;
            // Both are passed by ref to InputTools.SelectKernelType, so they must be set before
            // that call.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int index = 2;
            // InputTools.SelectKernelType runs only while nothing is wired into Kernel, and before
            // the kernel value is read.
            if (Component.Params.Input[index].SourceCount == 0) { InputTools.SelectKernelType(ref Component, ref GrasshopperDocument, index, 11f); }
            DA.GetData(2, ref kernelType);
            double coeff = 1;
            DA.GetData(3, ref coeff);
            double height = 0;
            DA.GetData(4, ref height);
            int div = 500;
            // Divisions is passed on as given; nothing here enforces the range named in its
            // description.
            DA.GetData(5, ref div);

            Curve crv;
            // A height of zero or less uses the overload without a height. A positive height goes
            // to the other overload, where it comes before the coefficient.
            if (height<=0)
             crv = SoftAttractorOnCurve(input, points, kernelType, coeff, div);
            else
                crv = SoftAttractorOnCurve(input, points, kernelType, height, coeff, div);

            DA.SetData(0, crv);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.softAttractorComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F18DD609-B98E-4379-A07B-2DBCB98BF81A");
    }
}

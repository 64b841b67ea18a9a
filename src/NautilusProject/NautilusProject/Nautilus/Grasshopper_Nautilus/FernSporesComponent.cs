using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    /// <summary>
    /// Wraps CurveTools.LinesToFernSpores and returns its tween polyline, the circles and each
    /// circle's center parameter on that tween.
    /// </summary>
    public class FernSporesComponent : GH_Component
    {
        public FernSporesComponent()
          : base("Fern Spores", "FernSpores", "Put circles along a tween curve that is generated using the ribs (quasi parallel lines)", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "Li", "List of lines that are oriented and are sort of ribs", GH_ParamAccess.list);
            pManager.AddNumberParameter("Position", "Po", "Relative position of circles on the lines [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Radius", "Ra", "Relative radius ]0, 1], if 1 the radius is the half of the line length", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Distance", "Di", "Distance between circles in real unit", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("MinRadius", "Mr", "Minimum radius of circle in real unit", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations to find the circle position", GH_ParamAccess.item, 10);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Tween", "Tw", "Tween Curve generated and used to support the centers of the circles", GH_ParamAccess.item);
            pManager.AddCircleParameter("Circles", "Ci", "List of circles", GH_ParamAccess.list);
            pManager.AddNumberParameter("Parameters", "Pa", "Circles centers parameter on the tween curve", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence check only posts an error message. Solving goes on afterwards, so all
            // three outputs are still set.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<Line> lines = new List<Line>();
            // Lines is the only required input. Without it the method returns before anything is
            // computed, and no output is set.
            if (!DA.GetDataList(0, lines)) return;
            double pos = 0.5;
            DA.GetData(1, ref pos);
            double r = 0.5;
            DA.GetData(2, ref r);
            double dist = 1.0;
            DA.GetData(3, ref dist);
            double minR = 1.0;
            DA.GetData(4, ref minR);
            // This local value only matters if GetData fails. Normally the registered default of
            // 10 fills it, not 2.
            int iter = 2;
            DA.GetData(5, ref iter);
            // The argument order differs from the input order: iter is passed before minR. Keep
            // that order if either input is moved.
            var circles = CurveTools.LinesToFernSpores(lines, pos, r, dist, iter, minR, out Polyline tween, out List<double> parameters);
            DA.SetData(0, tween);
            DA.SetDataList(1, circles);
            DA.SetDataList(2, parameters);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.FernSporesComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0BFC7B8D-FF2A-4748-A5FD-7B21A3E7EFD4"); }
        }
    }
}

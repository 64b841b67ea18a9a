using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;
using System.Linq;
using ELDEREX;
using System.Drawing;

namespace Nautilus
{
    /// <summary>
    /// Sets a weight on each mesh vertex from weights given to points within a radius. It also
    /// outputs flags marking fixed weights for use in a smoothing step.
    /// </summary>
    public class WeightsOnMeshFromPointsComponent : GH_Component
    {
        public WeightsOnMeshFromPointsComponent() : base("Weights On Mesh From Points", "WeightsOnMeshPoints",
            "Put a Weight on each vertex of mesh depending on weight given to each point, weight could be anchored/fixed in SmoothWeight component",
            "Nautilus", "MeshCalc")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Points that will have a weight", GH_ParamAccess.list);
            pManager.AddNumberParameter("Weights", "W", "Weight for each point, 1 if none provided, last value will be repeated if not enough values are provided", GH_ParamAccess.list, 1);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Radius", "R", "Radius of effect", GH_ParamAccess.item, 0.1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wv", "Vector for each mesh edge", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Fixed", "Fv", "Will be true for each fixed weight on vertex", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null; if (!DA.GetData(0, ref mesh)) return;
            List<Point3d> points = new List<Point3d>();
            // Without points the solve stops, and no outputs are set.
            if (!DA.GetDataList(1, points)) return;
            List<double> weights = new List<double>();
            DA.GetDataList(2, weights);
            // An empty list gets a 1.0 first, so padding always has a last value to repeat.
            if (weights.Count == 0) weights.Add(1.0);
            // Weights are padded to one per point. Their order must match the order of the points.
            weights = weights.FillListRepeatLast(points.Count, 1);

            double radius = 0.1;
            DA.GetData(3, ref radius);

            // Both arrays come from the same call and are output side by side.
            MeshTools.WeightOnVerticeMeshFromPoints(mesh, points, weights, radius, out double[] Weight, out bool[] FixedWeight);
            DA.SetDataList(0, Weight);
            DA.SetDataList(1, FixedWeight);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.WeightOnMeshFromPoints;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("392BC369-24DB-4B4C-B9A8-5251A6B71966");
    }
}

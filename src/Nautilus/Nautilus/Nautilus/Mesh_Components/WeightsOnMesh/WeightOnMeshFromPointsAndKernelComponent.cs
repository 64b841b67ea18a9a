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
    /// Computes one weight per mesh vertex from kernels centred on points. Overlapping kernels are
    /// either summed or reduced to their maximum.
    /// </summary>
    public class WeightOnMeshFromPointsAndKernelComponent : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public WeightOnMeshFromPointsAndKernelComponent() : base("Kernel Weights", "WeightsOnMeshPoints",
            "Put a Weight on each vertex of mesh depending on points and radius of a Gaussian Kernel, weights are summed, maximum of weight per Kernel is 1, but with the summation of weights, weight per point could be higer than 1",
            "Nautilus", "MeshCalc")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Only the vertices are used, which is why a mesh that is not valid as a surface is
            // accepted.
            pManager.AddMeshParameter("Mesh", "mP", "Mesh just used for its points as a replacement of PointCloud (not in Rhino 7), so it could be an Invalid Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Positions of Kernel center", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "R", "Kernel radius for all the points or a list of value per point, 1 by default", GH_ParamAccess.list, new[] { 1.0 }.ToList());
            pManager[2].Optional = true;
            pManager.AddIntegerParameter("Kernel", "K", "Kernel type : Gaussian=0, Square=1, Triangle=2, Circle=4", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Add or Max", "Add", "if true values will be added, if false, just maximum", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wv", "Vector for each mesh edge", GH_ParamAccess.list);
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
            // Without points the solve stops, and no weights are output.
            if (!DA.GetDataList(1, points)) return;
            List<double> radius = new List<double>();
            // Radii are padded to one per point, with 1 as the fallback, so every kernel centre
            // has a radius.
            DA.GetDataList(2, radius); radius = Tools.FillListRepeat(radius, points.Count, 1);
            int type = 0;
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int input = 3;

            // The kernel selector is added only when nothing is wired into input 3.
            if (Component.Params.Input[input].SourceCount == 0)
                InputTools.SelectKernelType(ref Component, ref GrasshopperDocument, input, 11);

            DA.GetData(input, ref type);

            bool AddSubstractOrMax = true;

            input = 4;
            if (Component.Params.Input[input].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, input, 11, AddSubstractOrMax);
            DA.GetData(input, ref AddSubstractOrMax);
            // When the flag is true, contributions are added, so a weight can exceed 1 where
            // kernels overlap. When it is false, the maximum is kept.
            MeshTools.KernelWeightOnVerticeMeshFromPoints(mesh, points, radius, type, AddSubstractOrMax, out double[] Weight);
            DA.SetDataList(0, Weight);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.KernelWeights;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("21F6AE0E-38F2-44F4-A807-28B23B440730");
    }
}

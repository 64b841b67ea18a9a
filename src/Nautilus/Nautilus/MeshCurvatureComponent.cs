/*
 * Computes per-vertex curvature of a mesh from neighbouring points, choosing neighbours either
 * within a radius or by a point count. SolveInstance validates and limits the radius, then hands
 * the mesh, radius, count and mode to MeshCurvatureRadius. It copies that object's seven result
 * lists to the outputs in registration order.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    // ChatGPT inspired code https://discourse.mcneel.com/t/rhinocommon-surface-curvature-calculation/5658
    // https://developer.rhino3d.com/en/samples/rhinocommon/calculate-surface-curvature/
    // https://discourse.mcneel.com/t/extracting-curvature-radius-values-of-surface-from-curvature-analysis-tool/118257/3
    // ChatGpt
    public class MeshCurvatureComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshCurvatureComponent class.
        /// </summary>
        public MeshCurvatureComponent()
          : base("Mesh Curvature Radius", "CurvatureEdge",
              "Evaluate  the Mean, Gaussian, Kappa1, Kappa2 curvature on each point of a mesh using a radius, " +
              "\n if radius is too low, near vertexes will be choosen, " +
              "\n Grok references, https://discourse.mcneel.com/t/rhinocommon-surface-curvature-calculation/5658," +
              "\n https://developer.rhino3d.com/en/samples/rhinocommon/calculate-surface-curvature/," +
              "\n https://discourse.mcneel.com/t/extracting-curvature-radius-values-of-surface-from-curvature-analysis-tool/118257/3", "Nautilus","xTest")
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Input indices are 0 mesh, 1 radius, 2 point count and 3 use-radius flag, and
        /// SolveInstance reads them by these numbers.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "Radius", "Radius used to get points around the vertex, if option is activated (less than 10 times the length of bounding box diagonal)", GH_ParamAccess.item,1);
            pManager.AddIntegerParameter("nPoints", "NPoints", "Minimum number of points to calculate curvature >6", GH_ParamAccess.item, 7);
            pManager.AddBooleanParameter("UseRadius", "UseRadius", "if true use radius to find points, if false use the number of points, points number is always > 6", GH_ParamAccess.item, true);
        }
        /// <summary>
        /// Output order here must match the SetDataList indices 0 to 6 at the end of SolveInstance.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Neigbor", "nN", "Number of neigbours", GH_ParamAccess.list);
            pManager.AddNumberParameter("Mean", "Mean", "Mean curvature", GH_ParamAccess.list);
            pManager.AddNumberParameter("Gaussian", "Gaussian", "Gaussian", GH_ParamAccess.list);
            pManager.AddNumberParameter("K1", "K1", "K1", GH_ParamAccess.list);
            pManager.AddNumberParameter("K2", "K2", "K2", GH_ParamAccess.list);
            pManager.AddVectorParameter("dir1", "dir1", "dir1", GH_ParamAccess.list);
            pManager.AddVectorParameter("dir2", "dir2", "dir2", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = null;
            if (!DA.GetData(0, ref M)){ return; }

            double radius=1;
            DA.GetData(1,ref radius);
            // A zero or negative radius stops the solve with no outputs, even when UseRadius is
            // false and the radius would not be used.
            if (radius <= 0) { return; }

            int nPoints = 6;
            // nPoints is passed on as read, and no lower bound is applied in this method.
            DA.GetData(2,ref nPoints);

            bool useRadius = false;
            DA.GetData(3,ref useRadius);

            // Only in radius mode is the radius capped at a tenth of the bounding box diagonal,
            // with a warning. For example, a diagonal of 50 gives a cap of 5, so a radius of 8
            // becomes 5 while a radius of 3 is kept.
            if (useRadius)
            {
                // GetBoundingBox(false) requests a fast box that may be looser than an exact one,
                // so the cap can come out somewhat larger.
                double sizeDiag = M.GetBoundingBox(false).Diagonal.Length;
                if (radius > sizeDiag / 10.0)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Radius is surely too large and has been set to 1/10 of diagonal length Radius=" + (sizeDiag / 10.0).ToString() + " instead of =" + radius.ToString());
                    radius = sizeDiag / 10.0;
                }
            }

            // All seven getters below are read from this one instance, so every output list comes
            // from the same settings.
            MeshCurvatureRadius mc = new MeshCurvatureRadius(M, radius, nPoints, useRadius);
         
            DA.SetDataList(0, mc.GetNeighborCount());
            DA.SetDataList(1, mc.GetMeanCurvature()); 
            DA.SetDataList(2, mc.GetGaussianCurvature());
            DA.SetDataList(3, mc.GetKappa1Curvature());
            DA.SetDataList(4, mc.GetKappa2Curvature());
            DA.SetDataList(5, mc.GetDir1());
            DA.SetDataList(6, mc.GetDir2());

        }

        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("09EE52D3-6AA5-47FB-9DD2-E69BB45E8D21");
    }
}

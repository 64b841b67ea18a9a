using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

using Grasshopper.Kernel;
using _Types = Grasshopper.Kernel.Types;
using ELDEREX;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Finds UV coordinates for points lying on a mesh that has one texture coordinate per vertex.
    /// </summary>
    public class MeshUV_CoordinatesComponent : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public MeshUV_CoordinatesComponent()
          : base("UV coordinates from points on mesh", "UVfromPoints",
              "Description",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Muv", "Mesh with UV coordinates", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Points where UV must be found", GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("UV points", "P_UV", "UV points", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = null;
            if (!DA.GetData(0, ref M))
                return;

            List<Point3d> points = new List<Point3d>();

            if (!DA.GetDataList(1, points))
                return;

            // A fixed offset of 0.0 is always passed to GetUVPoint. No input exposes it.
            double offset = 0.0;

            // When the texture-coordinate count differs from the vertex count, the output stays
            // empty and no message is raised.
            if (M.TextureCoordinates.Count == M.Vertices.Count)
            {
                ColoringUVMesh cUVmesh = new ColoringUVMesh(M);
                // The UV points come back as a list, in the same order as the input points.
                List<Point3d> UV_points = cUVmesh.GetUVPoint(points, offset);
                DA.SetDataList(0, UV_points);
                return;
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.PointToUVCoordinatesComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("9CA66C9D-A946-4842-8654-DFB4B46A4595"); }
        }
    }
}

using Grasshopper.Kernel;
using Grasshopper;

using ELDEREX;
using Rhino.Geometry;
using System;


namespace Nautilus.ImageColors
{
    /// <summary>
    /// GH_Component - UVfromMeshToMeshesComponent
    /// </summary>
    public class UVfromMeshToMeshesComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the UVfromMeshToMeshesComponent class.
        /// </summary>
        public UVfromMeshToMeshesComponent()
          : base("UV from Mesh To Meshes", "UVfromTo",
              "Copy a UV coordinates from one mesh to another mesh, output mutiple meshes",
              "Nautilus", "ImageColors")
        {
        }



        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh From UV", "MfromUV", "Mesh with UV coordinates", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh To no UV", "Mto", "Mesh that will have UV coordinates from Mesh From", GH_ParamAccess.item);
            pManager.AddNumberParameter("Limit", "L", "Limit distance", GH_ParamAccess.item, 1.0);
            pManager.AddPointParameter("Default UV", "UV", "UV defaul", GH_ParamAccess.item, new Point3d(0.01, 0.01, 0.0));

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes To with UV", "MtoUV", "Meshes with UV, join them to have a single mesh", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh fromUV = null, to_UV = null;
            if (!DA.GetData(0, ref fromUV)) return;
            if (!DA.GetData(1, ref to_UV)) return;
            double limit = 1.0;
            // The limit distance keeps 1.0 when input 2 yields nothing and is passed through to
            // CopyingUV.
            DA.GetData(2, ref limit);
            // Only X and Y of this point become the default UV; Z is never used.
            Point3d pt = new Point3d(0.01, 0.01, 1.0);
            DA.GetData(3, ref pt);

            // The source mesh needs one texture coordinate per vertex before UVs can be copied;
            // otherwise an error is shown and nothing is output.
            if (fromUV.TextureCoordinates.Count == fromUV.Vertices.Count)
            {
                // The default UV is narrowed to float for Point2f. The output is a list of meshes,
                // which the output description says to join into one.
                DA.SetDataList(0, ColoringUVMesh.CopyingUV(fromUV, to_UV, limit,
                    new Rhino.Geometry.Point2f((float)pt.X, (float)pt.Y)));
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Mesh has no textures coordinates");
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.UV_to_UV_Component;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("ABF797DC-68F8-4ED1-B07F-726E70D831FE");
    }
}

using Grasshopper;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// GH_Component - UVfromMeshToMeshComponentObsolete
    /// </summary>
    public class UVfromMeshToMeshComponentObsolete : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the UVfromMeshToMeshComponent class.
        /// </summary>
        public UVfromMeshToMeshComponentObsolete()
          : base("UV from Mesh To Mesh", "UVfromTo",
              "Copy a UV coordinates from one mesh to another mesh, meshes must be close from one to another",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// With hidden exposure the component stays off the toolbar, while files that already
        /// contain it still load through the unchanged Guid.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh From UV", "MfromUV", "Mesh with UV coordinates", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh To no UV", "Mto", "Mesh that will have UV coordinates from Mesh From", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh To with UV", "MtoUV", "UV points", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh fromUV = null, to_UV = null;
            if (!DA.GetData(0, ref fromUV)) return;
            if (!DA.GetData(1, ref to_UV)) return;

            // The source mesh needs exactly one texture coordinate per vertex; otherwise an error
            // is shown and no mesh is output.
            if (fromUV.TextureCoordinates.Count == fromUV.Vertices.Count)
            {
                // The target mesh is passed to CopyUVtoAnotherMesh, and its result is the only
                // output.
                ColoringUVMesh colored = new ColoringUVMesh(fromUV);
                DA.SetData(0, colored.CopyUVtoAnotherMesh(to_UV));
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Mesh has no textures coordinates");
            }
        }



        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.UV_to_UV_Component;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5415C8C6-AE50-4C6A-8583-DD72ED823C17");
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

using Grasshopper.Kernel;
using ELDEREX;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Samples a UV-mapped mesh on a square pixel grid. It outputs the flat UV mesh and the
    /// matching 3D positions with their normals.
    /// </summary>
    public class MeshUVToPointsComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public MeshUVToPointsComponent()
          : base("UV Points on Mesh", "MeshToUVPoints",
              "Calculate the corresponding UV points from a Mesh having UV coordinates",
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
            pManager.AddIntegerParameter("Pixels", "N", "Number of pixels for the Bitmap Square texture ", GH_ParamAccess.item, 512);
            pManager.AddBooleanParameter("Center", "C", "if true points are on the pixel center", GH_ParamAccess.item, true);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("UV mesh", "M_UV", "UV mesh on XY plane on 1x1 cell", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh for Points and Normals", "mPN", "Mesh containing Points and Norals, Invalid mesh just here to replace PointCloud that doesn't exist ib Rh7", GH_ParamAccess.item);  //returned mesh in a Grasshopper point is not returned, it's why we use a Mesh, and not a PointCloud
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // InputTools takes both fields by ref, so they are set before the toggle call below.
            Component = this;
            //Here we will set our worksheet
            GrasshopperDocument = OnPingDocument();

            Mesh M = null;
            if (!DA.GetData(0, ref M))
                return;

            int pixels = 512;
            // The pixel count is used as given, with no clamping. The default of 512 means a
            // 512×512 grid.
            DA.GetData(1, ref pixels);

            bool center = true; 
            int index = 2;

            // The toggle is only created when nothing is wired into Center.
            if (Component.Params.Input[index].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11, center);
            DA.GetData(2, ref center);

            // Sampling needs exactly one texture coordinate per vertex. Otherwise only the error
            // below is raised.
            if (M.TextureCoordinates.Count == M.Vertices.Count)
            {
                ColoringUVMesh cUVmesh = new ColoringUVMesh(M);
                // Center places each sample at the middle of its pixel. Corner places it on the
                // pixel corner.
                if (center == true)
                    cUVmesh.CenterPoints(pixels);
                else
                    cUVmesh.CornerPoints(pixels);
                DA.SetData(0, cUVmesh.GetUVMesh());

                // This mesh has no faces. It only carries sample positions and their normals in
                // the same order.
                Mesh mesh = new Mesh();
                mesh.Vertices.AddVertices(cUVmesh.positions);
                Vector3f[] normals = new Vector3f[cUVmesh.normals.Length];
                for (int i = 0; i < cUVmesh.normals.Length; i++)
                    normals[i] = (Vector3f)cUVmesh.normals[i];
                mesh.Normals.AddRange(normals);
                DA.SetData(1, mesh);

                return;
            }

            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Mesh has no textures coordinates");
            return;
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshUVtoPointsComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8D25E8E9-6620-4355-946B-DE01D01D3A3A"); }
        }
    }
}

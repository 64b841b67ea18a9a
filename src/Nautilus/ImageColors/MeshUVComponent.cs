using System;
using System.Drawing;
using Rhino.Geometry;

using Grasshopper.Kernel;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Reads a mesh's texture coordinates back out as vectors and as separate U and V lists.
    /// </summary>
    public class MeshUVComponent : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public MeshUVComponent()
          : base("Mesh UV", "MeshUV",
              "Output UV as Vectors",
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
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("UV", "UV", "", GH_ParamAccess.list);
            pManager.AddNumberParameter("U", "U", "U values", GH_ParamAccess.list);
            pManager.AddNumberParameter("V", "V", "V values", GH_ParamAccess.list);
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

            // Texture coordinates are only trusted when there is exactly one per vertex. A mesh
            // with no vertices and no coordinates passes this test and yields three empty lists.
            if (M.TextureCoordinates.Count == M.Vertices.Count)
            {
                Vector3d[] points = new Vector3d[M.TextureCoordinates.Count];
                double[] U = new double[M.TextureCoordinates.Count];
                double[] V = new double[M.TextureCoordinates.Count];

                for (int i = 0; i < M.TextureCoordinates.Count; i++)
                {
                    Point2f pt = M.TextureCoordinates[i];
                    // Z is always 0. For example, coordinate (0.2, 0.7) gives vector (0.2, 0.7,
                    // 0), U 0.2 and V 0.7.
                    points[i] = new Vector3d(pt.X, pt.Y, 0);
                    U[i] = pt.X;
                    V[i] = pt.Y;
                }

                // All three lists follow the vertex order, so index i in each refers to the same
                // vertex.
                DA.SetDataList(0, points);
                DA.SetDataList(1, U);
                DA.SetDataList(2, V);
                return;
            }

            // Reached whenever the coordinate count differs from the vertex count, including a
            // partial set of coordinates.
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
                return Properties.Resources.MeshUVComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("38d0079d-f9af-4190-848c-fd8bbe6152ea"); }
        }
    }
}

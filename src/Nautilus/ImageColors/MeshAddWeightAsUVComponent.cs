using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

using Grasshopper.Kernel;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Stores one scalar weight per vertex as a UV pair whose U and V are equal.
    /// </summary>
    public class MeshAddWeightAsUVComponent : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public MeshAddWeightAsUVComponent()
          : base("Mesh Add UV Weights", "UVWeights",
              "This tool will add UV coordinate at each vertex Uv = Weight on Vertex, " +
              "Vv = Weight on Vertex",
              "Nautilus", "ImageColors")
        {
        }
     
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh with UV coordinates", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weights affected on each mesh vertex",  GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh UV", "Muv", "Mesh with UV, weight is on UV", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh M = null;
            if (!DA.GetData(0, ref M))
                return;

            List<double> weights = new List<double>();
            if (!DA.GetDataList(1, weights))
                return;

            // Weight i is paired with vertex i, so the list order must follow the mesh vertex
            // order.
            if (weights.Count != M.Vertices.Count)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of weights must be the same as the number of vertices in the mesh");
          
            // Works on a duplicate so the input mesh keeps its own texture coordinates.
            var mesh = M.DuplicateMesh();
            // Clearing first keeps exactly one texture coordinate per vertex.
            mesh.TextureCoordinates.Clear();

            Point2f[] pointsArray = new Point2f[mesh.Vertices.Count];
            for (int index = 0; index < mesh.Vertices.Count; index++)
                pointsArray[index] = new Point2f((float)(weights[index]), (float)(weights[index]));

            mesh.TextureCoordinates.AddRange(pointsArray);
            DA.SetData(0, mesh);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.meshweightToUV;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8140d78b-9a3b-4caf-9683-1f10740fba81"); }
        }
    }
}

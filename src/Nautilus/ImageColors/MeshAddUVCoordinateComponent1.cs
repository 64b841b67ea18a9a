using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

using Grasshopper.Kernel;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Writes a caller-supplied UV pair onto every vertex of a copy of the mesh.
    /// </summary>
    public class MeshAddUVCoordinateComponent1 : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public MeshAddUVCoordinateComponent1()
          : base("Mesh Add UV Points", "UVPoints",
              "This tool will add UV coordinates for each vertex of the mesh UV at " +
              " Uv = Pv.X, Vv = Pv.Y",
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
            // Only X and Y of each point are used. Z is ignored.
            pManager.AddPointParameter("PtUV", "PtUV", "Point that represent UV coordinate for each mesh vertex, UV coordinate is a Point3d or Vector3d with X [0, 1] and Y [0, 1]", GH_ParamAccess.list);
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

            List<Point3d> points = new List<Point3d>();
            if (!DA.GetDataList(1, points))
                return;

            // Point i is paired with vertex i, so the list order must follow the mesh vertex
            // order.
            if (points.Count != M.Vertices.Count)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of UV coordinates must be the same as the number of vertices in the mesh");

            // Works on a duplicate so the input mesh, which Grasshopper may share downstream,
            // keeps its own coordinates.
            var mesh = M.DuplicateMesh();
            // Clearing first makes the final texture-coordinate count equal the vertex count
            // instead of adding to existing ones.
            mesh.TextureCoordinates.Clear();

            Point2f[] pointsArray = new Point2f[mesh.Vertices.Count];
            for (int index = 0; index < mesh.Vertices.Count; index++)
                pointsArray[index] = new Point2f((float)(points[index].X), (float)(points[index].Y));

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
                return Properties.Resources.meshCoordinatesToUV;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("245ED5F6-E846-4E86-A32D-2E82457D2EDF"); }
        }
    }
}

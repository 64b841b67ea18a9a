using System;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using ELDEREX;


namespace Nautilus
{
    public class MeshHollowDiskQuadsComponent1 : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshHollowDiskQuadsComponent1 class.
        /// </summary>
        public MeshHollowDiskQuadsComponent1()
          : base("Hollow Disk Quads", "HollowDiskQuad",
              "Make an hollow disk with quads having a ratio near to 1",
              "Nautilus", "Mesh")
        { }

        /// <summary>
        /// Primary exposure puts this generator in the first group of the Mesh panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary ;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the disk", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "R1", "Radius of the hole", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Radius", "R2", "Radius of the disk", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Number", "N", "Number of faces on the perimeters", GH_ParamAccess.item, 100);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Disk", "M", "Disk as Quad Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get all the input data
            Plane plane = Plane.WorldXY;
            DA.GetData(0, ref plane);
            double radius1 = 1;
            DA.GetData(1, ref radius1);
            // A zero radius falls back to the default, and a negative one is mirrored. For
            // example, -3 becomes 3 and 0 becomes 1. Nothing enforces that the hole is smaller
            // than the disk.
            if (radius1 == 0) radius1 = 1;
            if (radius1 < 0)
                radius1 = Math.Abs(radius1);
            double radius2 = 10;
            DA.GetData(2, ref radius2);
            // R2 is normalised the same way but independently of R1, with 10 as the zero fallback.
            if (radius2 == 0) radius2 = 10;
            if (radius2 < 0)
                radius2 = Math.Abs(radius2);
            int nbFaces = 100;
            // nbFaces is passed on unchanged. Any limit on it is applied inside
            // CreateHollowDiskWithQuads, if at all.
            DA.GetData(3, ref nbFaces);
            Mesh diskMesh = MeshTools.CreateHollowDiskWithQuads(plane, radius1, radius2, nbFaces);
            DA.SetData("Disk", diskMesh);
            return;

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.HollowDiskComponenty;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("2C8784A4-F8A9-493E-BA1C-4C06BE653ABD"); }
        }
    }
}

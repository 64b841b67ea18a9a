/*
 * Grasshopper component that reads a plane, a radius and a perimeter face count, makes the numbers
 * valid, and returns the disk mesh built by MeshTools.Disk.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshDiskComponent : GH_Component
    {
        public MeshDiskComponent()
          : base("Mesh Disk", "MeshDisk",
              "Make an hollow disk with quads having a ratio near to 1",
              "Nautilus", "Mesh") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane", GH_ParamAccess.item, Rhino.Geometry.Plane.WorldXY);
            pManager.AddNumberParameter("Radius", "R", "Radius of the disk", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Number", "N", "Number of faces on the perimeters", GH_ParamAccess.item, 100);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Disk", "M", "Disk as triangles fan, with weights =1 on border, weights as texture coordinate", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The plane defaults to world XY, both as the registered input default and as the
            // local fallback.
            Rhino.Geometry.Plane plane = Rhino.Geometry.Plane.WorldXY; DA.GetData(0, ref plane);
            double radius = 1; DA.GetData(1, ref radius);
            // A zero radius becomes 1 and a negative radius becomes its absolute value, so zero or
            // negative input still gives a positive radius; for example -2.5 becomes 2.5.
            if (radius == 0) { radius = 1; }
            if (radius < 0) { radius = Math.Abs(radius); }
            int numberOfOutsidePoints = 100; DA.GetData(2, ref numberOfOutsidePoints);
            // The count is clamped to at least 4; for example 3 or -10 becomes 4, while 100 passes
            // unchanged.
            numberOfOutsidePoints = Math.Max(4, numberOfOutsidePoints);
            Rhino.Geometry.Mesh mesh = MeshTools.Disk(plane, radius, numberOfOutsidePoints);
            DA.SetData(0, mesh);
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshFanDisk;
        public override Guid ComponentGuid => new Guid("79FFA356-9F72-4CD2-9817-DE7810F2863F");
    }
}

/*
 * A Grasshopper component that places a plane inside a geometry's bounding box. It builds an
 * origin plane whose normal is the input vector and measures the geometry's box in that plane's
 * coordinates. It turns that box into a world Box and puts the result plane at the box's centre
 * across plane X and Y, at relative height rp along the normal.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus
{

    public class PlaneInsideObjectComponent : GH_Component
    {

        public PlaneInsideObjectComponent()
          : base("Plane Inside Object", "PIO",
                "Make a plane inside an object, it uses the bounding box, a normal direction and a relative position",
                "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "Geometry", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vector", "V", "Z vector of plane", GH_ParamAccess.item, Vector3d.ZAxis);
            pManager.AddNumberParameter("RelativePosition", "R", "Relative height of plane [0, 1]", GH_ParamAccess.item, 0.5);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GeometryBase g = null;

            if (!DA.GetData(0, ref g)) { return; }

            Vector3d v = Vector3d.ZAxis;
            DA.GetData(1, ref v);

            double rp = 0.5;
            DA.GetData(2, ref rp);

            Plane p0 = new Plane(Point3d.Origin, v);

            // GetBoundingBox(plane) gives the box in plane coordinates, so its Z range runs along
            // v rather than world Z.
            BoundingBox bb = g.GetBoundingBox(p0);

            Box bx = new Box(p0, bb);

            // PointAt takes normalized parameters: 0.5, 0.5 is the middle of the box in plane X
            // and Y, and rp scales along plane Z. For example, a Z range of 2 to 10 with rp 0.5
            // gives height 6, rp 0 gives the bottom face and rp 1 the top. Nothing clamps rp to
            // [0, 1].
            Plane p = new Plane(bx.PointAt(0.5, 0.5, rp), v);

            DA.SetData(0, p);
        }


        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.PlaneInsideObjectComponent;
            }
        }


        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("75E59C02-BA46-4A5B-9187-D7DE8FBEDA8B"); }
        }
    }
}

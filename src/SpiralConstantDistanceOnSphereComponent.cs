/*
 * Builds a spiral on a sphere through ELDEREX.CurveTools.SpiralAtConstantDistanceOnSphere from a
 * placement plane, an external radius and a turn count. The same call also returns centre points
 * and a radius through out parameters, and these become the second and third outputs.
 * SolveInstance rejects a non-positive radius or turn count with an error message before the call,
 * so the helper only receives positive values from here.
 */
using System;
using System.Linq;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralConstantDistanceOnSphereComponent : GH_Component
    {
        #region Constructor

        public SpiralConstantDistanceOnSphereComponent()
          : base("Spiral Constan Angle", "SpiralSphere",
              "Spherical spiral with a constant angular increase", "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        #endregion Properties

        #region Component API
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Index 0 is read without checking whether the read succeeded.
            pManager.AddPlaneParameter("Plane", "P", "Plane that is used to place the center of the sphere, equator of sphere will be on UV of the plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("External Radius", "Rext", "External radius, strictly positive", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Number of turns", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 3.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "S", "Spiral", GH_ParamAccess.item);
            pManager.AddPointParameter("CenterSpheres", "C", "Centers for the spheres", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "R", "Radius for spheres", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane rootPlane = Plane.WorldXY;
            // The return value is ignored, so if the read fails rootPlane stays WorldXY.
            DA.GetData(0, ref rootPlane);

            double rExt = 10;
            if (!DA.GetData(1, ref rExt)) return;
            // Zero is rejected as well as negatives; for example, rExt = 0 stops here with an
            // error and no outputs are set.
            if (rExt <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ExternalRadius must be > 0 ");
                return;
            }

            double n = 3;
            if (!DA.GetData(2, ref n)) return;
            // A turn count such as 0 or -1 ends the solve here, so the helper is never called with
            // it.
            if (n <= 0)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of turns must be > 0 ");
                return;
            }

            // The call fills centersPoints and radiusSpheres, which feed outputs 1 and 2, so those
            // outputs can only be set after it.
            DA.SetData(0, ELDEREX.CurveTools.SpiralAtConstantDistanceOnSphere(rootPlane, rExt, n, out Point3d[] centersPoints, out double radiusSpheres));
            DA.SetDataList(1, centersPoints.ToList());
            DA.SetData(2, radiusSpheres);
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralConstantDistanceOnSphereComponent;

        public override Guid ComponentGuid => new Guid("37FFCBD3-847E-4099-BA26-F40A44E86062");
        #endregion Component
    }
}

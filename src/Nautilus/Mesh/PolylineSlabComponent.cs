using System;
using System.Drawing;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>
    /// Converts a curve to a polyline and builds a slab from it: the polyline is extruded by the
    /// height along the direction and given a width on the side, moved by the normalized shift.
    /// </summary>
    public class PolylineSlabComponent : GH_Component
    {
        /// <summary>
        ///     Initializes a new instance of the PolylineSlabComponent class.
        /// </summary>
        public PolylineSlabComponent()
            : base("Polyline Slab", "PolySlab", "Polyline extrusion with thickening on the side", "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Polyline or curve that will be converted to a polyline",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "H", "Height of extrusion", GH_ParamAccess.item, 1);
            // Defaults to world Z when nothing is connected.
            pManager.AddVectorParameter("Direction of Extrusion", "S", "Z by default", GH_ParamAccess.item, Vector3d.ZAxis);
            pManager.AddNumberParameter("Width", "W", "Width or thickness", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Normalized Shift", "S", "Lateral normalized shift", GH_ParamAccess.item, 0);

            pManager.AddBooleanParameter("Unweld", "U", "Unweld mesh if true", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        ///     This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">
        ///     The DA object can be used to retrieve data from input parameters and
        ///     to store data in output parameters.
        /// </param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve crv = null;
            if (!DA.GetData(0, ref crv)) return;

            // GetData can succeed and still leave crv null, so this case warns instead of failing
            // silently.
            if (crv == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Curve is null");
                return;
            }

            double height = 1;
            DA.GetData(1, ref height);
            var direction = Vector3d.ZAxis;
            DA.GetData(2, ref direction);
            double width = 0.1;
            DA.GetData(3, ref width);
            double normalizedShift = 0;
            DA.GetData(4, ref normalizedShift);
            var unWeld = true;
            DA.GetData(5, ref unWeld);

            double tol = 0.01;
            DA.GetData(6, ref tol);
            Polyline crvpoly = null;
            // The same tolerance is used for the curve conversion and for building the slab. If
            // the conversion fails, a warning is raised and nothing is output.
            if (CurveTools.ConvertCurveToPolyline(crv, tol, out crvpoly))
                DA.SetData(0,
                    MeshTools.PoylineSlab(crvpoly, direction, width, normalizedShift, height, tol, unWeld));
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Can't convert the curve to polyline");
        }

        /// <summary>
        ///     Provides an Icon for every component that will be visible in the User Interface.
        ///     Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => Resources.PolylineSlabComponent;

        /// <summary>
        ///     Each component must have a unique Guid to identify it.
        ///     It is vital this Guid doesn't change otherwise old ghx files
        ///     that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("8AA9A795-0CB1-428F-A69F-EBE9D564A9C6");
    }
}

using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Nautilus.Various
{
    /// <summary>
    /// Construct a sheet brep from a planar curve
    /// </summary>
    public class ExtrudeSheetComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ExtrudeSheetComponent class.
        /// </summary>
        public ExtrudeSheetComponent()
          : base("Extrude Sheet", "ExtrudeSheet", "Extrude both side of a planar curve", "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "3D planar curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "T", "Positive thickness", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Solid Sheet", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            if (!DA.GetData(0, ref curve)) { return; }
            double thickness = 1;
            DA.GetData(1, ref thickness);
            Plane plane;
            // The planarity tolerance scales with thickness; a thickness of 1 allows 0.001.
            if (curve.TryGetPlane(out plane, thickness / 1000))
            {
                // The plane normal is made to point upward so the half-thickness shift always goes
                // the same way.
                bool flipped = plane.ZAxis.Z < 0;
                if (flipped) { plane.Flip(); }
                // Moving the curve back by half the thickness centres the sheet on the input
                // plane; thickness 2 moves it 1 down and extrudes 2, spanning -1 to +1.
                curve.Transform(Transform.Translation(plane.ZAxis * -thickness / 2));
                // Extrusion.Create follows the curve's own plane normal; the sign is reversed when
                // that normal pointed down, so it matches the flipped plane. true caps both ends
                // to give a closed solid.
                var brep = Extrusion.Create(curve, flipped ? -thickness : thickness, true);
                DA.SetData(0, brep.ToBrep());
            }
            else { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve must be planar"); ; }
        }


        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ExtrudeSheetComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CE74D75D-F62E-474F-863B-A02D577340AC");
    }
}

using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// Grasshopper component that intersects closed curves in a work plane through
    /// Clipper2Rhino.BooleanIntersection and outputs the result as curves.
    /// </summary>
    public class Clipper2IntersectionComponent : GH_Component
    {
        public Clipper2IntersectionComponent()
          : base("Intersection Of Curves", "Clipper2Intersection",
              "Intersection of curves using Clipper2",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C",
                "Closed curves",
                GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "Pln",
                "Plane of work",
                GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Tolerance", "Tol",
                "Tolerance value used for Pixelization in Clipper 2, tolerance is more than max Length/1e6",
                GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Intersection as polylines in plane", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // First you need to retrieve all data from the input parameters.
            // Inputs
            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            Plane pln = Plane.WorldXY;
            DA.GetData(1, ref pln);
            double tol = 0.01;
            DA.GetData(2, ref tol);
            // The floor keeps the tolerance positive, so the ratio below never divides by zero or
            // by a negative value.
            tol = Math.Max(1e-12, tol);
            //Adapt tolerance
            BoundingBox bb = curves[0].GetBoundingBox(false);
            if (curves.Count > 1)
                for (int c = 1; c < curves.Count; c++)
                    bb.Union(curves[c].GetBoundingBox(false));
            // The diagonal of the box around all input curves serves as the overall size of the
            // input.
            double maxLength = bb.Diagonal.Length;
            // Limits the input to 1e6 tolerance steps across its size. A 500-unit diagonal with
            // tol 0.0001 gives 5e6, so tol becomes 500 / 1e6 = 0.0005. The tolerance can only grow
            // here, never shrink.
            if (maxLength / tol > 1e6)
                tol = maxLength / 1e6;
            // The plane and the adapted tolerance go straight to Clipper2Rhino, so the result
            // depends on both.
            DA.SetDataList(0, Clipper2Rhino.BooleanIntersection(curves, pln, tol));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.Clipper2Intersection;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("2792FBCF-9514-4F46-8518-9D80347939D3"); }
        }
    }
}

/*
 * Converts a curve into a single polycurve of lines and arcs within a given deviation and angle
 * tolerance. Either RhinoCommon's Curve.ToArcsAndLines result is returned directly, or
 * CurveTools.CurveToLinesAndArcs is used and its first curve is optionally passed through
 * HealTangencyArcAndLinesCurve. Both routes use a minimum segment length of ten times the
 * tolerance and a maximum of twice the curve length.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using Grasshopper.Kernel;

using ELDEREX;
using Rhino.Geometry;
using static ELDEREX.CurveTools;

namespace Nautilus
{
    public class CurveToLInesAndArcsComponent : GH_Component
    {
        public CurveToLInesAndArcsComponent() : base("Curve to Lines and Arcs", "PlToLineArc", "Given a tolerance, convert a curve to a polycurve made with lines and arcs, its uses Rhinocommon method and simplify a bit the curve afterward", "Nautilus", "Curve") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.PolylineToArcsAndLinesComponent;

        public override Guid ComponentGuid => new Guid("6C7162B7-1EA5-4840-AC3E-836CFDC5395F");

        #region in/out
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve that will be transformed to lines and arcs", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tolerance", "T", "Maximum allowable deviation", GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("AngleTolerance", "AT", "Maximum angle tolerance use [0.01 ro 0.2]", GH_ParamAccess.item, 0.1);
            pManager.AddBooleanParameter("RhMethod", "R", "If true, it will be just the Rhinocommon method used", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Heal", "H", "If true, it will replace arc that are not aligned with [AngleTolerance/100, AngleTolerance]", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("PolyCurve", "LA", "Lines and Arcs", GH_ParamAccess.item);
        }

        #endregion in/out
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            double tolerance = 0.001; // 1 mm by default
            // If no tolrenace no need to to something
            if (!DA.GetData(0, ref curve)) return;
            // Unlike the later inputs, a tolerance that cannot be read ends the solve with no
            // output.
            if (!DA.GetData(1, ref tolerance)) return;
            if (tolerance <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Tolerance can be null");
                return;
            }
            double thresh = tolerance;
            BoundingBox bb = curve.GetBoundingBox(false);
            Vector3d diag = bb.Diagonal;
            // This is only a remark: for a bounding-box diagonal of 100, any tolerance at or below
            // 0.0001 triggers it, but the solve still runs.
            if (thresh <= (diag.Length / 1e6)) { AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Tolerance is less than 1/1000000 the typical size fo curve"); }

            // Must deal with null curve
            if (curve == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve is null"); return; }

            // Get angle tolerance
            double angletol = 0.1;
            DA.GetData(2, ref angletol);
            // if just rhinomethod
            bool Rh_method = false;
            DA.GetData(3, ref Rh_method);

            bool heal = true;
            DA.GetData(4, ref heal);

            if (Rh_method)
            {
                // Arguments are tolerance, angle tolerance, minimum segment length and maximum
                // segment length; with tolerance 0.01 and a curve of length 50, segments may range
                // from 0.1 to 100.
                DA.SetData(0, curve.ToArcsAndLines(tolerance, angletol, tolerance * 10, curve.GetLength() * 2));
                return;
            }

            // All specilaities are done here
            List<Curve> curves = CurveTools.CurveToLinesAndArcs(curve, tolerance, angletol, tolerance * 10, curve.GetLength() * 2.0);
            if (curves.Count > 0)
            {
                Curve curvefinal = curves[0];
                // Healing uses a lower bound of one hundredth of the angle tolerance, so 0.1 gives
                // the range [0.001, 0.1].
                if (heal) { curvefinal = HealTangencyArcAndLinesCurve(curvefinal, angletol / 100, angletol); }
                DA.SetData(0, curvefinal);
            }
            // When several curves come back, only the first is output and the error flags the
            // rest; an empty result leaves the output unset.
            if (curves.Count > 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "A curve is ouputted but some curves are missing");
        }
    }
}

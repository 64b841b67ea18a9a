/*
 * Grasshopper component that builds a planar polygon structure with tabs from closed planar
 * polylines and reports, for each edge, the edge as a line and the angle between the faces that
 * meet there. Before building, the curves can optionally be reoriented consistently, and also
 * reversed. The two outputs are parallel lists: item i of Edge and item i of Angle describe the
 * same edge. A licence level below 1 only raises an error message, and the solve still runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX.Topology;
using ELDEREX;
using Grasshopper;
using ELDEREX.Topology.Graph;

namespace Nautilus.Make
{
    public class TabsAngleComponent : GH_Component
    {
        public TabsAngleComponent()
          : base("Finger Angle", "FingerAngle",
              "Angle at edge ",
              "Nautilus", "Make")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Curves are the only input the solve requires; without them it returns before
            // producing anything.
            pManager.AddCurveParameter("Curves", "C", "Curves as closed planar polylines", GH_ParamAccess.list);
            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of a Finger Joint object (Regular, Two Fingers or Bits Coded)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Boolean", "B", "If true, calculate unions of curves", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Clipper", "C", "If true, use clipper instead use Rhino", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("AddCutters", "A", "If true, add lateral cutters", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used Clipper, divided by 10 for Rhino", GH_ParamAccess.item, 0.01);
            pManager.AddIntegerParameter("Orient", "O", "If 0 curves orientation is not changed, if 1 consistant orientation, if 2 consistant orientation flipped", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Corner", "Corner", "If true will add a tab in 90° Cubic Corner ", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Edge", "E", "Edge", GH_ParamAccess.list);

            pManager.AddNumberParameter("Angle", "A", "Angle", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // This check only posts a message and does not stop execution.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            List<Curve> curves = new List<Curve>();
            // With no curves, the method returns early and both outputs stay empty.
            if (!DA.GetDataList(0, curves))
                return;

            IGH_Goo tabsGoo = null;
            // CastTo is attempted only when data was read and is not null, because calling it on a
            // null reference would throw.
            if (DA.GetData(1, ref tabsGoo))
            {
                TabsAbstract tab = null;
                if (tabsGoo != null)
                    tabsGoo.CastTo(out tab);
            }

            bool boolean = true;

            DA.GetData(2, ref boolean);

            bool cli = true;


            DA.GetData(3, ref cli);

            bool clip = true;


            DA.GetData(4, ref clip);

            double tol = 0.01;

            DA.GetData(5, ref tol);


            int or = 0;

            DA.GetData(6, ref or);

            bool corner = false;

            DA.GetData(7, ref corner);

            // The polygon tolerance is the input divided by 100; for example, 0.01 becomes 0.0001.
            PlanarPolygonWithTabs polygon = new PlanarPolygonWithTabs(curves, tol / 100);

            // Orient 0 or negative keeps the polygon built above. Any positive value rebuilds it
            // from consistently oriented curves, and only exactly 2 also reverses each one, so 3
            // behaves like 1.
            if (or > 0)
            {
                // The orientation step uses the tolerance undivided, unlike the polygon
                // constructor.
                List<Curve> crvsOriented = CurveTools.OrientPolylinesConsistently(curves, tol);
                List<Curve> nextCrv = new List<Curve>();

                foreach (Curve crv in crvsOriented)
                {


                    if (or == 2)
                        crv.Reverse();
                    nextCrv.Add(crv);

                }
                polygon = new PlanarPolygonWithTabs(nextCrv, tol / 100);
            }


            List<Line> lines = new List<Line>();
            List<double> angles = new List<double>();


            // The line and the angle are added in the same iteration, which keeps both output
            // lists aligned index for index.
            foreach (EdgeTabs edge in polygon.AllEdges)
            {
                lines.Add(edge.GetEdgeAsLine());
                angles.Add(edge.GetAngleBetweenFaces());

            }





            DA.SetDataList(0, lines);
            DA.SetDataList(1, angles);



        }

        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("5F5E43CA-4D73-44E9-A6CC-7E4BA1D196DD");
    }
}

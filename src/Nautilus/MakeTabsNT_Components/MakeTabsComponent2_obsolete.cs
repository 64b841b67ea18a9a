/*
 * Hidden Grasshopper component that cuts regular tabs into a set of closed planar polylines and
 * outputs, per face branch, the tabbed contours, the cutter curves and the face planes. The inputs
 * build a PlanarPolygonWithTabs at a reduced tolerance, and a TabsRegular made from width, length
 * and thickness then drives GetTabedUsingUnion. Both curve trees pass through the licence
 * singleton before output, while the plane tree is written directly. No state is kept between
 * solves.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using ELDEREX;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using ELDEREX.MakeSlice;

namespace Nautilus
{
    public class MakeTabsComponent2_obsolete : GH_Component
    {
        public MakeTabsComponent2_obsolete()
          : base("Make Tabs2", "Tabs2",
              "Make tabs on polygon described by closed planar polylines that are counter clockwize (CCW), like the one in RhinoPolyedra",
              "Nautilus", "Make")
        {

        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves as closed planar polylines", GH_ParamAccess.list);
            pManager.AddNumberParameter("Thickness", "Th", "Sheet thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("TabLength", "TL", "Tab lengths", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("TabWidth", "TW", "Tab width", GH_ParamAccess.item, 2);
            pManager.AddBooleanParameter("Intersecton", "I", "If true, calculate unions of curves ", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Clipper", "C", "If true, cuse clipper instead use Rhino", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("AddLAteral", "C", "If true, add lateral cutters", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used Clipper, divided by 10 for Rhino", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Contours", "C", "Contours for a face in each branch", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Negative", "N", "Cutters", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Plane for a face in each branch", GH_ParamAccess.tree);
            // Turns off the preview of the Planes output, so only curves are drawn by default.
            Params.HideParameter(2);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var curves = new List<Curve>();
            // Without curves the solve stops and every output stays empty; all other inputs have
            // defaults.
            if (!DA.GetDataList(0, curves)) return;
            double thickness = 1.0; DA.GetData(1, ref thickness);
            double tabLength = 0.5; DA.GetData(2, ref tabLength);
            double tabWidth = 2.0; DA.GetData(3, ref tabWidth);
            bool boolean = true; DA.GetData(4, ref boolean);
            bool clipper = true; DA.GetData(5, ref clipper);
            bool lateral = true; DA.GetData(6, ref lateral);
            double tol = 0.01; DA.GetData(7, ref tol);

            // The polygon gets the tolerance divided by 100, e.g. 0.01 becomes 0.0001, while the
            // undivided value goes to the tabbing call.
            var polygon = new PlanarPolygonWithTabs(curves, tol / 100);

            // The arguments are, in order: factory, tolerance, clipper flag, lateral flag, union
            // flag, and finally false for the corner option, which this component does not expose.
            var tabbed = polygon.GetTabedUsingUnion(new TabsRegular(tabWidth, tabLength, thickness), tol, clipper, lateral, boolean, false);


            // The tuple slots do not follow output order: Item1 holds the contours, Item3 the
            // cutters and Item2 the planes.
            DA.SetDataTree(0, SingletonLicence.Instance.ApplyLicenceToDataTreeOfCurves(tabbed.Item1, 1));
            DA.SetDataTree(1, SingletonLicence.Instance.ApplyLicenceToDataTreeOfCurves(tabbed.Item3, 1));
            DA.SetDataTree(2, tabbed.Item2);
        }

        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("C5608BBD-0655-49BE-9069-D3997F5F31F1");
    }
}

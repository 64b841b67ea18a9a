/*
 * Grasshopper component that cuts finger joints into closed planar polylines by handing them to
 * PlanarPolygonWithTabs, returning one branch per face for contours, negative curves and planes.
 * SolveInstance reads the curves, an optional joint object cast to TabsAbstract, four boolean
 * switches and a tolerance. The Method switch then chooses between GetTabedUsingUnion and
 * GetTabed, and the three trees of the returned tuple are output with their branch layout kept.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Nautilus
{
    public class TabsMakeComponent : GH_Component
    {

        public TabsMakeComponent()
          : base("Make Finger Joint", "FingerJoint", "Make Finger Joint on polygon described by closed planar polylines that are counter clockwize (CCW), like the one in RhinoPolyhedra",
              "Nautilus", "Make" )
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves as closed planar polylines", GH_ParamAccess.list);
            // Taken as generic so that any object castable to TabsAbstract can be wired in; the
            // cast happens in SolveInstance.
            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of a Finger Joint object (Regular, Two Fingers or Bits Coded)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Boolean", "B", "If true, calculate unions of curves", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Method", "M", "If true that uses added and substracted rectangles", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Clipper", "C", "If true, use clipper instead use Rhino", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("AddCutters", "A", "If true, add lateral cutters", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used Clipper, divided by 10 for Rhino", GH_ParamAccess.item, 0.01);



        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Contours", "C", "Contours for a face in each branch", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Negative", "N", "Negative curves", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Plane for a face in each branch", GH_ParamAccess.tree);
            // Hides only the preview of the Planes output (index 2); the curve outputs still draw.
            Params.HideParameter(2);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            var curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;

            TabsAbstract tab = null;
            IGH_Goo gooValue = null;
            if (DA.GetData(1, ref gooValue))
            {
                // A null goo or a failed cast leaves tab null, and that null is passed on
                // unchanged to whichever tabbing method runs.
                if (gooValue == null || !gooValue.CastTo(out TabsAbstract _tab))
                {
                    tab = null;
                    
                }
                else
                {
                    tab = _tab;
                }
            }
            // Index 2 is the Boolean (union) input; its value is passed as the last used argument
            // of both tabbing calls.
            bool local = true;
            DA.GetData(2, ref local);
            bool expandBRects = true;
            DA.GetData(3, ref expandBRects);
            bool use_clipper = true;
            DA.GetData(4, ref use_clipper);
            bool addCutters = true;
            DA.GetData(5, ref addCutters);
            double tolerance = 0.01;
            DA.GetData(6, ref tolerance);

            // The constructor gets the tolerance divided by 100, so the default 0.01 becomes
            // 0.0001, while the tabbing methods below receive the undivided value.
            PlanarPolygonWithTabs contour = new PlanarPolygonWithTabs(curves, tolerance/100);

            Tuple<DataTree<Curve>, DataTree<Plane>, DataTree<Curve>> treeResult = null;
            // The Method switch set to true takes the union path, which also uses AddCutters;
            // false takes GetTabed, which does not receive AddCutters.
            if (expandBRects)
            {
                treeResult = contour.GetTabedUsingUnion(tab, tolerance, use_clipper, addCutters , local, false);
            }
            else
            {
                treeResult = contour.GetTabed(tab, tolerance, use_clipper , local);
            }

            // The tuple holds contours, planes and negatives in that order, so Item3 goes to
            // output 1 and Item2 to output 2.
            DA.SetDataTree(0, treeResult.Item1);
            DA.SetDataTree(1, treeResult.Item3);
            DA.SetDataTree(2, treeResult.Item2);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.tabs_Make;
            }
        }

        public override Guid ComponentGuid => new Guid("92B76CDD-B24C-440A-A827-62F347E60834");
    }
}

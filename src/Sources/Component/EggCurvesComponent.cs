/*
 * Builds three egg profile curves from a height and shape ratios, places them on a chosen plane,
 * and outputs them with their axis. Inputs are sanitized and clamped, and InputTools.Slider is
 * called on each of the three ratio inputs that has no source. Egg.EggCurves then returns the
 * curves, which are moved in place by the same plane-to-plane transform.
 */
using System;
using System.Linq;

using ELDEREX;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class EggCurvesComponent : GH_Component
    {

        public EggCurvesComponent()
          : base("Egg5 Curve", "Egg5Curve",
              "Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 5 https://www.biorxiv.org/content/10.1101/2020.08.15.252148v1.full",
              "Nautilus", "Surface")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("BreathRatio", "B", "Breath ratio ]0 1]", GH_ParamAccess.item, 0.71);
            pManager.AddNumberParameter("n", "N", "n parameter ]0 5]", GH_ParamAccess.item, 1.6);
            pManager.AddNumberParameter("DL4 ratio", "DL4", "DL4 ratio [0.1 2], just for equation 5", GH_ParamAccess.item, 0.53);
            pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 200);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Axis", "Axis", "Axis of revolution", GH_ParamAccess.item);
            pManager.AddCurveParameter("Egg1", "Egg1", "Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 1", GH_ParamAccess.item);
            pManager.AddCurveParameter("Egg3", "Egg3", "Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 3", GH_ParamAccess.item);
            pManager.AddCurveParameter("Egg5", "Egg5", "Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 5", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var GrasshopperDocument = OnPingDocument();
            IGH_Component Component = this;

            // Passed to every InputTools.Slider call below.
            float IconScale = 40;



            Plane plane = Plane.WorldXY;
            DA.GetData(0, ref plane);

            double height = 10;
            DA.GetData(1, ref height);
            // A zero height is replaced by 1 and a negative one by its absolute value, so
            // EggCurves always receives a positive height; for example -4 becomes 4.
            if (height == 0)
            {
                height = 1;
            }
            if (height < 0)
                height = Math.Abs(height);

            int index = 2;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, IconScale, 0, 1.0, 2, 0.71);
            }
            double B = 0.71;
            DA.GetData(2, ref B);
            // Clamped into [0, 1]; 1.3 becomes 1 and -0.2 becomes 0. N and DL4Ratio below are
            // clamped the same way into [0, 5] and [0.1, 2].
            B = Math.Max(0, Math.Min(B, 1));

            index = 3;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, IconScale, 0, 5.0, 2, 1.6);
            }
            double N = 1.6;
            DA.GetData(3, ref N);
            N = Math.Max(0, Math.Min(N, 5));

            index = 4;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, IconScale, 0.1, 2.0, 2, 0.53);
            }
            double DL4Ratio = 0.53;
            DA.GetData(4, ref DL4Ratio);
            DL4Ratio = Math.Max(0.1, Math.Min(DL4Ratio, 2));

            int nDiv = 200;
            // nDiv goes to Egg.EggCurves unchanged; no clamping is done here.
            DA.GetData(5, ref nDiv);

            // Argument order differs from input order: DL4Ratio comes before N.
            Tuple<Curve, Curve, Curve> eqs = Egg.EggCurves(height, B, DL4Ratio, N, nDiv);

            Curve egg1 = eqs.Item1;
            Curve egg3 = eqs.Item2;
            Curve egg5 = eqs.Item3;
            // The source frame has its origin at (-height/2, 0, 0), world Y as its X axis and
            // world Z as its Y axis, so world X maps to the target plane's normal. A point at x =
            // -height/2 lands on the plane origin, and one at x = height/2 sits height along the
            // normal.
            egg1.Transform(Transform.PlaneToPlane(new Plane(new Point3d(-height / 2, 0, 0), Vector3d.YAxis, Vector3d.ZAxis), plane));
            egg3.Transform(Transform.PlaneToPlane(new Plane(new Point3d(-height / 2, 0, 0), Vector3d.YAxis, Vector3d.ZAxis), plane));
            egg5.Transform(Transform.PlaneToPlane(new Plane(new Point3d(-height / 2, 0, 0), Vector3d.YAxis, Vector3d.ZAxis), plane));

            // The line from the first curve's start to its end is output as the axis.
            DA.SetData(0, new Line(egg1.PointAtStart, egg1.PointAtEnd));
            DA.SetData(1, egg1);
            DA.SetData(2, egg3);
            DA.SetData(3, egg5);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.EggCurvesComponent;

        public override Guid ComponentGuid
        {
            get { return new Guid("DBA09C1F-9B1E-4FC0-AF12-EE12AFF667B9"); }
        }
    }

}

/*
 * Turns one segmented curve into rings of arcs laid on its segments and on earlier arcs, and emits
 * three trees: the raw arc rings, the arcs regrouped as networks for surface sections, and the
 * matching base sections. SolveInstance reads and normalises the inputs (arc dimension type, its
 * value, ring count, departure angles, thickness) and converts degree inputs to radians. It then
 * hands them to the CurveTools extension methods. The base-section output is built from the tree
 * made for the first output, so those two calls must stay in that order.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Grasshopper;
using Grasshopper.Kernel;

using ELDEREX;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using static ELDEREX.CurveTools;

namespace Nautilus
{
    /// <summary>
    /// CurveToArcsComponent
    /// </summary>
    public class CurveToArchesComponent : GH_Component
    {
        /// <summary>
        /// Set at the start of each solve and passed by ref to InputTools, which needs the
        /// component and its document to add a selector to an unconnected input.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        public CurveToArchesComponent() : base("CurveToArches", "PolToArch", "Put arches on each segment of the curve and then add arches on previous arches ...", "Nautilus", "Curve") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve that could be segmented (polycurve or polyline), opened or closed", GH_ParamAccess.item);
            pManager.AddIntegerParameter("typeAngleHeightRadius", "Tahr", "Type of dimension to define an arc, if 0 it is an angle, 1 it is the height of arc and 2 for ", GH_ParamAccess.item, 0);
            pManager.AddAngleParameter("dataAngleHeightRadius", "Pahr", "Parameter of the arc, an angle (in degree), an height or a radius", GH_ParamAccess.item, 135.0);
            pManager.AddIntegerParameter("RingsNumber", "N", "Number of rings [1, 100]", GH_ParamAccess.item, 1);
            pManager.AddAngleParameter("Angles", "As", "List of angles of departure ot the arch, if 0 tha arches will be in polyline plane ", GH_ParamAccess.list, 0);
            pManager.AddNumberParameter("Thickness", "T", "Thickness of curve", GH_ParamAccess.item, 0.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Arches", "Rings", "Arches not cutted by ring", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Arches Surf", "Sections", "Arches cutted and grouped by 4 to make surfaces", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Bases Surf", "BaseSections", "Base Arches cutted and grouped by 4 to make surfaces", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve polyline = null;
            if (!DA.GetData(0, ref polyline)) return;
            // A curve that yields no segments ends the solve with no outputs at all.
            if (polyline == null || polyline.DuplicateSegments().Length == 0) return;


            Component = this;
            GrasshopperDocument = OnPingDocument();


            int indxTypeAngleHeightRadiud = 1;
            // Input 1 is the arc-dimension type; when nothing feeds it, a selector is created for
            // it before its value is read below.
            if (Component.Params.Input[indxTypeAngleHeightRadiud].SourceCount == 0)
            {
                InputTools.SelectArchDimension(ref Component, ref GrasshopperDocument, indxTypeAngleHeightRadiud, 11);
            }
            int model = 0;
            DA.GetData(1, ref model);
            // Values outside 0..2 fall back to 0 (angle) with a remark rather than an error, so
            // the solve continues.
            if (model > 2 || model < 0)
            {
                model = 0;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Type of Arc dimension must be 0=angle, 1=height or 2=radius, set to 0");
            }

            double alpha = 135;
            DA.GetData(2, ref alpha);
            // If input angle dimension is in degree, change it to radians 
            // Could not find better method
            if (((Param_Number)Params.Input[2]).UseDegrees && model == 0)
            { alpha = RhinoMath.ToRadians(alpha); }

            int bonds = 1;
            DA.GetData(3, ref bonds);
            // Clamps the ring count to [1, 100]: 0 becomes 1 and 150 becomes 100.
            bonds = Math.Min(100, Math.Max(bonds, 1));

            List<double> alphas = new List<double>();
            if (!DA.GetDataList(4, alphas))
            {
                alphas = new List<double>() { 0 };
            }
            // An input that delivered an empty list stops the solve here.
            if (alphas.Count == 0) return;
            if (alphas.Count < bonds)
            {
                // Add last angle found to to select only first angles
                double lastalpha = alphas[alphas.Count - 1];
                // Starting at the last index, this appends bonds - Count + 1 copies: with 2 angles
                // and 4 rings, i runs from 1 to 3, so the list grows to 5 values.
                for (int i = alphas.Count - 1; i < bonds; i++)
                {
                    alphas.Add(lastalpha);
                }
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "There are not enough angle, same last angle added");
            }
            // Alpha angle departure must be in radians
            List<double> alphasRadian = new List<double>();
            // Padding happens before conversion, so the copied angles are converted too; when the
            // input is already in radians, the same list object is passed on without copying.
            if (((Params.Input[4]) as Param_Number).UseDegrees)
            {
                foreach (double alp in alphas)
                {
                    alphasRadian.Add(RhinoMath.ToRadians(alp));
                }
            }
            else { alphasRadian = alphas; }

            double thickness = 0;
            DA.GetData(5, ref thickness);

            // Output 0 holds each ring of arcs uncut; the tree is kept because output 2 derives
            // its base sections from it.
            DataTree<Curve> arcs = polyline.GetMultiplesArcsFromPolyCurve(model, alpha, thickness, bonds, alphasRadian);
            DA.SetDataTree(0, arcs);

            // new method with networks
            DataTree<Curve> networkArcs = polyline.NetworkCurvesArcsFromPolyline(model, alpha, thickness, bonds, alphasRadian);
            DA.SetDataTree(1, networkArcs);
            DA.SetDataTree(2, BaseNetworkCurvesArcs(polyline, arcs));

        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.PolylineToArchesComponent;

        public override Guid ComponentGuid => new Guid("07DF9684-C9C2-4122-9050-208CE87BAF36");
    }
}

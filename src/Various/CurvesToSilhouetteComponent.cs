/*
 * Renders a list of curves into a single System.Drawing image. The curves, colours, canvas size,
 * margin and stroke width are all passed to ImageTools.CreateSilhouetteImage. SolveInstance only
 * gathers the inputs, raises the numeric ones to minimum values and forwards them, so all drawing
 * happens in that library call. A null image is reported as a warning and leaves the output empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus.Various
{
    public class CurvesToSilhouetteComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the CurvesToSilhouetteComponent class.
        /// </summary>
        public CurvesToSilhouetteComponent()
          : base("Curves to Silhouette Image", "CrvToImg",
              "Converts a list of curves into a silhouette Bitmap image with custom style fills and strokes.",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The input order here fixes the indices 0 to 8 used by the GetData calls.
            pManager.AddCurveParameter("Curves", "C", "List of curves to draw, in XY Plane", GH_ParamAccess.list);
            pManager.AddColourParameter("Background Color", "Bg", "Background color of the canvas", GH_ParamAccess.item, Color.White);
            pManager.AddColourParameter("Fill Color", "F", "Solid fill color for internal closed paths", GH_ParamAccess.item, Color.Black);
            pManager.AddColourParameter("Closed Curve Color", "Cc", "Outline border color for closed paths", GH_ParamAccess.item, Color.Black);
            pManager.AddColourParameter("Open Curve Color", "Oc", "Stroke color for open line tracks", GH_ParamAccess.item, Color.Red);
            pManager.AddIntegerParameter("Width", "W", "Width of the generated image in pixels", GH_ParamAccess.item, 800);
            pManager.AddIntegerParameter("Height", "H", "Height of the generated image in pixels", GH_ParamAccess.item, 800);
            pManager.AddIntegerParameter("Margin", "M", "Safe margin padding tracking the layout bounds", GH_ParamAccess.item, 50);
            pManager.AddIntegerParameter("Pixel Width", "Pw", "Thickness of drawn vector paths", GH_ParamAccess.item, 1);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Uses a generic output because the result is a plain Image, not a Grasshopper
            // geometry type.
            pManager.AddGenericParameter("Image", "I", "The resulting System.Drawing.Image canvas output", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These local defaults repeat the registered ones, so each value stays defined if its
            // GetData call fails.
            List<Curve> curves = new List<Curve>();
            Color bg = Color.White;
            Color fill = Color.Black;
            Color closedStroke = Color.Black;
            Color openStroke = Color.Red;
            int width = 800;
            int height = 800;
            int margin = 50;
            int pw = 1;

            // Only the curve list is required; without it the solve stops before any drawing.
            if (!DA.GetDataList(0, curves)) return;
            DA.GetData(1, ref bg);
            DA.GetData(2, ref fill);
            DA.GetData(3, ref closedStroke);
            DA.GetData(4, ref openStroke);
            DA.GetData(5, ref width);
            DA.GetData(6, ref height);
            DA.GetData(7, ref margin);
            DA.GetData(8, ref pw);

            // Guard basic geometry constraints safety bounds
            if (width < 1) width = 1;
            // Only lower bounds are applied: width and height become at least 1 pixel, margin at
            // least 0 and stroke width at least 1. A height of 0 becomes 1 and a margin of -10
            // becomes 0; no upper limits are set.
            if (height < 1) height = 1;
            if (margin < 0) margin = 0;
            if (pw < 1) pw = 1;

            // The colours are passed separately, in order: background, fill, closed outline and
            // open stroke.
            Image result = ELDEREX.ImageTools.CreateSilhouetteImage(curves, bg, fill, closedStroke, openStroke, width, height, margin, pw);

            if (result != null)
            {
                DA.SetData(0, result);
            }
            else
            {
                // No data is set on this path, so downstream components receive nothing.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not process silhouette conversion mapping rules.");
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.NewComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("657B18AA-225C-4663-836B-DC18E5F32360"); }
        }
    }
}

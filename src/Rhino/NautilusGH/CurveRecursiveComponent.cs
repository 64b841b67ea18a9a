using System;
using System.Collections.Generic;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using Grasshopper.Kernel;

namespace Nautilus
{
    /// <summary>
    /// Component that copies and scales a circle pattern. The largest input circle is the
    /// reference, the others form the pattern, and CircleTools.RecursiveCircles repeats it.
    /// </summary>
    public class CirclePatternRecursiveComponent : GH_Component
    {
        public CirclePatternRecursiveComponent()
          : base("Circle Recursive Transform", "CircleRecursive",
              "Copy and scale the pattern made by a list of circles using the largest circle",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Use the pManager object to register your input parameters.
            // You can often supply default values when creating parameters.
            // All parameters must have the correct access type. If you want 
            // to import lists or trees of values, modify the ParamAccess flag.
            pManager.AddCircleParameter("Circles", "Cs",
                "Circles, the largest circle will be used as reference, all others circles are used for the pattern",
                GH_ParamAccess.list);

            // Recursion depth. Together with Min Radius and Max Number, it bounds how many circles
            // are produced.
            pManager.AddIntegerParameter("Recursion", "nR",
                "Number of recursions",
                GH_ParamAccess.item, 3);

            // When false, only the circle centers drive the transform and the circle planes are
            // ignored.
            pManager.AddBooleanParameter("UsePlane", "Pln",
                "If true use circle plane to transform, instead use just the center",
                GH_ParamAccess.item, true);

            pManager.AddNumberParameter("Min Radius", "minR",
                "Minimal radius of circle, circles with radius less than the limit are not used and added to the output",
                GH_ParamAccess.item, 0.1);

            // Once this count is reached, no further recursion is done, whatever the depth
            // requested.
            pManager.AddIntegerParameter("Max Number", "mN",
                "Maximum number of circles, when the limit is reached no more recursion are done",
                GH_ParamAccess.item, 100000);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Use the pManager object to register your output parameters.
            // Output parameters do not have default values, but they too must have the correct access type.
            pManager.AddCircleParameter("Circles", "C", "Circles", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If no circles arrive, the solve returns without output.
            List<Circle> circles = new List<Circle>();
            // First you need to retrieve all data from the input parameters.
            if (!DA.GetDataList(0, circles))
                return;

            int n = 2;
            DA.GetData(1, ref n);

            bool usePlane = true;
            DA.GetData(2, ref usePlane);

            double minR = 0.1;
            DA.GetData(3, ref minR);

            int MaxNumber = 100000;
            DA.GetData(4, ref MaxNumber);

            // The argument order (depth, minR, MaxNumber, usePlane) differs from the input order,
            // where usePlane comes second. Keep both in sync when changing inputs.
            var circlesResult = CircleTools.RecursiveCircles(circles, n, minR, MaxNumber, usePlane);
            DA.SetDataList(0, circlesResult);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RecursiveTransform;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6FA4E90B-9AFA-40AC-B712-DB0DCA7C552E"); }
        }
    }

    /// <summary>
    /// Component that outputs the convex hull of circles through
    /// CircleTools.ConvexEnvelopFromCircles. Circles not on one plane get a hull placed on a plane.
    /// </summary>
    public class CirclesConvexHullComponent : GH_Component
    {
        public CirclesConvexHullComponent()
          : base("Convex Hull Circles", "CirclesConvexHull",
              "Outputs the convex hull of circles, if circles are not on a plane convex hull will be put on a plane",
              "Nautilus", "Curve")
        {
        }

        /// <summary>
        /// Controls where in the panel the component icon appears.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCircleParameter("Circles", "C",
               "Circles in a plane (or not)",
               GH_ParamAccess.list);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Convex hull", "C", "Convex Hull", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If no circles arrive, the solve returns without output.
            List<Circle> circles = new List<Circle>();
            // First you need to retrieve all data from the input parameters.
            if (!DA.GetDataList(0, circles))
                return;

            var ch = CircleTools.ConvexEnvelopFromCircles(circles);
            // The output has list access, so the hull can hold several curves.
            DA.SetDataList(0, ch);
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CirclesConvexHullComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6BAB2B55-B7E4-4EFC-A5F9-99A22B01B106"); }
        }
    }
}

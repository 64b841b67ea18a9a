using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper.Kernel;
using ELDEREX;

namespace Nautilus
{
    /// <summary>
    /// Places circles along a curve, with each radius taken from the brightness of the mesh colour
    /// under it, between Radius Black and Radius White.
    /// </summary>
    public class StringOfPearlsOnImageComponent : GH_Component
    {
        public StringOfPearlsOnImageComponent()
          : base("String Of Pearls On Curve using Image", "StringOfPearls",
              "Make a string of pearls with radiuses depending on the brightness of the mesh color", "Nautilus", "Curve")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "C", "Curve on XY plane", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh", "M", "Colored mesh that will be used to calculate the radiuses with the brightness of the color\n Mesh on XY plane", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius Black", "Rb", "Radius for the black", GH_ParamAccess.item,1);
            pManager.AddNumberParameter("Radisu White", "Rw", "Radius for the white", GH_ParamAccess.item,2);
            pManager.AddNumberParameter("Power", "P", "Linearity of transition ]0-inf], typical between [0.1-10]", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Max Number of Points", "N", "MAximum number of points, used to limit the calculation time", GH_ParamAccess.item,1000000);
            pManager.AddNumberParameter("Tolerance", "T", "tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Center for each circle", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radiuses", "R", "Radius for each circle", GH_ParamAccess.list);
            pManager.AddColourParameter("Colours", "Co", "Color for each circle", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "Ci", "Circles", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            if (!DA.GetData(0, ref curve)) return;
            Mesh mesh = null;
            if (!DA.GetData(1, ref mesh)) return;

            double rBlack = 1;
            DA.GetData(2, ref rBlack);
            double rWhite = 2;
            DA.GetData(3, ref rWhite);
            double power = 1;
            DA.GetData(4, ref power);
            // Passed to CircleTools.StringOfPearlsFromImage as the cap taken from the Max Number
            // of Points input.
            int iterMax = 1000000;
            DA.GetData(5, ref iterMax);
            double tol = 0.01;
            DA.GetData(6, ref tol);

            // Power, the two radii and the tolerance are passed on unchecked. Points, radiuses and
            // colours are expected to be aligned by index.
            CircleTools.StringOfPearlsFromImage(curve, mesh, rBlack, rWhite, power, tol, iterMax,out List<Point3d>points, out List <double> radiuses , out List<System.Drawing.Color> colours);
            List<Circle> circles = new List<Circle>();
            // This loop indexes radiuses by the index of points, so radiuses must be at least as
            // long as points.
            for (int i = 0; i < points.Count; i++)
                circles.Add(new Circle(points[i], radiuses[i]));
            DA.SetDataList(0, points);
            DA.SetDataList(1, radiuses);
            DA.SetDataList(2, colours);
            DA.SetDataList(3, circles);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.StringOfPearlsOnImageComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B191D5F6-0334-425C-8C38-29EF667E22BC");
    }
}

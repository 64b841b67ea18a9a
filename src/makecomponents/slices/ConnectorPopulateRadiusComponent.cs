/*
 * Grasshopper component that turns a spacing distance, an offset ratio and a tolerance into one
 * ConnectorPopulateArea object. It outputs that object as a generic population model for a slicing
 * component downstream. No geometry is built; the values are read by index and forwarded
 * unchanged.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Windows.Forms;
using Nautilus.Properties;
using ELDEREX.MakeSlice;

namespace Nautilus.Make.Slices
{
    public class ConnectorPopulateRadiusComponent1 : GH_Component
    {
        public ConnectorPopulateRadiusComponent1()
          : base("Connector Populate Radius", "ConnectorRadius",
            "Description",
            "Nautilus", "Make")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            pManager.AddNumberParameter("Distance", "D", "Distance between connectors", GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("OffsetRatio", "O", "OffsetRatio", GH_ParamAccess.item, 1.2);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, .01);


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Populate", "Pop", "Population model", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // A failed read keeps the local default, which here matches the registered default.
            double distance = 10;
            DA.GetData(0, ref distance);
            double scaleRadius = 1.2;
            DA.GetData(1, ref scaleRadius);
            double tol = .01;
            DA.GetData(2, ref tol);


            // The constructor receives distance, offset ratio and tolerance in the same order as
            // inputs 0 to 2.
            ConnectorPopulateArea populator = new ConnectorPopulateArea(distance, scaleRadius, tol);
            DA.SetData(0, populator);
        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Saved definitions find this component by this identity.
        /// </summary>
        public override Guid ComponentGuid => new Guid("65EB83FA-35C9-4E8A-BF4D-8B9566C7697F");
    }
}

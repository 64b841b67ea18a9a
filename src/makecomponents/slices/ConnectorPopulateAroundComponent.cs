/*
 * Grasshopper component that collects a spacing distance, an offset ratio, a tolerance and a
 * minimum and maximum connector count. It outputs them as one ConnectorPopulateAround object, the
 * population model that another component uses to place connectors around curves. No geometry is
 * produced here; the values are only read and forwarded in input order.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using System.Windows.Forms;
using ELDEREX.MakeSlice;
using Nautilus.Properties;

namespace Nautilus.Make.Slices
{
    public class ConnectorPopulateAroundComponent1 : GH_Component
    {
        public ConnectorPopulateAroundComponent1()
          : base("Connectors Populate Around", "ConnectorAround",
            "Description",
            "Nautilus", "Make")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.quinary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

            // The connector spacing distance is input 0, and the remaining inputs follow in the
            // order the constructor expects.
            pManager.AddNumberParameter("Distance", "D", "Distance between connectors around the curves", GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("OffsetRatio", "O", "OffsetRatio", GH_ParamAccess.item, 1.2);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, .01);
            pManager.AddIntegerParameter("Min", "M", "Min number of connector", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Max", "M", "Max number of connector", GH_ParamAccess.item, 20);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Populate", "Pop", "Population model", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {


            double distance = 10;
            DA.GetData(0, ref distance);
            // The offset ratio input is stored as scaleRadius and passed to the constructor in
            // second position.
            double scaleRadius = 1.2;
            DA.GetData(1, ref scaleRadius);
            double tol = .01;
            DA.GetData(2, ref tol);

            // Min and max are forwarded exactly as read, with no check here that min is at most
            // max or that either is positive.
            int min = 1;
            DA.GetData(3, ref min);
            int max = 10;
            DA.GetData(4, ref max);


            // The argument order mirrors the input indices 0 to 4.
            ConnectorPopulateAround populator = new ConnectorPopulateAround(distance, scaleRadius, tol, min, max);


            DA.SetData(0, populator);
        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Saved definitions bind to this identity, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A08C45D9-03F5-4246-BAD2-9F5540D04FD4");
    }
}

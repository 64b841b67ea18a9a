/*
 * Grasshopper component that turns one angle given in degrees into a ConnectorOrientCurve object
 * and outputs it as generic data for other components to use. It keeps no state, so each solve
 * builds a new object from the current input.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using ELDEREX.MakeSlice;

namespace Nautilus
{
    public class ConnectorOrientCurveComponent1 : GH_Component
    {
        public ConnectorOrientCurveComponent1()
          : base("Connector Orient Curve", "OrientOnCurve",
              "Description",
              "Nautilus", "Make")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Angle Deg", "Adeg", "Angle of rotation in degree", GH_ParamAccess.item ,90);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Connector Orient", "Connector Orient", "Connector Orient object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The local 90 is only a fallback. The registered default of 90 already supplies a
            // value when the input is unwired.
            double angle = 90; DA.GetData(0, ref angle);
           // The angle is converted from degrees to radians before construction, e.g. 90 × π / 180
           // ≈ 1.5708.
           ConnectorOrientCurve Cole = new ConnectorOrientCurve(angle * Math.PI / 180);
           
            DA.SetData(0, Cole);

        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.NewComponent;

        public override Guid ComponentGuid => new Guid("642419A1-B950-47CB-8BAF-5EA9088EEC11");
    }
}

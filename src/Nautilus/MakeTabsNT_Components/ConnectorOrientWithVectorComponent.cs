/*
 * Grasshopper component that wraps a single vector in a ConnectorOrientConstant object and outputs
 * it as generic data, so another component can orient connectors with one fixed direction. Nothing
 * is kept between solves.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using ELDEREX.MakeSlice;

namespace Nautilus
{
    public class ConnectorOrientOnVectorComponent1 : GH_Component
    {
        public ConnectorOrientOnVectorComponent1()
          : base("Connector Orient On Vector", "Orient",
              "Orient a connector using a vector",
              "Nautilus", "Make")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddVectorParameter("Vector", "V", "Vector used to orient connector", GH_ParamAccess.item, Vector3d.XAxis);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Connector Orient", "Connector Orient", "Connector Orient object", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The X axis is both the registered default and the local fallback, so an unwired
            // input still yields a direction.
            Vector3d vector3D = Vector3d.XAxis; DA.GetData(0, ref vector3D);
            // The vector is passed on as read; it is not unitized or checked for zero length
            // before construction.
            ConnectorOrientConstant Cole = new ConnectorOrientConstant(vector3D);

            DA.SetData(0, Cole);

        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.NewComponent;

        public override Guid ComponentGuid => new Guid("AE501B90-C199-494B-90E0-9A60DA93E731");
    }
}

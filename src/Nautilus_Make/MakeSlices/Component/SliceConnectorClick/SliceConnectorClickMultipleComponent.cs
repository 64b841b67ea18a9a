/*
 * Collects the dimensions of a multi-element click connector that joins slices and builds one
 * SliceConnectorClickMultiple from them. It then outputs the object together with its 2D outline
 * curves, its 3D solids on the world XY plane and the matching 2D hole curves. All the work
 * happens in SolveInstance: fourteen inputs are read in registration order, and the two angles are
 * converted to radians. The connector is constructed once and then queried three times.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX.Make;
using Rhino.Geometry;

namespace Nautilus.Make.Slices
{
    public class SliceConnectorClickMultipleComponent : GH_Component
    {

        public SliceConnectorClickMultipleComponent()
          : base("Connector Shape Click", "Click",
              "Click connector between slices",
              "Nautilus", "Make")
        {
        }
        public override GH_Exposure Exposure
        {
                get { return GH_Exposure.quinary; }
        }
        /// <summary>
        /// The order of registration here fixes the indices that SolveInstance reads, 0 through 13.
        /// Inserting or reordering a parameter shifts the index of every parameter registered after
        /// it.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Width", "Width", "Width", GH_ParamAccess.item, 6);
            pManager.AddNumberParameter("SlotWidth", "SlotWidth", "SlotWidth", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("Thickness", "Thickness", "Thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("GripLateralMovement", "GripLateralMovement", "v", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("GripDepth", "GripDepth", "GripDepth", GH_ParamAccess.item, 4);
            pManager.AddNumberParameter("GripHeight", "GripHeight", "GripHeight", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("GripAngle deg", "GripAngleDeg", "GripAngle °, Used to be able to insert in the sheet", GH_ParamAccess.item, 20);
            pManager.AddNumberParameter("GripUnderAngle deg", "GripUnderAngleDeg", "Grip angle that is used to handle some sheet thickness change", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("SheetThickness", "SheetThickness", "SheetThickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("SheetDistance", "SheetDistance", "SheetDistance", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("OffsetInSheet", "OffsetInSheet", "OffsetInSheet", GH_ParamAccess.item, 0.05);
            // NClicks is passed to the connector unchanged; this component does no clamping to the
            // [1, 10] range given in the text.
            pManager.AddIntegerParameter("NClicks", "N", "N number of elements [1, 10]", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("Radius", "R","Radius of bending",GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("L Bend", "L","Length of bended part, there are 2 bended parts", GH_ParamAccess.item, 2);

          

          
        }

        /// <summary>
        /// Output 0 carries the connector object itself, and outputs 1 to 3 are lists derived from
        /// that object.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Connector", "Connector", "Clic connector", GH_ParamAccess.item);
            pManager.AddCurveParameter("Connector 2D", "C 2D", " Connector in 2D", GH_ParamAccess.list);
            pManager.AddBrepParameter("Connector 3D", "C 3D", " Connector in 3D", GH_ParamAccess.list);
            pManager.AddCurveParameter("Hole 2D", "H 2D", " Hole in 2D", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each local starts with a fallback value, and GetData replaces it with the input's
            // value when one is available.
            double width = 6;
            DA.GetData(0, ref width);

            double widthSlot = 3;
            DA.GetData(1, ref widthSlot);

            double thickness = 1;
            DA.GetData(2, ref thickness);

            double griplatMove = 0.5;
            DA.GetData(3, ref griplatMove);

            double gripDepth = 5;
            DA.GetData(4, ref gripDepth);

            double gripHeight = 1;
            DA.GetData(5, ref gripHeight);

            double gripAngle = 20 ;
            DA.GetData(6, ref gripAngle);
            // Angles arrive in degrees, but the connector receives radians. The default 20°
            // becomes 20·π/180 ≈ 0.349 rad, and the 5° default below becomes ≈ 0.087 rad.
            gripAngle = gripAngle * System.Math.PI / 180;

            double gripUnderAngle = 5 ;
            DA.GetData(7, ref gripUnderAngle);
            gripUnderAngle = gripUnderAngle * System.Math.PI / 180;

            double sheetThickness = 1;
            DA.GetData(8, ref sheetThickness);

            double sheetDist = 20;
            DA.GetData(9, ref sheetDist);

            double offSheet = 0.05;
            DA.GetData(10, ref offSheet);

            int n = 3;
            DA.GetData(11, ref n);

            double r = 2;
            DA.GetData(12, ref r);

            double l = 3;
            DA.GetData(13, ref l);



            // The argument order follows the input order exactly, with the two angles already
            // converted to radians.
            SliceConnectorClickMultiple connector = new SliceConnectorClickMultiple( width,  widthSlot,  thickness,  griplatMove,  gripDepth,  gripHeight,  gripAngle,  gripUnderAngle,  sheetThickness,  sheetDist,  offSheet,  n,  r,  l);

            DA.SetData(0, connector);
            DA.SetDataList(1, connector.GetCurve2D());
            // The 3D solids are placed on the world XY plane, while the 2D curve and hole outputs
            // take no plane argument.
            DA.SetDataList(2, connector.GetObject3D(Plane.WorldXY));
            DA.SetDataList(3, connector.GetHole2D());

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.NewComponent;
            }

        }
        public override Guid ComponentGuid
        {
            get { return new Guid("C2852A2B-AC11-43D9-851D-FCBDC4B3634D"); }
        }
    }
}

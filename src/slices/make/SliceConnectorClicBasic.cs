/*
 * Grasshopper component that builds two connectors from one set of eleven dimensions. The first is
 * a SliceConnectorClickpAndBasic, which clicks on one side and slides on the other. The second is
 * a plain SliceConnectorClick. The grip angles are converted from degrees to radians before either
 * constructor runs. The combined connector supplies the object, 2D outline, 3D form and hole for
 * outputs 0 to 4, and the click-only outline goes to output 5.
 */
using System;

using Grasshopper.Kernel;
using Nautilus.Properties;
using System.Windows.Forms;
using Rhino.Geometry;
using ELDEREX.Make;
using RectpackSharp;

namespace Nautilus.Make
{
    public class SliceConnectorClicBasicComponent1 : GH_Component
    {
        public SliceConnectorClicBasicComponent1()
          : base("Connector Shape Click & Basic", "ConnectorClic",
            "Click and basic connector, one side click and the other just slide, it well suited to make shorter clickable connections",
            "Nautilus", "Make")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.quinary;


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The inputs match the click-only connector component index for index, so both
            // constructors can take the same values.
            pManager.AddNumberParameter("Width", "Width", "Width", GH_ParamAccess.item, 6);
            pManager.AddNumberParameter("SlotWidth", "SlotWidth", "SlotWidth", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("Thickness", "Thickness", "Thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("GripLateralMovement", "GripLateralMovement", "v", GH_ParamAccess.item, .5);

            pManager.AddNumberParameter("GripDepth", "GripDepth", "GripDepth", GH_ParamAccess.item, 4);
            pManager.AddNumberParameter("GripHeight", "GripHeight", "GripHeight", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("GripAngle deg", "GripAngleDeg", "GripAngle °, Used to be able to insert in the sheet", GH_ParamAccess.item, 360.0 / 18);
            pManager.AddNumberParameter("GripUnderAngle deg", "GripUnderAngleDeg", "Grip angle that is used to handle some sheet thickness change", GH_ParamAccess.item, 360.0 / 72);

            pManager.AddNumberParameter("SheetThickness", "SheetThickness", "SheetThickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("SheetDistance", "SheetDistance", "SheetDistance", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("OffsetInSheet", "OffsetInSheet", "OffsetInSheet", GH_ParamAccess.item, .05);


            


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Connector", "Connector", "Click and Basic connector", GH_ParamAccess.item);
            pManager.AddCurveParameter("Connector 2D", "C 2D", " Connector Click & Basic in 2D", GH_ParamAccess.list);
            pManager.AddBrepParameter("Connector 3D", "C 3D", " Connector in 3D", GH_ParamAccess.list);
            pManager.AddCurveParameter("Hole 2D", "H 2D", " Hole in 2D", GH_ParamAccess.list);

            // Outputs 4 and 5 share the name and nickname of output 1, so only their index tells
            // them apart.
            pManager.AddCurveParameter("Connector 2D", "C 2D", " Connector Click & Basic in 2D", GH_ParamAccess.list);
            pManager.AddCurveParameter("Connector 2D", "C 2D", " Connector Click in 2D, to be used on place where there is juts one connector", GH_ParamAccess.list);

        }

        /// <summary>
        /// Reads the same indices as the registration above, using local values only when a read
        /// fails.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double w = 6;
            DA.GetData(0, ref w);
            double sw = 3;
            DA.GetData(1, ref sw);
            double th = 1;
            DA.GetData(2, ref th);
            double gripLateralMovement = .5;
            DA.GetData(3, ref gripLateralMovement);


            double gripDepth = 5;
            DA.GetData(4, ref gripDepth);
            double gripHeight = 1;
            DA.GetData(5, ref gripHeight);
            double gripAngleDeg = 360.0 / 18;
            DA.GetData(6, ref gripAngleDeg);
            // The conversion is in place: the variable keeps its "Deg" name but holds radians. For
            // example, 20° becomes about 0.349.
            gripAngleDeg *= (Math.PI / 180.0);
            double gripUnderAngleDeg = 360.0 / 72;
            DA.GetData(7, ref gripUnderAngleDeg);
            // The default of 5° becomes about 0.0873 radians.
            gripUnderAngleDeg *= (Math.PI / 180.0);

            double sheetThickness = 1;
            DA.GetData(8, ref sheetThickness);
            double sheetDistance = 20;
            DA.GetData(9, ref sheetDistance);
            double offsetInSheet = 0.05;
            DA.GetData(10, ref offsetInSheet);

            // Both constructors receive identical arguments, so the two connectors share every
            // dimension.
            SliceConnectorClickpAndBasic connector = new SliceConnectorClickpAndBasic(
                w, sw, th,
                gripLateralMovement,

                gripDepth, gripHeight, gripAngleDeg, gripUnderAngleDeg,

                sheetThickness, sheetDistance, offsetInSheet

            );
           

            // This click-only connector exists only to feed output 5, described as the outline for
            // places with a single connector.
            SliceConnectorClick connector1 = new SliceConnectorClick(
                w, sw, th,
                gripLateralMovement,

                gripDepth, gripHeight, gripAngleDeg, gripUnderAngleDeg,

                sheetThickness, sheetDistance, offsetInSheet

            );


            DA.SetData(0, connector);
            DA.SetData(1, connector.GetCurve2D());
            // The 3D form is placed on the World XY plane.
            DA.SetData(2, connector.GetObject3D(Plane.WorldXY));
            DA.SetData(3, connector.GetHole2D());

            // Output 4 receives the same 2D outline as output 1.
            DA.SetData(4, connector.GetCurve2D());
            // Only output 5 comes from the click-only connector.
            DA.SetDataList(5, connector1.GetCurve2D());
 
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Saved definitions bind to this identity, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("BAF94019-35A0-47B2-A5FA-926564F8A9BF");
    }
}

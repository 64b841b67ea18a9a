/*
 * Builds a basic slice connector with a rectangular section from six numbers and outputs it in
 * four forms. These are the connector object itself, its 2D outline curves, its 3D Breps placed on
 * WorldXY, and the 2D hole curves that the slices must receive. The six inputs are passed straight
 * to the SliceConnectorBasic constructor in the order they were registered.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Plane = Rhino.Geometry.Plane;
using Nautilus.Properties;
using ELDEREX.Make;
using Grasshopper.Kernel.Types;

namespace Nautilus.Make
{
    public class SliceConnectorBasicComponent : GH_Component
    {
        public SliceConnectorBasicComponent()
            : base("Connector Shape Basic", "ConnectorBasic",
                "Basic slice connector, rectangle section",
                "Nautilus", "Make")
        {
        }

        /// <summary>
        /// Places the component in the fifth group of the ribbon tab.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Width", "Width", "Width", GH_ParamAccess.item, 6.0);
            pManager.AddNumberParameter("SlotWidth", "SlotWidth", "SlotWidth", GH_ParamAccess.item, 3.0);
            pManager.AddNumberParameter("Thickness", "Thickness", "Thickness", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("SheetThickness", "SheetThickness", "SheetThickness", GH_ParamAccess.item, 1.0);
            // The registered default is 100, and that is the value GetData delivers when nothing
            // is connected.
            pManager.AddNumberParameter("SheetDistance", "SheetDistance", "SheetDistance", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("OffsetInSheet", "OffsetInSheet", "OffsetInSheet", GH_ParamAccess.item, 0.05);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Carries the connector object so that other components can cast it from a generic
            // input.
            pManager.AddGenericParameter("Connector", "Connector", "Clic connector", GH_ParamAccess.item);
            pManager.AddCurveParameter("Connector 2D", "C 2D", " Connector in 2D", GH_ParamAccess.list);
            pManager.AddBrepParameter("Connector 3D", "C 3D", " Connector in 3D", GH_ParamAccess.list);
            pManager.AddCurveParameter("Hole 2D", "H 2D", " Hole in 2D", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double width = 6.0;
            DA.GetData(0, ref width);

            double slotWidth = 3.0;
            DA.GetData(1, ref slotWidth);

            double thickness = 1.0;
            DA.GetData(2, ref thickness);

            double sheetThickness = 1.0;
            DA.GetData(3, ref sheetThickness);

            // The 20 is only a fallback for a failed read; the registered default of 100 normally
            // overwrites it.
            double sheetDistance = 20;
            DA.GetData(4, ref sheetDistance);

            double offsetInSheet = 0.05;
            DA.GetData(5, ref offsetInSheet);


            // The values are not validated here; they are passed in registration order.
            var con2D = new ELDEREX.Make.SliceConnectorBasic(width, slotWidth, thickness, sheetThickness, sheetDistance,
                offsetInSheet);

            // A plain object set on a generic output is wrapped by Grasshopper, so downstream
            // CastTo calls receive the inner connector.
            DA.SetData(0, con2D);
            DA.SetDataList(1, con2D.GetCurve2D());
            // Placing the connector on WorldXY gives a reference preview at the origin.
            DA.SetDataList(2, con2D.GetObject3D(Plane.WorldXY));
            DA.SetDataList(3, con2D.GetHole2D());
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.NewComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // The ID is stored in saved definitions and identifies the component when they are
            // reopened.
            get { return new Guid("059EDB54-78EC-49C8-B30E-D88CCD3D5C31"); }
        }
    }
}

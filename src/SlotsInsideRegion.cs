/*
 * Registers a Pattern component with no inputs or outputs and an empty SolveInstance, so placing
 * it on the canvas produces no data.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;

namespace Nautilus.Pattern
{
    public class SlotsInsideRegionComponent1 : GH_Component
    {
        public SlotsInsideRegionComponent1()
          : base("Slots in Region", "Slots",
              "Description",
              "Nautilus", "Pattern")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Grasshopper matches saved instances to this class by this GUID, so it must stay unique
        /// and stable.
        /// </summary>
        public override Guid ComponentGuid => new Guid("842FF7AB-8E79-446B-843E-3BAF82C1B1FA");
    }
}

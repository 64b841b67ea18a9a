using System;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using ELDEREX;

namespace Nautilus
{
    public class MeshGrooveComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshGrooveComponent class.
        /// </summary>
        public MeshGrooveComponent()
          : base("Mesh Groove", "Groove",
              "Wave-Like Creases/grooves on mesh, https://discourse.mcneel.com/t/pattern-challenge-wave-like-creases/138941",
              "Nautilus", "Mesh")
        { }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Quad Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Is On Strip", "S", "is on Strip", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Subdivision", "N", "Number of subdivisions", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("Factor", "F", "Factor of the groove ]0, inf[ best if [0,1, 10]", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Displacement", "D", "Distance of displacement ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance ", GH_ParamAccess.item, 0.01);
            // Fast defaults to false, so the closed, slower path runs unless the user opts out.
            pManager.AddBooleanParameter("Fast", "F", "If true it is fast but not necessary closed, if false Z and closed", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Quad grooved Mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get all the input data
            Mesh mesh = null;
            // Inputs are read by index 0 to 6, so they must stay in the same order as in
            // RegisterInputParams. Factor and Fast share the nickname F, so only the index tells
            // them apart.
            if (!DA.GetData(0, ref mesh)) { return; }
            bool isOnStrip = true;
            DA.GetData(1, ref isOnStrip);
            int subdivision = 7;
            DA.GetData(2, ref subdivision);
            double factor = 1;
            DA.GetData(3, ref factor);
            double displacement = 1;
            // Displacement here is a single value applied everywhere, unlike the per-vertex list
            // in Groove2.
            DA.GetData(4, ref displacement);
            double tolerance = 0.01;
            DA.GetData(5, ref tolerance);
            bool fast = false;
            DA.GetData(6, ref fast);

            Mesh mesh1;
            // Only the slower branch receives tolerance. When Fast is true, the Tolerance input
            // has no effect on the result.
            if (fast)
                mesh1 = MeshGroove.SimpleGroovesOnQuadMesh(mesh, isOnStrip, subdivision, factor, displacement);
            else
                mesh1 = MeshGroove.GroovesOnQuadMesh(mesh, isOnStrip, subdivision, factor, displacement, tolerance);
           

            DA.SetData("Mesh", mesh1);
            return;

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshGrooveComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("9CB32DBA-3991-4519-81B3-49123F4843F2"); }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using ELDEREX;

namespace Nautilus
{
    public class MeshGroove2Component : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshGroove2Component class.
        /// </summary>
        public MeshGroove2Component()
          : base("Mesh Groove2", "Groove2",
              "Wave-Like Creases/grooves on mesh, uses quad mesh, mesh faces must be oriented, https://discourse.mcneel.com/t/pattern-challenge-wave-like-creases/138941",
              "Nautilus", "Mesh")
        { }

        /// <summary>
        /// This places the component in the sixth exposure group of the Mesh panel, next to Mesh
        /// Groove.
        /// </summary>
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
            pManager.AddNumberParameter("Displacement", "Dv", "Distance of displacement for each vertex, could be a single value ", GH_ParamAccess.list, 1.0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance ", GH_ParamAccess.item, 0.01);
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
            // Later inputs are read by index, and from a name here on. Reordering the
            // registrations above would shift which value each read receives.
            if (!DA.GetData(0, ref mesh)) { return; }
            bool isOnStrip = true;
            DA.GetData(1, ref isOnStrip);
            int subdivision = 7;
            DA.GetData(2, ref subdivision);
            double factor = 1;
            DA.GetData(3, ref factor);
            List<double> displacement = new List<double>() { 1 };
            DA.GetDataList("Displacement", displacement);
            double tolerance = 0.01;
            DA.GetData("Tolerance", ref tolerance);

            // Displacement is a list, and it is matched to mesh.Vertices.Count with 1.0 given as
            // the fallback, so one value can drive every vertex. Mesh is non-null here because the
            // read above returns early when no mesh arrives.
            Mesh mesh1 = MeshGroove.SimpleGroovesOnQuadMesh(mesh, isOnStrip, subdivision, factor, Tools.FillListRepeatLast(displacement, mesh.Vertices.Count, 1.0));

            // Tolerance is used only in this weld step. Vertices of the grooved mesh are merged
            // within Tolerance before output.
            Mesh mesh2 = MeshTools.WeldVerticesWithTolerance_Optimized(mesh1, tolerance);


            DA.SetData("Mesh", mesh2);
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
            get { return new Guid("4A7A728D-796C-4C21-A304-B47A6EB0C7EA"); }
        }
    }
}

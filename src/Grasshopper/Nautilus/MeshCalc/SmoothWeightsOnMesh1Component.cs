/*
 * Reads a mesh, one weight per vertex, optional per-vertex fixed flags, a smoothing method, a
 * boundary switch and a step count, then smooths the weights over the mesh and outputs them with a
 * grey-scale colored copy of the mesh. SolveInstance reads each input by its registration index,
 * so the order in RegisterInputParams must match every DA call. The fixed flags start as one false
 * per vertex when not wired and are replaced by the MeshTools boundary result when the switch is
 * on. Weights, flags, method and steps then go to the MeshTools weight smoothing routine.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus
{
    public class SmoothingWeightsOnMesh1Component : Grasshopper.Kernel.GH_Component
    {
        /// <summary>
        /// Kept as fields because the InputTools helpers take the component and the document by
        /// ref, and this cannot be passed by ref inside a class.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        /// <summary>
        /// Initializes a new instance of the SmoothingWeightsOnMesh1Component class.
        /// </summary>
        public SmoothingWeightsOnMesh1Component()
          : base("Smooth Weights On Mesh", "Smooth1",
              @"Laplacian Smoothing of weights associated 
to vertices of a mesh, this algorithm uses 
Alain Morel and Tomas Lindqvist tools
http://smoothing-notes.example/entry/91/diffusing-smoothing-weight-map-over-a-triangular-mesh
https://discourse.mcneel.com/t/discrete-laplacian/104678/21"
              , "Nautilus", "MeshCalc")
        { }

        /// <summary>
        /// This region overrides the typical component layout->
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        /// <summary>
        /// Registers all the input parameters for this component->
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            //Parameter : name, nick name, description, Access

            pManager.AddMeshParameter("Mesh", "M", "Mesh, mesh not welded could lead to bad results, (identical points have to be merged)", GH_ParamAccess.item);

            // Input 1; SolveInstance only smooths when this list holds at least as many values as
            // the mesh has vertices.
            pManager.AddNumberParameter("Weights", "Wv", "Weights for each vertex of the mesh", GH_ParamAccess.list);

            pManager.AddBooleanParameter("Fixed", "Fv", "Boolean value for each vertex, if fixed is true weight will not change, by default not fixed", GH_ParamAccess.list);
            pManager[2].Optional = true;

            // Input 3: 0, 1 and 2 select Cotan, Length and Uniform, and any other integer falls
            // back to Cotan in SolveInstance.
            pManager.AddIntegerParameter("Algorithm", "A", "Type of method used, if 0 Cotan, if 1 Length, if 2 Uniform", GH_ParamAccess.item, 0);

            pManager.AddBooleanParameter("Boundary", "B", "If true, values will not change on boundary", GH_ParamAccess.item, true);

            pManager.AddIntegerParameter("Steps", "N", "Number of steps", GH_ParamAccess.item, 4);
        }

        /// <summary>
        /// Registers all the output parameters for this component->
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh in  black and white", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weights smoothed", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work->
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs->
        ///

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }

            List<double> weights = new List<double>();
            if (!DA.GetDataList(1, weights)) { return; }

            var fixedList = new List<bool>();
            // Without a Fixed input, the list gets one false per mesh vertex, so no vertex is held
            // before the boundary step.
            if (!DA.GetDataList(2, fixedList))
            {
                foreach (Point3f p in mesh.Vertices)
                {
                    var t = (Point3d)p;
                    fixedList.Add(false);
                }
            }

            // smooth type
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int indexsmoothtype = 3;
            // InputTools.SelectSmoothingMethod is called only when nothing is wired into the
            // Algorithm input; a wired source is left alone.
            if (Component.Params.Input[indexsmoothtype].SourceCount == 0) InputTools.SelectSmoothingMethod(ref Component, ref GrasshopperDocument, indexsmoothtype, 11);

            int smoothtypeindex = 0;
            DA.GetData(indexsmoothtype, ref smoothtypeindex);
            Smoothing_type type = Smoothing_type.SMOOTH_COTAN;
            // The checks run in sequence with Cotan preset, so an input of 5 matches none of them
            // and keeps SMOOTH_COTAN.
            if (smoothtypeindex == 0) type = Smoothing_type.SMOOTH_COTAN;
            if (smoothtypeindex == 1) type = Smoothing_type.SMOOTH_LENGTH;
            if (smoothtypeindex == 2) type = Smoothing_type.SMOOTH_UNIFORM;

            // fix boundary
            bool _fixBoundary = (true);
            indexsmoothtype = 4;
            // The same pattern is used for the Boundary input, reusing indexsmoothtype as index 4;
            // the toggle receives the current default of true.
            if (Component.Params.Input[indexsmoothtype].SourceCount == 0) InputTools.ToggleButton(ref Component, ref GrasshopperDocument, indexsmoothtype, 11, _fixBoundary);
            DA.GetData(indexsmoothtype, ref _fixBoundary);

            if (_fixBoundary)
            {
                // The list returned by MeshTools.MeshFixBoundary, which receives the current
                // flags, replaces fixedList for the smoothing call.
                fixedList = MeshTools.MeshFixBoundary(mesh, fixedList);
            }

            int step = 4;
            DA.GetData(5, ref step);

            // With fewer weights than vertices nothing is output; for example, a 100-vertex mesh
            // with 80 weights leaves both outputs empty.
            if ((weights != null) && (weights.Count >= mesh.Vertices.Count))
            {

                var weightsSmoothed = MeshTools.SmoothWeightsRodolpheVaillant(mesh, weights, fixedList, type, step);
                // ToList turns the smoothed result into the list the coloring helper takes, and
                // the same result feeds output 1.
                DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, weightsSmoothed.ToList()));
                DA.SetDataList(1, weightsSmoothed);
            }

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SmoothingWeightsOnMesh1Component;

        public override Guid ComponentGuid => new Guid("77D19577-2250-4B09-A684-C39203EBF47C");
    }
}

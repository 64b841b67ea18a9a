/*
 * Smooths per-vertex weights on a mesh through MeshTools.SmoothWeightsWithPlankton and outputs
 * them with a grey-scale colored copy of the mesh. The Algorithm input is a boolean here: true
 * asks for the Cotan method and false for the Length method. The fixed flags default to one false
 * per vertex and are replaced by the MeshTools boundary result when the Boundary input is true.
 * That same boolean is also passed to the smoothing call.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus
{
    public class SmoothWeightsOnMesh2Component : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SmoothWeightsOnMesh2Component class.
        /// </summary>
        public SmoothWeightsOnMesh2Component()
          : base("Smooth Weights On Mesh", "Smooth2",
              @"Laplacian smoothing of weights associated to 
vertice of a mesh, this algorithm 
uses Tomas Lindqvist tool published 
https://discourse.mcneel.com/t/discrete-laplacian/104678/21, 
for a lot of itterations the other component is fastest"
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

            // Input 1; a missing list ends the solve with no output.
            pManager.AddNumberParameter("Weights", "W", "Weights for each vertex of the mesh", GH_ParamAccess.list);

            pManager.AddBooleanParameter("Fixed", "F", "Boolean value for each vertex, if fixed is true weight will not change, by default not fixed", GH_ParamAccess.list);
            pManager[2].Optional = true;

            // Input 3 is a plain boolean, read directly in SolveInstance without any InputTools
            // helper.
            pManager.AddBooleanParameter("Algorithm", "A", "If true will use the Cotan method, if false will use the Length method", GH_ParamAccess.item, true);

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
            // Without a Fixed input, the list gets one false per mesh vertex.
            if (!DA.GetDataList(2, fixedList))
            {
                foreach (Point3f p in mesh.Vertices)
                {
                    var t = (Point3d)p;
                    fixedList.Add(false);
                }
            }

            bool useCotanMethod = true;
            DA.GetData(3, ref useCotanMethod);

            bool fixBoundary = (true);
            DA.GetData(4, ref fixBoundary);

            if (fixBoundary)
            {
                // fixBoundary reaches the smoothing call twice: through the flags
                // MeshTools.MeshFixBoundary returns, and as its own argument.
                fixedList = MeshTools.MeshFixBoundary(mesh, fixedList);
            }

            int step = 4;
            DA.GetData(5, ref step);

            // Unlike the integer-method components, the weights are passed without comparing their
            // count to the vertex count, and the returned List<double> is used directly for both
            // outputs.
            List<double> weightsSmoothed = MeshTools.SmoothWeightsWithPlankton(mesh, weights, fixedList, step, useCotanMethod, fixBoundary);

            // The same list colors the mesh and feeds output 1, so both show identical values.
            DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, weightsSmoothed));
            DA.SetDataList(1, weightsSmoothed);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SmoothingWeightsOnMesh2Component;

        public override Guid ComponentGuid => new Guid("9F2B65D6-22CA-4C8A-8A0E-0116748237B2");
    }
}

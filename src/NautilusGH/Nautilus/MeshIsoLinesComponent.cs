/*
 * Cuts a mesh along level sets of per-vertex weights and outputs the resulting line segments as a
 * data tree. SolveInstance only checks the inputs and fills in a default iso value. The cutting
 * itself is done by ELDEREX.MeshTools.MeshIsoSplittingToLines, which receives the mesh, weights,
 * iso values, tolerance and parallel flag unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshIsoLinesComponent : GH_Component
    {
           public MeshIsoLinesComponent() :
        base("Mesh Iso Splitting to Lines", "MeshIsoSplitLines", 
            "Output the lines at iso value, for each iso value, lines are put on a branch of a datatree", "Nautilus", "CurveOnMesh")
        { }

        /// <summary>
        /// Quarternary exposure places the component in the fourth group of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weigts Vertices", "Wv", "Weights on Vertices",GH_ParamAccess.list);
            pManager.AddNumberParameter("Iso values", "I", "Iso values, if not value, median value is choosen", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance", GH_ParamAccess.item, 1e-6);
            pManager.AddBooleanParameter("Parallel", "P", "If true parallel calculation", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Iso Lines", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; };

            List<double> lst_WeightsVertices = new List<double>();
            if (!DA.GetDataList(1, lst_WeightsVertices)) { return; };
            // One weight per vertex is required, matched by index. A mismatch stops with an error
            // and no output.
            if(lst_WeightsVertices.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of weights is not the same as the number of vertice of the mesh !!");
                return;
            }

            List<double> lst_IsoValues = new List<double>();
            // With no iso values supplied, one value is used: the midpoint of the weight range.
            // For example, weights from 2 to 10 give 6, whatever the distribution in between.
            if (!DA.GetDataList(2, lst_IsoValues))
            {
                lst_IsoValues.Add((lst_WeightsVertices.Min() + lst_WeightsVertices.Max()) / 2);
            };

            // These defaults repeat the ones registered on the inputs, so they only take effect if
            // reading fails.
            double tolerance = 1E-6;
            DA.GetData(3, ref tolerance);

            bool parallelCalculation = true;
            DA.GetData(4, ref parallelCalculation);

            // The tree is passed on exactly as returned, so its branch layout is decided by
            // MeshIsoSplittingToLines.
            DA.SetDataTree(0, ELDEREX.MeshTools.MeshIsoSplittingToLines(mesh, lst_WeightsVertices, lst_IsoValues, tolerance, parallelCalculation));
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshIsoLinesComponent;
        public override Guid ComponentGuid => new Guid("2A55A7E4-DBEA-483B-89F3-650E8B0FAF70");
    }
}

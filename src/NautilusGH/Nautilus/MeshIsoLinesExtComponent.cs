/*
 * Cuts a mesh along level sets of per-vertex weights after first refining it.
 * ELDEREX.MeshTools.SplitQuadsInTriangles returns a new mesh together with weights for its
 * vertices, computed with an inverse-distance-weighting power. The iso cutting then runs on that
 * new mesh and weight list instead of the inputs. This order matters: the weights given to
 * MeshIsoSplittingToLines must be indexed by the vertices of the new mesh, not the original one.
 * Iso values, tolerance and the parallel flag pass through as read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshIsoLinesExtComponent : GH_Component
    {
           public MeshIsoLinesExtComponent() :
        base("Mesh Iso Splitting to Lines Ext", "MeshIsoSplitLinesExt", 
            "Output the lines at iso value, for each iso value, lines are put on a branch of a datatree, initial quad faces in initial mesh are splitted in 4 faces", 
            "Nautilus", "CurveOnMesh")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weigts Vertices", "Wv", "Weigts on Vertices, a double for each vertex of the mesh",GH_ParamAccess.list);
            pManager.AddNumberParameter("Iso values", "I", "Iso values, if not value, median value is choosen", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance", GH_ParamAccess.item, 1e-6);
            pManager.AddBooleanParameter("Parallel", "P", "If true parallel calculation", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Power", "P", "Power for the inverse distance weighting calculation [-4 4]", GH_ParamAccess.item, -2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Lines", "L", "Iso Lines", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A licence level below 1 only posts an error message. Execution continues, and the
            // message warns that the weight results will then be partial.
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results for the weights");

            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; };

            List<double> lst_WeightsVertices = new List<double>();
            if (!DA.GetDataList(1, lst_WeightsVertices)) { return; };
            // One weight per original vertex is required, matched by index. A mismatch stops with
            // an error before any splitting.
            if (lst_WeightsVertices.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of weights is not the same as the number of vertice of the mesh !!");
                return;
            }

            List<double> lst_IsoValues = new List<double>();
            // The default iso value is the midpoint of the original weights, computed before
            // splitting. For example, weights from -1 to 3 give 1.
            if (!DA.GetDataList(2, lst_IsoValues))
            {
                lst_IsoValues.Add((lst_WeightsVertices.Min() + lst_WeightsVertices.Max()) / 2);
            };

            double tolerance = 1E-6;
            DA.GetData(3, ref tolerance);

            bool parallelCalculation = true;
            DA.GetData(4, ref parallelCalculation);

            int power = -2;
            DA.GetData(5, ref power);
            // Clamps the power to the range [-4, 4]. For example, 7 becomes 4 and -9 becomes -4,
            // while values inside the range pass through unchanged.
            power = Math.Min(4, Math.Max(-4, power));

            // Returns a tuple: Item1 is the refined mesh and Item2 is the weights on its vertices.
            // The original weights are passed as a named argument.
            var result_splitQuads = ELDEREX.MeshTools.SplitQuadsInTriangles(mesh, power, weigthOnVertices:lst_WeightsVertices);
            var newMesh = result_splitQuads.Item1;
            var newWeightsOnVertices = result_splitQuads.Item2;            

            // Uses newMesh and newWeightsOnVertices rather than mesh and lst_WeightsVertices, so
            // the weights and vertices stay indexed consistently.
            DA.SetDataTree(0, ELDEREX.MeshTools.MeshIsoSplittingToLines(newMesh, newWeightsOnVertices, lst_IsoValues, tolerance, parallelCalculation));
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshIsoLinesExtComponent;
        public override Guid ComponentGuid => new Guid("3FA831A2-AB6E-4E0B-8C7A-96B29FC346FE");
    }
}

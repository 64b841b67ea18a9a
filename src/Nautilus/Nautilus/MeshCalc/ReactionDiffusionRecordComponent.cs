/*
 * Runs a directional reaction-diffusion simulation on a mesh when the Calculation input is true,
 * keeping recorded A and B concentration trees. The Time input then picks one record, which is
 * shown as a grey-scale colored mesh. Per-vertex inputs go through Tools.FillListRepeatLastToArray
 * with the vertex count before a ReactionDiffusionRecord is built, and its Run fills the dt_A and
 * dt_B trees. The trees and the simulation object are kept in fields, so later solves with
 * Calculation set to false reuse the last results and only change which record is shown. Both full
 * trees are also output.
 */
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace Nautilus
{
    public class ReactionDiffusionRecordComponent : Grasshopper.Kernel.GH_Component

    {
        /// <summary>
        /// These hold the last A and B trees, whose branches are selected by the Time input; they
        /// survive between solves and are replaced only when a calculation runs.
        /// </summary>
        private Grasshopper.DataTree<double> dt_A_IN;
        private Grasshopper.DataTree<double> dt_B_IN;
        /// <summary>
        /// This stays null until the first calculation, which keeps the output step from running on
        /// the empty starting trees.
        /// </summary>
        private ReactionDiffusionRecord reaction;

        public ReactionDiffusionRecordComponent()
          : base("Reaction Diffusion Record", "ReactionDiffusionExtRec",
              "Directional reaction diffusion on triangular mesh, record differents simulations",
              "Nautilus", "MeshCalc")
        {
            dt_A_IN = new Grasshopper.DataTree<double>();
            dt_B_IN = new Grasshopper.DataTree<double>();
            reaction = null;
        }
        /// <summary>
        /// This region overrides the typical component layout.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.tertiary;

        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            //Parameter : name, nick name, description, Access

            pManager.AddMeshParameter("Mesh", "M",
                @"Mesh, a good triangulated mesh is recommanded, 
mesh could be colored, Red is the inital A concentration value 
and Green is initial B concentration value", Grasshopper.Kernel.GH_ParamAccess.item);

            // The indices returned by the Add calls are stored so the Optional flags below target
            // the right inputs.
            int idaV = pManager.AddNumberParameter("Diffusion A", "dAv",
                "Diffusion A, could be set constant, could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list, 1.0);

            int idbV = pManager.AddNumberParameter("Diffusion B", "dBv",
                "Diffusion B, could be used to change the size of the pattern, could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list, 0.15);

            int ifV = pManager.AddNumberParameter("Feed", "Fv",
                "Feed coefficient, could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list, 0.1);

            int ikV = pManager.AddNumberParameter("Kill", "Kv",
                "Kill coefficient, could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list, 0.052);

            int ivectorV = pManager.AddVectorParameter("Vectors", "Vv",
                "A vector for each vertex of the mesh", Grasshopper.Kernel.GH_ParamAccess.list);

            int idirV = pManager.AddNumberParameter("Directional factor", "Dv",
                @"Directional factor, 1 no effect, 
10 follow the tangents,  
0.1 perpandicular to tangents,  
could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list, 1);


            // Step (index 7) and the inputs after it are not marked optional, but each carries a
            // default value.
            pManager.AddNumberParameter("Step", "dt", "Calculation step (if bad results, uses a value lower than 1, 0.5 for example) ", Grasshopper.Kernel.GH_ParamAccess.item, 0.5);

            pManager[idaV].Optional = true;
            pManager[idbV].Optional = true;
            pManager[ifV].Optional = true;
            pManager[ikV].Optional = true;
            pManager[ivectorV].Optional = true;
            pManager[idirV].Optional = true;


            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", Grasshopper.Kernel.GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("Number of records", "nR", "Number of records", Grasshopper.Kernel.GH_ParamAccess.item, 100);
            pManager.AddBooleanParameter("Calculation", "C", "Set true to calculate", Grasshopper.Kernel.GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Time", "t", "Unit time [0, 1]", Grasshopper.Kernel.GH_ParamAccess.item, 0.0);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh with A as Red and B as green", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("Concentration of A", "Av",
                "Concentration of A, values in [0, 1] range", Grasshopper.Kernel.GH_ParamAccess.tree);
            pManager.AddNumberParameter("Concentration of B", "Bv",
                "Concentration of B, values in [0, 1] range", Grasshopper.Kernel.GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {

            // Only a warning is added here; the rest of SolveInstance runs whatever the licence
            // level.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }

            Rhino.Geometry.Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }

            List<double> dA = new List<double>();
            DA.GetDataList(1, dA);

            List<double> dB = new List<double>();
            DA.GetDataList(2, dB);

            List<double> feed = new List<double>();
            DA.GetDataList(3, feed);

            List<double> kill = new List<double>();
            DA.GetDataList(4, kill);

            List<Rhino.Geometry.Vector3d> VectorList = new List<Rhino.Geometry.Vector3d>();
            DA.GetDataList(5, VectorList);

            List<double> directionalFactorList = new List<double>();
            DA.GetDataList(6, directionalFactorList);

            double dt = 0.5;
            DA.GetData(7, ref dt);

            int step = 500;
            DA.GetData(8, ref step);

            int nRecord = 10;
            DA.GetData(9, ref nRecord);
            // The remark fires when more than 100 iterations fall between records: for example,
            // 500 iterations over 4 records gives 125. The zero check avoids dividing by zero.
            if (nRecord != 0 && ((int)(step / nRecord)) > 100)
            {
                AddRuntimeMessage(Grasshopper.Kernel.GH_RuntimeMessageLevel.Remark, "Number of records will be more than ");

            }

            bool calcul = false;
            DA.GetData(10, ref calcul);

            double time = 0;
            DA.GetData(11, ref time);


            int mesh_V = mesh.Vertices.Count;

            // The Laplacian factor is fixed at 0.1 and passed to the simulation; no input exposes
            // it.
            double factorLaplacian = 0.1;

            // A new ReactionDiffusionRecord is built only while Calculation is true, so leaving it
            // true reruns the full simulation on every solve.
            if (calcul)
            {
                // Each per-vertex list is passed with the vertex count and a fallback equal to
                // that input's registered default, with the X axis used for the vectors, which
                // have no default.
                reaction = new ReactionDiffusionRecord(
                            mesh,
                            Tools.FillListRepeatLastToArray(dA, mesh_V, 1.0),
                            Tools.FillListRepeatLastToArray(dB, mesh_V, 0.15),
                            Tools.FillListRepeatLastToArray(feed, mesh_V, 0.1),
                            Tools.FillListRepeatLastToArray(kill, mesh_V, 0.052),
                            Tools.FillListRepeatLastToArray(VectorList, mesh_V, Rhino.Geometry.Vector3d.XAxis),
                            Tools.FillListRepeatLastToArray(directionalFactorList, mesh_V, 1.0), dt,
                            factorLaplacian,
                            nRecord);

                reaction.Run(step);
                // Only the trees are copied to fields, but the simulation object also stays in its
                // field, and the output check relies on it.
                dt_A_IN = reaction.dt_A;
                dt_B_IN = reaction.dt_B;
            }


            // Outputs are set only after a calculation has produced records; until then all three
            // outputs stay empty.
            if ((reaction != null) && (dt_A_IN.BranchCount > 0))
            {

                // Time is scaled to a branch index: with 100 branches, t 0.25 gives 25, and t 1.0
                // gives 100, which is clamped to 99 below.
                int index = (int)(time * dt_A_IN.BranchCount);
                if (index >= dt_A_IN.BranchCount)
                {
                    index = dt_B_IN.BranchCount - 1;
                }

                // Only the selected B record colors the mesh; A is output as a tree but not shown.
                DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, dt_B_IN.Branch(index)));

                DA.SetDataTree(1, dt_A_IN);
                DA.SetDataTree(2, dt_B_IN);
            }

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ReactionDiffusionExtendedComponent;

        public override Guid ComponentGuid => new Guid("8246D287-9E29-4D4A-8D10-E192BD18FAE0");
    }
}

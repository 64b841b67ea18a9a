/*
 * Runs a cyclic cellular automaton on the faces of a mesh through
 * ReactionSpiralCrystallizationMeshFaces and shows one recorded step, split into coloured meshes
 * by state. The simulation runs only on solves where the Calculation input is true. Its record
 * tree is kept in fields, so later solves can change Time without recomputing. Time selects a
 * record as floor(BranchCount × t), capped at the last branch. The colouring uses a grey-scale
 * gradient unless a gradient source is connected.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using ELDEREX;
using Grasshopper;
using Grasshopper.Kernel.Data;
using static Grasshopper.GUI.Gradient.GH_Gradient;
using static Nautilus.Properties.Resources;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;

namespace Nautilus.MeshCalc 
{
    public class ReactionCyclicCellularAutomatonComponent1 : GH_Component
    {
        /// <summary>
        /// Recorded states, one branch per record; it starts empty, so nothing is output before the
        /// first calculation.
        /// </summary>
        private DataTree<int> dt_A_IN;
        private ReactionSpiralCrystallizationMeshFaces reaction;

        /// <summary>
        /// Index of the gradient input, kept so SolveInstance can look up its sources.
        /// </summary>
        private int inputGradient;

        /// <summary>
        /// Refreshed on every solve from OnPingDocument and used to find the object that feeds the
        /// gradient input.
        /// </summary>
        private GH_Document GrasshopperDocument;

        private IGH_Component Component;
        public ReactionCyclicCellularAutomatonComponent1()
            : base("Reaction Automaton on Faces", "ReactionAutomatonFs",
                "Spiral Crystallization / Cyclic cellular automaton using Mesh Faces https://en.wikipedia.org/wiki/Cyclic_cellular_automaton",
                "Nautilus", "xTest")
        {
            dt_A_IN = new DataTree<int>();
            reaction = null; // Initialize to null; will be created only when needed
        }


        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M",
                "Mesh, a good triangulated mesh is recommanded, mesh could be colored, Red is the inital A concentration value and Green is initial B concentration value",
                GH_ParamAccess.item);
            pManager.AddIntegerParameter("States", "States", "Number of states >=1", GH_ParamAccess.item, 4);
            pManager.AddIntegerParameter("Thresold", "Th", "Number of adjacent vertex [1, 6]", GH_ParamAccess.item, 2);
            pManager.AddBooleanParameter("Neigborhood", "Nhd",
                "If true von Neumann neighborhood (4 faces) or if false Moore neighborhood (6)", GH_ParamAccess.item,
                true);
            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("Number of records", "nR", "Number of records", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 759);

            pManager.AddBooleanParameter("Calculation", "C", "Set true to calculate", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Time", "t", "Unit time [0, 1]", GH_ParamAccess.item, 0.0);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr",
                "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            // Leaving the gradient unconnected keeps the grey-scale default.
            pManager[inputGradient].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "M", "One mesh for each material", GH_ParamAccess.list);
            pManager.AddNumberParameter("Cell state for each face", "Cf", "Cell State for eache mesh face",
                GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();
            Mesh M0 = null;
            // Without a mesh the solve stops at once, and earlier results are not output.
            if (!DA.GetData(0, ref M0)) return;

            int States = 4;
            DA.GetData(1, ref States);
            int VoisinageTh = 2;
            DA.GetData(2, ref VoisinageTh);
            bool useVonNeumann = true;
            DA.GetData(3, ref useVonNeumann);
            int N = 500;
            DA.GetData(4, ref N);
            int nRecords = 10;
            DA.GetData(5, ref nRecords);
            // The nRecords check avoids a division by zero; integer division means N = 500 and
            // nRecords = 4 give 125, which raises the warning.
            if (nRecords != 0 && (N / nRecords) > 100)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Number of records will be more than ");
            int seed = 789;
            DA.GetData(6, ref seed);

            bool calculate = false;
            DA.GetData(7, ref calculate);
            double t = 0.0;
            DA.GetData(8, ref t);


            GH_Gradient gradient = GreyScale();

            // Only the first source wire of the gradient input is considered.
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                // Taking the top-level object resolves a wire from a Gradient control's output to
                // the control itself, whose Gradient can then be read directly.
                Guid id = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject docObject = GrasshopperDocument.FindObject(id, true);

                GH_GradientControl gradientComp = docObject as GH_GradientControl;

                if (gradientComp != null && gradientComp.Gradient != null)
                {
                    gradient = gradientComp.Gradient;
                }
                else
                {
                    GH_ObjectWrapper gOW = null;
                    // If the wrapped value cannot be read, the solve ends here with no output.
                    if (!DA.GetData(inputGradient, ref gOW)) return;
                    if (!gOW.CastTo(ref gradient))
                        gradient = EarthlyBrown();
                }
            }

            if (calculate)
            {
                // A new simulation is built on every solve while Calculation is true, and it
                // replaces the stored records.
                reaction = new ReactionSpiralCrystallizationMeshFaces(M0, States, VoisinageTh, N, nRecords, seed,
                    useVonNeumann);
                dt_A_IN = reaction.dt_records;
            }

            if (reaction != null && dt_A_IN.BranchCount > 0)
            {
                // With 100 records, t = 0.5 selects branch 50; t = 1 gives 100, which the check
                // below caps at 99.
                int index = (int)(dt_A_IN.BranchCount * t);
                if (index >= dt_A_IN.BranchCount)
                {
                    index = dt_A_IN.BranchCount - 1;
                }

                // Builds the per-state meshes from the states in the selected record.
                MeshMultiMaterial multiMesh = new MeshMultiMaterial(M0, dt_A_IN.Branch(index), true, 0.001, 5);
                DA.SetDataList(0, multiMesh.GetSeparateMeshes(gradient));
                // The full record tree is output whatever the value of t.
                DA.SetDataTree(1, dt_A_IN);
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // The ID is stored in saved definitions and identifies the component when they are
            // reopened.
            get { return new Guid("A05E966A-4383-4EB3-910E-54D4B52D7D3F"); }
        }
    }
}

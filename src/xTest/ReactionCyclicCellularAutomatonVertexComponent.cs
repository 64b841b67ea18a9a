/*
 * Runs a cyclic cellular automaton over the vertices of one mesh and plays back its recorded
 * states. When Calculate is true, a ReactionSpiralCrystallization is built from the inputs and its
 * dt_records tree is kept in a field. Every solve, calculating or not, uses the Time input to pick
 * one recorded branch, colours the mesh from it and outputs the whole record tree. Because
 * reaction and dt_A_IN persist between solves, moving Time replays the stored run without
 * recomputing it.
 */
using Grasshopper;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace Nautilus.xTest
{
    public class ReactionCyclicCellularAutomatonVertexComponent : GH_Component
    {

        /// <summary>
        /// Records of the last run, one branch per record; empty until a calculation happens.
        /// </summary>
        private Grasshopper.DataTree<int> dt_A_IN;
        /// <summary>
        /// Null until Calculate is true once, and the outputs are gated on it.
        /// </summary>
        private ReactionSpiralCrystallization reaction;
        private int inputGradient;
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public ReactionCyclicCellularAutomatonVertexComponent() :
            base("Reaction Automaton Vertex", "ReactionAutomatonV", "Spiral Crystallization / Cyclic cellular automaton on mesh vertex https://en.wikipedia.org/wiki/Cyclic_cellular_automaton", "Nautilus", "xTest")
        {
            // Starting empty and null means nothing is output before the first calculation.
            dt_A_IN = new Grasshopper.DataTree<int>();
            reaction = null;
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.tertiary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, a good triangulated mesh is recommanded, mesh could be colored, Red is the inital A concentration value and Green is initial B concentration value", GH_ParamAccess.item);
            pManager.AddIntegerParameter("States", "States", "Number of states >=1", GH_ParamAccess.item, 4);
            pManager.AddIntegerParameter("Thresold", "Th", "Number of adjacent vertex [1, 6]", GH_ParamAccess.item, 2);
            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("Number of records", "nR", "Number of records", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 759);
            pManager.AddBooleanParameter("Calculation", "C", "Set true to calculate", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Time", "t", "Unit time [0, 1]", GH_ParamAccess.item, 0);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh with A as Red and B as green", GH_ParamAccess.item);
            pManager.AddNumberParameter("Concentration of A", "Av", "Concentration of A per mesh vertex, values in [0, 1] range", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();
            Mesh m = null;
            if (!DA.GetData(0, ref m)) { return; }

            int numststes = 4;
            DA.GetData(1, ref numststes);

            int threshold = 2;
            DA.GetData(2, ref threshold);

            int numiteration = 500;
            DA.GetData(3, ref numiteration);

            int numrecords = 10;
            DA.GetData(4, ref numrecords);

            // Uses integer division. With 500 iterations and 4 records, 500 / 4 = 125 exceeds 100
            // and raises the warning, while 500 / 10 = 50 does not.
            if (numiteration / numrecords > 100) this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Number of records will be more than ");

            int seed = 789;
            DA.GetData(5, ref seed);

            bool calculate = false;
            DA.GetData(6, ref calculate);

            double timeratio = 0.0;

            DA.GetData(7, ref timeratio);


            // The default is greyscale, but a wired input that is neither a gradient control nor
            // castable to a gradient gives EarthlyBrown instead.
            var gradient = GH_Gradient.GreyScale();

            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                Guid guid = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject source = GrasshopperDocument.FindObject(guid, true);
                Grasshopper.Kernel.Special.GH_GradientControl gr = source as Grasshopper.Kernel.Special.GH_GradientControl;
                if (gr != null && gr.Gradient != null)
                {
                    gradient = gr.Gradient;
                }
                else
                {
                    var tmpGH_Gradient = default(GH_ObjectWrapper);
                    // No data on the wired gradient input ends the solve before any output.
                    if (!DA.GetData(inputGradient, ref tmpGH_Gradient)) return;
                    if (!tmpGH_Gradient.CastTo(ref gradient)) gradient = GH_Gradient.EarthlyBrown();

                }
            }

            if(calculate)
            {
                // A new run replaces the previous one. The coloured mesh below is always the
                // current input m, so a changed mesh without a recalculation is coloured from the
                // old records.
                reaction = new ReactionSpiralCrystallization(m, numststes, threshold, numiteration, numrecords, seed);
                dt_A_IN = reaction.dt_records;
            }

            if(reaction != null && dt_A_IN.BranchCount > 0)
            {
                // Time picks a record by truncation. With 10 records, t = 0.55 gives 5 and t = 1
                // gives 10, which the next line clamps to 9.
                int index = (int)(timeratio*dt_A_IN.BranchCount);
                if (index >= dt_A_IN.BranchCount) index = (dt_A_IN.BranchCount - 1);
                // The chosen record's values are coloured onto the mesh through
                // ColorMeshListGradientAutoScale with the selected gradient.
                DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(m, dt_A_IN.Branch(index), gradient) );
                DA.SetDataTree(1, dt_A_IN);
            }

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // Returns null, so this component supplies no custom icon.
                return null;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("B837563C-F3AC-425F-A331-7CACD039995C"); }
        }
    }
}

/*
 * Runs a Belousov–Zhabotinsky reaction over the vertex colors of a mesh. It outputs the resulting
 * mesh, the A, B and C ratios, and the largest of the three at each position. A mesh whose color
 * count does not match its vertex count first receives random vertex colors.
 * ReactionBelousovZhabotinsky.Calculate then performs the simulation for the requested number of
 * iterations.
 */
using System;

using System.Drawing;

using Grasshopper.Kernel;
using Rhino.Geometry;

using ELDEREX;


namespace Nautilus
{
    public class ReactionBelousovComponent : GH_Component
    {
        public ReactionBelousovComponent() : base("Reaction Belousov", "RB", "Belousov–Zhabotinsky reaction on a mesh",
            "Nautilus", "MeshCalc") { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh and not a grey scale Mesh, use the component Mesh Random Color, if not colored the mesh will be colored with random colors", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Itterations", "N", "Number of iteration", GH_ParamAccess.item, 100);
            pManager.AddBooleanParameter("Unitize", "U", "Unitize the sum of element to 1", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("A", "A", "Commponent A ratio", GH_ParamAccess.list);
            pManager.AddNumberParameter("B", "B", "Commponent B ratio", GH_ParamAccess.list);
            pManager.AddNumberParameter("C", "C", "Commponent C ratio", GH_ParamAccess.list);
            pManager.AddNumberParameter("Max", "Max", "Max of A, B, C", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }

            // Any mismatch, including a mesh with no vertex colors at all, replaces the mesh with
            // a randomly colored one, so every vertex has a starting color.
            if(mesh.VertexColors.Count != mesh.Vertices.Count)
                mesh = MeshTools.ColorMeshVertexRandom(mesh, true, 1);

            int number_itterations = 100;
            DA.GetData(1, ref number_itterations);

            bool unitize = true;
            DA.GetData(2, ref unitize);

            // Returns the A, B and C arrays in Item1 to Item3 and the resulting mesh in Item4.
            Tuple<double[], double[], double[], Mesh> t = ReactionBelousovZhabotinsky.Calculate(mesh, number_itterations, true, unitize);

            DA.SetData(0, t.Item4);
            DA.SetDataList(1, t.Item1);
            DA.SetDataList(2, t.Item2);
            DA.SetDataList(3, t.Item3);

            // The loop length comes from Item1, and Item2 and Item3 are read at the same
            // positions, so both must be at least as long as Item1. For example, with A 0.2, B 0.5
            // and C 0.3 the entry is 0.5.
            double[] maxruns = new double[t.Item1.Length];
            for (int i = 0; i < t.Item1.Length; i++)
                maxruns[i] = Math.Max(Math.Max(t.Item1[i], t.Item2[i]), t.Item3[i]);

            DA.SetDataList(4, maxruns);
        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.ReactionBelousovComponent;

        public override Guid ComponentGuid => new Guid("2804163C-B4E4-422E-A905-02514464B317");
    }
}

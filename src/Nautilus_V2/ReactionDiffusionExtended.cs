/*
 * Runs a reaction-diffusion simulation on a mesh in which diffusion, feed, kill, vectors and the
 * directional factor can each be given per vertex. It outputs a grey-scale mesh built from A, plus
 * raw and remapped A and B lists. Each per-vertex input list is passed through
 * Tools.FillListRepeatLastToArray together with the vertex count and a fallback default, then
 * handed to ReactionDiffusionExtended, which runs for the iteration count. A licence level below 1
 * only adds an error message; the solve continues afterwards.
 */
using System;
using System.Collections.Generic;

using System.Drawing;


using Grasshopper.Kernel;

using Rhino.Geometry;

using ELDEREX;

namespace Nautilus
{
    public class ReactionDiffusionExtComponent : GH_Component
    {
        public ReactionDiffusionExtComponent() : base("Reaction Diffusion Extended", "ReactionDiffusionExt",
            "Directional reaction diffusion on triangular mesh",
            "Nautilus", "MeshCalc") { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, a good triangulated mesh is recommanded, mesh could be colored, Red is the inital A concentration value and Green is initial B concentration value", GH_ParamAccess.item);

            // The local named DA here is only the returned input index, kept so the input can be
            // marked optional below; it is not the data access object of SolveInstance.
            int DA = pManager.AddNumberParameter("Diffusion A", "dAv", "Diffusion A, could be set constant, could be on each mesh Vertex", GH_ParamAccess.list, 1);
            int dB = pManager.AddNumberParameter("Diffusion B", "dBv", "Diffusion B, could be used to change the size of the pattern, could be on each mesh Vertex", GH_ParamAccess.list, 0.15);
            int F = pManager.AddNumberParameter("Feed", "Fv", "Feed coefficient, could be on each mesh Vertex", GH_ParamAccess.list, 0.1);
            int K = pManager.AddNumberParameter("Kill", "Kv", "Kill coefficient, could be on each mesh Vertex", GH_ParamAccess.list, 0.052);
            // Vectors have no default value, so when unwired this list arrives empty and the
            // fallback X axis is used.
            int V = pManager.AddVectorParameter("Vectors", "Vv", "A vector for each vertex of the mesh", GH_ParamAccess.list);
            int D = pManager.AddNumberParameter("Directional factor", "Dv", "Directional factor, 1 no effect, 10 follow the tangents, 0.1 perpandicular to tangents,  could be on each mesh Vertex", GH_ParamAccess.list, 1);

            // Step is added before the Optional flags are set, but the flags use the saved
            // indices, so they still mark the right inputs. Resulting indices: mesh 0, dA 1, dB 2,
            // feed 3, kill 4, vectors 5, directional 6, step 7, iterations 8.
            pManager.AddNumberParameter("Step", "dt", "Calculation step (if bad results, uses a value lower than 1, 0.5 for example) ", GH_ParamAccess.item, 0.5);

            pManager[DA].Optional = true;
            pManager[dB].Optional = true;
            pManager[F].Optional = true;
            pManager[K].Optional = true;
            pManager[V].Optional = true;
            pManager[D].Optional = true;



            // Iteration count is registered last, at index 8, after the Optional flags.
            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", GH_ParamAccess.item, 500);        
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh with A as Red and B as green", GH_ParamAccess.item);

            pManager.AddNumberParameter("Concentration of A", "Av", "Concentration of A, values in [0, 1] range", GH_ParamAccess.list);
            pManager.AddNumberParameter("Concentration of A", "A_Mv", "Concentration of A mapped to [0, 1], values in [0, 1] range", GH_ParamAccess.list);
            pManager.AddNumberParameter("Concentration of B", "Bv", "Concentration of B, values in [0, 1] range", GH_ParamAccess.list);
            pManager.AddNumberParameter("Concentration of B", "B_Mv", "Concentration of B mapped to [0, 1], values in [0, 1] range", GH_ParamAccess.list);
            
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The message is added but SolveInstance does not return here, so the rest of the
            // solve still runs.
            if(SingletonLicence.Instance.GetLicenceLevel() < 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");


            Mesh mesh = null;

            if (!DA.GetData(0, ref mesh)) { return; }

            // These inputs use list access with a single default, so an unwired numeric input
            // yields one value. A wired one may supply one value per vertex or any other count.
            List<double> DiffusionA = new List<double>();
            DA.GetDataList(1, DiffusionA);
            List<double> DiffusionB = new List<double>();
            DA.GetDataList(2, DiffusionB);
            List<double> Feed = new List<double>();
            DA.GetDataList(3, Feed);           
            List<double> Kill = new List<double>();
            DA.GetDataList(4, Kill);
            List<Vector3d> Vector = new List<Vector3d>();
            DA.GetDataList(5, Vector);                   
            List<double> DirectionalFactor = new List<double>();
            DA.GetDataList(6, DirectionalFactor);            
            // Step and iteration initial values mirror the registered defaults and remain if
            // GetData returns nothing.
            double stepSize = 0.5;
            DA.GetData(7, ref stepSize);            
            int Number_of_iterations = 500;
            DA.GetData(8, ref Number_of_iterations);

            // Every per-vertex list is handed to the fill helper together with this vertex count
            // before reaching the solver.
            var listSize = mesh.Vertices.Count;

            // Fallbacks passed to the fill helper for each list; they match the registered
            // defaults.
            double defaultDiffusionA = 1;
            double defaultDiffusionB = 0.15;
            double defaultFeed = 0.1;
            double defaultKill = 0.052;
            double defaultDirectionalFactor = 1;

            var uv = new ReactionDiffusionExtended(mesh
                , Tools.FillListRepeatLastToArray(DiffusionA, listSize, defaultDiffusionA)
                , Tools.FillListRepeatLastToArray(DiffusionB, listSize, defaultDiffusionB)
                , Tools.FillListRepeatLastToArray(Feed, listSize, defaultFeed)
                , Tools.FillListRepeatLastToArray(Kill, listSize, defaultKill)
                , Tools.FillListRepeatLastToArray(Vector, listSize, Vector3d.XAxis)
                , Tools.FillListRepeatLastToArray(DirectionalFactor, listSize, defaultDirectionalFactor)
                , stepSize
                , 0.1);
            // Run must finish before the lists below are read.
            uv.Run(Number_of_iterations);

            // Coloring uses only ListA; the remapped lists and B go only to outputs 2 to 4.
            DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, uv.ListA));
            DA.SetDataList(1, uv.ListA);
            DA.SetDataList(2, uv.ListA_ReMapped);
            DA.SetDataList(3, uv.ListB);
            DA.SetDataList(4, uv.ListB_ReMapped);

        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.ReactionDiffusionExtendedComponent;


        public override Guid ComponentGuid => new Guid("B32D5075-6A6B-4A2D-B47D-E46DB5336E52");
    }
}

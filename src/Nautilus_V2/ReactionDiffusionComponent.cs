/*
 * Runs a directional reaction-diffusion simulation on a mesh, using one global value for each
 * coefficient. It outputs a grey-scale colored mesh plus the A and B concentrations. SolveInstance
 * reads the inputs, builds a ReactionDiffusion from them and runs it for the iteration count. Only
 * then does it read ListA and ListB, so Run must come before those lists are used.
 */
using System;
using System.Collections.Generic;

using System.Drawing;


using Grasshopper.Kernel;

using Rhino.Geometry;

using ELDEREX;

namespace Nautilus
{
    public class ReactionDiffusionComponent : GH_Component
    {
        public ReactionDiffusionComponent() : base("Reaction Diffusion On mesh", "ReactionDiffusion",  
            "Directional reaction diffusion on triangular mesh",
            "Nautilus", "MeshCalc") { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, a good triangulated mesh is recommanded", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A vector for each vertex of the mesh", GH_ParamAccess.list);
            // Only the vector list is optional; every numeric input has a registered default.
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Diffusion A", "dA", "Diffusion A, could be set constant", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Diffusion B", "dB", "Diffusion B, could be used to change the size of the pattern", GH_ParamAccess.item, 0.15);
            pManager.AddNumberParameter("Feed", "F", "Feed coefficient",GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Kill", "K", "Kill coefficient", GH_ParamAccess.item,0.052);
            pManager.AddNumberParameter("Directional factor", "D", "Directional factor, 1 no effect, 10 follow the tangents, 0.1 perpandicular to tangents", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", GH_ParamAccess.item, 500);        
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh with A as Red and B as green", GH_ParamAccess.item);
            pManager.AddNumberParameter("Concentration of A", "Av", "Concentration of A, values in [0, 1] range", GH_ParamAccess.list);
            pManager.AddNumberParameter("Concentration of B", "Bv", "Concentration of B, values in [0, 1] range", GH_ParamAccess.list);         
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            List<Vector3d> vect = new List<Vector3d>();
            double diffusionA;
            double diffusionB;
            double feed;
            double kill;
            double directional_factor;
            int Number_of_iterations;

            if (!DA.GetData(0, ref mesh)) { return; }

            // When no vectors arrive, one X-axis vector is added per vertex, so the list matches
            // the vertex count. A wired list is passed on as given, whatever its length.
            if (!DA.GetDataList(1, vect))
                foreach (Point3f vertex in mesh.Vertices)
                {
                    vect.Add(Vector3d.XAxis);
                }

            // These initial values equal the registered defaults and remain if GetData returns
            // nothing.
            diffusionA = 1;
            DA.GetData(2, ref diffusionA);

            diffusionB = 0.15;
            DA.GetData(3, ref diffusionB);

            feed = 0.1;
            DA.GetData(4, ref feed);

            kill = 0.052;
            DA.GetData(5, ref kill);

            directional_factor = 1;
            DA.GetData(6, ref directional_factor);

            Number_of_iterations = 500;
            DA.GetData(7, ref Number_of_iterations);


            // Constructor argument order differs from input order: vectors and the directional
            // factor come before the mesh, and feed and kill come after it.
            var res = new ReactionDiffusion(diffusionA, diffusionB, vect, directional_factor, mesh, feed, kill);
            // Run has to finish before ListA and ListB are read below.
            res.Run(Number_of_iterations);

            // ListA holds items with a Value, so it is converted to doubles for coloring. Only A
            // drives the grey-scale colors; B reaches only output 2.
            DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, res.ListA.ConvertAll<double>(x => x.Value)));
            DA.SetDataList(1, res.ListA);
            DA.SetDataList(2, res.ListB);
            
        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.ReactionDiffusionComponent;


        public override Guid ComponentGuid => new Guid("DD078162-8251-4F7B-867E-178E1658C756");
    }
}

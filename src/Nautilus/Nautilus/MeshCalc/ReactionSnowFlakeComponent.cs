/*
 * Simulates snowflake-like growth over a mesh's vertices from seed points, then outputs four
 * per-vertex value lists and a grey-scale mesh colored by the second list. SolveInstance reads the
 * mesh, the seed points, the alpha, beta, random beta and gamma coefficients, the direction
 * vectors, a directional factor and an iteration count. It fills defaults for the optional lists
 * and hands everything to SnowFlake.Simulate in one call. The returned values are written out in
 * the order A, B, C, D after the colored mesh.
 */
using Grasshopper.Kernel.Types;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Nautilus
{
    public class ReactionSnowFlakeComponent : Grasshopper.Kernel.GH_Component

    {

        public ReactionSnowFlakeComponent()
          : base("Snow Flake", "SnowFlake",
              @"Simulate snow flake growth on a mesh, outputs values on vertices A=values, B=receptive, C=nonReceptive, D=nonReceptive2",
              "Nautilus", "MeshCalc")
        {
        }
        /// <summary>
        /// This region overrides the typical component layout.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            //Parameter : name, nick name, description, Access

            pManager.AddMeshParameter("Mesh", "M", "Mesh", Grasshopper.Kernel.GH_ParamAccess.item);
            // Optional input 1; without it, SolveInstance seeds the growth from the world origin
            // alone.
            pManager.AddPointParameter("Points", "P", "Initiation points, by default point origin", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager[1].Optional = true;
            // Alpha, beta, random beta and gamma are single values rather than per-vertex lists,
            // and are read at indices 2 to 5 with these registered defaults.
            pManager.AddNumberParameter("Alpha", "A", "Alpha coeeficient (1)", Grasshopper.Kernel.GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Beta", "B", "Beta coefficient (0.3)", Grasshopper.Kernel.GH_ParamAccess.item, 0.3);
            pManager.AddNumberParameter("Random Beta", "rB", "Random factor added to A (0.0)", Grasshopper.Kernel.GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Gamma", "G", "Gamma coefficient (0.001)", Grasshopper.Kernel.GH_ParamAccess.item, 0.001);

            // Optional input 6; without it, a single X axis vector is passed, and the list goes to
            // SnowFlake.Simulate as given, with no padding here.
            pManager.AddVectorParameter("Vectors", "Vv", "Vector to apply a directionality on the growth by defaut X, could be on each mesh Vertex", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager[6].Optional = true;

            // Unlike the vectors, the directional factor is one value shared by all vertices.
            pManager.AddNumberParameter("Directional factor", "D", "Directional factor, 1 no effect, 10 follow the tangents, 0.1 perpandicular to tangents", Grasshopper.Kernel.GH_ParamAccess.item, 1);

            pManager.AddIntegerParameter("Number of iterations", "N", "Number of iterations", Grasshopper.Kernel.GH_ParamAccess.item, 500);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            // Output 0 colors the mesh from the B list, which is also output 2.
            pManager.AddMeshParameter("Colored Mesh", "M", "Colored Mesh with B value", Grasshopper.Kernel.GH_ParamAccess.item);
            pManager.AddNumberParameter("A", "Av", "", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.AddNumberParameter("B", "Bv", "", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.AddNumberParameter("C", "Cv", "", Grasshopper.Kernel.GH_ParamAccess.list);
            pManager.AddNumberParameter("D", "Dv", "", Grasshopper.Kernel.GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            Rhino.Geometry.Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }

            List<Rhino.Geometry.Point3d> initPointsList = new List<Rhino.Geometry.Point3d>();
            // A false return means no points were supplied, so the origin becomes the only seed.
            if (!DA.GetDataList(1, initPointsList))
            {
                initPointsList.Add(Rhino.Geometry.Point3d.Origin);
            }

            double alpha = 1.0;
            DA.GetData(2, ref alpha);

            double beta = 0.3;
            DA.GetData(3, ref beta);

            double rbeta = 0.0;
            DA.GetData(4, ref rbeta);

            double gamma = 0.001;
            DA.GetData(5, ref gamma);

            List<Rhino.Geometry.Vector3d> VectorList = new List<Rhino.Geometry.Vector3d>();
            if (!DA.GetDataList(6, VectorList))
            {
                VectorList.Add(Rhino.Geometry.Vector3d.XAxis);
            }

            double directionalFactor = 1.0;
            DA.GetData(7, ref directionalFactor);

            int step = 1000;
            DA.GetData(8, ref step);

            // All simulation state lives inside SnowFlake.Simulate, and the component keeps
            // nothing between solves, so every solve reruns all iterations.
            var (A_V, B_V, C_v, D_V, isReceptive) = SnowFlake.Simulate(mesh, initPointsList, alpha, beta, rbeta, gamma, VectorList, directionalFactor, step);


            // ToList converts the returned B values into the list the coloring helper takes, while
            // the raw collections go to outputs 1 to 4.
            DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, B_V.ToList()));
            DA.SetDataList(1, A_V);
            DA.SetDataList(2, B_V);
            DA.SetDataList(3, C_v);
            DA.SetDataList(4, D_V);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ReactionSnowFlakeComponent;

        public override Guid ComponentGuid => new Guid("DD542CAF-7A55-4981-8274-2F747CBC7E6E");
    }
}

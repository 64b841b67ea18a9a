/*
 * Interpolates vectors at query points from sample points that carry vectors, using inverse
 * distance weighting. SolveInstance requires one vector per sample point and clamps the power. It
 * converts the query structure into a DataTree and passes each branch to
 * InverseDistanceWeighting_Vectors. Each result is stored under its query branch's path.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Nautilus.Various
{
    public class InverseDistanceWeightingVectorsComponent1 : GH_Component
    {
        public InverseDistanceWeightingVectorsComponent1()
          : base("Inverse Distance Weighting Vectors", "InvDistVect",
              "Using vectors at specific location, calculate vectors at other locations using Inverse Distance Weighting https://en.wikipedia.org/wiki/Inverse_distance_weighting", "Nautilus", "Various")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vectors", "Vr", "List of Vectors (one for each point)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddPointParameter("Points", "Pp", "List of points on wich an interpolated vectors is searched", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors", "Vp", "Vector for each point", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var inputPoints = new List<Point3d>();
            if (!DA.GetDataList(0, inputPoints)) return;

            var inputVectors = new List<Vector3d>();
            if (!DA.GetDataList(1, inputVectors)) return;

            // Points and vectors are paired by index, so a count mismatch stops the solve with an
            // error and no output.
            if (inputPoints.Count != inputVectors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There must be the same number of points and colors");
                return;
            }

            double inputPower = 1;
            DA.GetData(2, ref inputPower);
            // Clamps power to [0.01, 100]; for example, 0.001 becomes 0.01 and 500 becomes 100.
            inputPower = Math.Min(100, Math.Max(0.01, inputPower));

            var inputTreePts = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point>();
            if (!DA.GetDataTree(3, out inputTreePts)) return;
            var dtPoints = GrasshopperTools.GH_Structure_Point_to_DataTree(inputTreePts);

            Grasshopper.DataTree<Vector3d> result = new Grasshopper.DataTree<Vector3d>();
            // Every query branch is interpolated against the full sample set, and its result keeps
            // the branch's path, so the output tree mirrors the query tree.
            for (int i = 0; i < dtPoints.BranchCount; i++)
            {
                result.AddRange(
                    InverseDistanceWeighting.InverseDistanceWeighting_Vectors(inputPoints, inputVectors, inputPower, dtPoints.Branch(i)),
                    new Grasshopper.Kernel.Data.GH_Path(dtPoints.Path(i))
                    );
            }

            DA.SetDataTree(0, result);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.InverseDistanceWeightingVectors;
        public override Guid ComponentGuid => new Guid("E2EB52EB-20E6-44EE-8710-12329FAA3436");
    }

}

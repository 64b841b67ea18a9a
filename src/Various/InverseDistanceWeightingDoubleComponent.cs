/*
 * Interpolates numeric weights at query points from weighted sample points by inverse distance
 * weighting. It also outputs a delegate that interpolates at any single point. SolveInstance
 * stores the samples, weights and clamped power in fields, and turns each query branch into a
 * result branch at the same path. It then binds the delegate to a shallow copy of this component,
 * so the delegate reads the data of this solve.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus.Various
{
    public class InverseDistanceWeightingDoubleComponent : GH_Component
    {
        /// <summary>
        /// Sample points of the latest solve, paired by index with vectors; replaced by a new list
        /// on every solve.
        /// </summary>
        List<Point3d> points;
        /// <summary>
        /// Holds the weights for the sample points; after validation it has the same count as
        /// points.
        /// </summary>
        List<double> vectors;
        /// <summary>
        /// Interpolation power after clamping to [0.01, 100].
        /// </summary>
        double power;
        public InverseDistanceWeightingDoubleComponent()
          : base("Inverse Distance Weighting Numbers", "InvDistNum",
              "Using weights at specific location, calculate weigths at other locations using Inverse Distance Weighting https://en.wikipedia.org/wiki/Inverse_distance_weighting", "Nautilus", "Various")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddNumberParameter("Weights", "Wr", "List of weights (one for each point)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddPointParameter("Points", "Pp", "List of points on wich an interpolated vectors is searched", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Weights", "Wp", "Vector for each point", GH_ParamAccess.tree);
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as Delegate Func<Point3d,double> scalarField", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            points = new List<Point3d>();
            if (!DA.GetDataList(0, points)) return;

            vectors = new List<double>();
            if (!DA.GetDataList(1, vectors)) return;

            // Mismatched counts stop the solve before any output is set, the delegate included.
            if (points.Count != vectors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There must be the same number of points and colors");
                return;
            }

            power = 1;
            DA.GetData(2, ref power);
            // Clamps power; for example, 0 becomes 0.01 and 250 becomes 100.
            power = Math.Min(100, Math.Max(0.01, power));

            Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point> inputTreePts = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point>();
            if (!DA.GetDataTree(3, out inputTreePts)) return;
            Grasshopper.DataTree<Point3d> dtPoints = GrasshopperTools.GH_Structure_Point_to_DataTree(inputTreePts);

            Grasshopper.DataTree<double> result = new Grasshopper.DataTree<double>();
            // Each branch of query points becomes a result branch at the same path, interpolated
            // against all sample points.
            for (int i = 0; i < dtPoints.BranchCount; i++)
            {
                result.AddRange(
                    InverseDistanceWeighting.InverseDistanceWeighting_Weights(points, vectors, power, dtPoints.Branch(i)),
                    new Grasshopper.Kernel.Data.GH_Path(dtPoints.Path(i))
                    );
            }

            DA.SetDataTree(0, result);

            // MemberwiseClone copies the three fields into a separate object, so the delegate
            // keeps this solve's lists and power. The next solve assigns new lists to this
            // instance's fields and leaves the copy's references as they were.
            Func<Point3d, double> scalarField = ((InverseDistanceWeightingDoubleComponent)MemberwiseClone()).scalarFieldEvaluator;
            DA.SetData(1, scalarField);
        }
        /// <summary>
        /// Interpolates one point against the points, weights and power held by the instance the
        /// delegate is bound to.
        /// </summary>
        private double scalarFieldEvaluator(Point3d pt)
        {
            return InverseDistanceWeighting.InverseDistanceWeighting_Weight(points, vectors, power, pt);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.InverseDistanceWeightingWeights;
        public override Guid ComponentGuid => new Guid("F38D2197-A3F3-4E13-BFFB-5361AEE7FAF1");
    }
}

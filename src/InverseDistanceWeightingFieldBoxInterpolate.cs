using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Nautilus
{
    /// <summary>
    /// Builds an inverse-distance-weighted vector field, interpolated within a box around the input
    /// points.
    /// </summary>
    public class InverseDistanceWeightingFieldBoxInterpolate : GH_Component
    {


        public InverseDistanceWeightingFieldBoxInterpolate()
          : base("Inverse Distance Weighting Field (Fast)", "InvWeightFieldFast",
              "Vector Field : Generate a Vector field with vectors interpolated using Inverse Distance Weighting, field is interpolated on a box so could be fast https://en.wikipedia.org/wiki/Inverse_distance_weighting",
              "Nautilus", "Field Vector")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vectors", "Vr", "List of Vectors (one for each point)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Step", "S", "Step Size for vector interpolation", GH_ParamAccess.item, 1.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> inputPoints = new List<Point3d>();
            // Both lists must deliver data. Otherwise the component returns before any output is
            // set.
            if (!DA.GetDataList(0, inputPoints)) { return; }

            List<Vector3d> inputVectors = new List<Vector3d>();
            if (!DA.GetDataList(1, inputVectors)) { return; }

            // Each vector is paired with the point at the same index, so unequal counts are
            // rejected.
            if (inputPoints.Count != inputVectors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There must be the same number of points and colors");
                return;
            }

            double power = 1.0;
            DA.GetData(2, ref power);
            // The power is clamped to [0.01, 100]. For example, 0 becomes 0.01 and 250 becomes
            // 100.
            power = Math.Min(100.0, Math.Max(0.01, power));

            double step = 1;
            // Step is passed through without clamping.
            DA.GetData(3, ref step);

            GH_Field f = new GH_Field();
            double factor = 1.2;
            // The factor of 1.2 is passed to FieldFromVectorsInBox as it stands.
            f.Elements.Add(new FieldFromVectorsInBox(inputPoints, inputVectors, power, step, factor));
            DA.SetData(0, f);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.InverseDistanceWeightingVectorsField;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F8461D5D-097E-4131-B525-71AB4A3B6FAF");
    }
}

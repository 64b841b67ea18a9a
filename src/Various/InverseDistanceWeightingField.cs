using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.Various
{
    /// <summary>
    /// Class InverseDistanceWeightingFieldComponent
    /// </summary>
    public class InverseDistanceWeightingFieldComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the InverseDistanceWeightingFieldComponent class.
        /// </summary>
        public InverseDistanceWeightingFieldComponent()
          : base("Inverse Distance Weighting Field", "InvWeightField",
              "Vector Field : Generate a Vector field with vectors interpolated using Inverse Distance Weighting  https://en.wikipedia.org/wiki/Inverse_distance_weighting, numerous vectors could slow down calculation",
              "Nautilus", "Field Vector")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vectors", "Vr", "List of Vectors (one for each point)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Max distance of effect", "D", "Maximum distance for searching points, if 0=>all points are used", GH_ParamAccess.item, 0.0);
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
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> lst_points = new List<Point3d>();
            // Points and vectors are both required. Either list missing stops the component.
            if (!DA.GetDataList(0, lst_points)) return;

            List<Vector3d> lst_vectors = new List<Vector3d>();
            if (!DA.GetDataList(1, lst_vectors)) return;

            // Each vector belongs to the point at the same index, so the counts must match. A
            // mismatch stops with a warning.
            if (lst_points.Count != lst_vectors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "There must be the same number of points and colors");
                return;
            }

            double power = 1.0;
            DA.GetData(2, ref power);
            // Power is kept within [0.01, 100]. For example, 0 becomes 0.01 and 250 becomes 100.
            power = Math.Min(100, Math.Max(0.01, power));

            double distanceMax = 0.0;
            DA.GetData(3, ref distanceMax);
            // A negative distance becomes 0, which selects the variant that uses all points.
            distanceMax = Math.Max(0.0, distanceMax);

            GH_Field gH_Field = new GH_Field();
            // Comparing against double.Epsilon means any positive distance, however small, picks
            // the max-distance variant. Only exactly 0 uses every point, as the input description
            // states.
            if (distanceMax > double.Epsilon)
            {
                // Either branch adds exactly one element, so the output field always holds a
                // single interpolation field.
                gH_Field.Elements.Add(new InverseDistanceWeightingFieldMaxDistance(lst_points, lst_vectors, power, distanceMax));
            }
            else gH_Field.Elements.Add(new InverseDistanceWeightingField(lst_points, lst_vectors, power));

            DA.SetData(0, gH_Field);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.InverseDistanceWeightingVectorsField;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("DBF3DB01-356B-4CA7-8CA6-5DFCEEAE8D96"); }
        }
    }
}

/*
 * Traces, for each start point, a polyline that stays on a mesh and follows a field given by one
 * unit vector per mesh vertex, over a given travel time. Inputs are read and clamped, and the
 * vectors are copied and unitized. A single MeshCutter built on the mesh traces the start points
 * in parallel. Close points are removed from each trace before it becomes a PolylineCurve. The
 * outputs are the curves and their end points, index by index with the start points, and a slot is
 * null where no valid curve was made.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.CurveOnMesh
{
    /// <summary>
    /// Class MeshFlowAlongVectorTime
    /// </summary>
    public class MeshFlowAlongVectorTime : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshFlowAlongVectorTime class.
        /// </summary>
        public MeshFlowAlongVectorTime()
          : base("Flow on Mesh during a Time", "MeshFlowTime",
              "Compute trajectory of particle staying on a mesh and following a field created using a vector for each vertex of the mesh, flow during an amount of time",
              "Nautilus", "CurveOnMesh")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.obscure;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A Vector for each vertex of the mesh (vector are unitized if possible)", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points to start from (must not be at distance more than 10 to the mesh)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Time", "t", "Time of travel along the path, if all vectors are 0.5 unit, the if time is 7 unit travel distance is 0.5*7=3.5", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("StepSize", "S", "A relative stepsize [0.001, 1] ", GH_ParamAccess.item, 0.02);
            pManager.AddIntegerParameter("Samples", "N", "Maximum number of samples (parts of curve on mesh)", GH_ParamAccess.item, 1000);
            pManager.AddNumberParameter("Tolerance", "T", "A tolerance used to suppress close points", GH_ParamAccess.item, 0.000001);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curve approximation of field line through P", GH_ParamAccess.list);
            pManager.AddPointParameter("End Point", "End", "Point at end of curve", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // This only warns and the solve goes on, while the start points pass through the
            // licence object below.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }

            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            List<Rhino.Geometry.Vector3d> lst_vectors = new List<Rhino.Geometry.Vector3d>();
            if (!DA.GetDataList(1, lst_vectors)) return;
            // The tracer reads the field by vertex index, so a count mismatch stops the solve with
            // no output.
            if (lst_vectors.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "the number of vectors must be equal to the number of vertices of the mesh");
                return;
            }

            List<Rhino.Geometry.Point3d> lst_points = new List<Rhino.Geometry.Point3d>();
            if (!DA.GetDataList(2, lst_points)) return;
            // Every later step works on the list returned here, not on the raw input points.
            lst_points = SingletonLicence.Instance.ApplyLicenceToListPoints(lst_points, 1);

            double time = 1;
            DA.GetData(3, ref time);

            double stepSize = 0.02;
            DA.GetData(4, ref stepSize);
            // Keeps the relative step size within [0.001, 1], as stated in the input description.
            stepSize = MathTools.Clamp(stepSize, 0.001, 1.0);

            int numberOfItterations = 1000;
            DA.GetData(5, ref numberOfItterations);
            // A fixed step count passed to the tracer alongside the user's sample count.
            int stepNumber = 1000;

            double tolerance = 0.000001;
            DA.GetData(6, ref tolerance);

            BoundingBox bb = mesh.GetBoundingBox(false);
            // The cutter tolerance is a tenth of the user tolerance, kept within [1e-9, 1e-3]. The
            // default 0.000001 gives 0.0000001.
            double tol = tolerance / 10.0;
            tol = MathTools.Clamp(tol, 0.000000001, 0.001);
            // The distance limit passed to the tracer is a tenth of the bounding-box diagonal, so
            // a diagonal of 50 gives 5.
            double dMax = bb.Diagonal.Length / 10.0;

            // A single cutter is built once and shared by every trace in the parallel loop.
            MeshCutter mc = new MeshCutter(mesh, tol);
            GH_Curve[] curves = new GH_Curve[lst_points.Count];

            Rhino.Geometry.Vector3d[] tab_vectors = lst_vectors.ToArray();
            Rhino.Geometry.Vector3d[] tab_vectorsFlip = new Rhino.Geometry.Vector3d[tab_vectors.Length];
            for (int i = 0; i < tab_vectors.Length; ++i)
            {
                // Vector3d is a struct, so ToArray copied the vectors and unitizing here leaves
                // the input list unchanged.
                tab_vectors[i].Unitize();
                var v = new Rhino.Geometry.Vector3d(tab_vectors[i]);
                v.Reverse();
                tab_vectorsFlip[i] = v;
            }

            // Each iteration writes only curves[i], which keeps results aligned with the start
            // points.
            Parallel.For(0, lst_points.Count, i =>
            {
                var pt = lst_points[i];
                // Unset points are skipped, which leaves their curve slot null.
                if (lst_points[i] != Rhino.Geometry.Point3d.Unset)
                {
                    var crv = mc.CurveFollowingFieldDuringTimeExt(tab_vectors, lst_points[i], dMax, numberOfItterations, stepNumber, stepSize, time);
                    // Close points are removed with the user tolerance, not the reduced cutter
                    // tolerance.
                    crv = Point3dTools.SuppressClosePoints(crv, tolerance);
                    var curve = new PolylineCurve(crv);

                    // An invalid polyline, for example one with too few points left, is not
                    // stored, and its slot stays null.
                    if (curve.IsValid) curves[i] = new GH_Curve(curve);
                }
            });
            DA.SetDataList(0, curves);
            // The null-conditional gives a null end point for each null curve, so both outputs
            // keep one entry per start point.
            DA.SetDataList(1, Array.ConvertAll(curves, c => c?.Value.PointAtEnd));
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.MeshFlowVectorExtComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("36C7610A-D7C2-4E4A-AD0A-67D5403728C8"); }
        }
    }
}

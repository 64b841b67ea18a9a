/*
 * Traces curves that stay on a mesh and follow a field given as one vector per mesh vertex,
 * starting from each input point. SolveInstance reads and limits the inputs, unitizes the vectors
 * and builds a reversed copy of them, then runs the traces in parallel through one shared
 * ELDEREX.MeshCutter. Each start point gets a forward trace, a backward trace or both, depending
 * on Direction. The points are then thinned with the tolerance and turned into a polyline. Results
 * go into one array slot per start point, so the output keeps the input order.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Nautilus
{
    public class MeshFlowAlongVectorExtComponent : GH_Component
    {
        public MeshFlowAlongVectorExtComponent()
          : base("Flow on Mesh along Tangential Vectors Ext", "MeshFlowVectorsExt",
              "Compute trajectory of particle staying on a mesh and following a field created using a vector for each vertex of the mesh",
              "Nautilus", "CurveOnMesh")
        {
        }

        /// <summary>
        /// Puts the component in the quarternary exposure group of the Nautilus / CurveOnMesh
        /// panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        /// <summary>
        /// SolveInstance reads these inputs by position (0 to 7), so changing the order here means
        /// changing every index there.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A Vector for each vertex of the mesh (vector are unitized if possible)", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points to start from (must not be at distance more than 10 to the mesh)", GH_ParamAccess.list);
            // Samples is read into numberOfItterations and passed to the tracer as its iteration
            // count.
            pManager.AddIntegerParameter("Samples", "N", "Number of samples (parts of curve on mesh)", GH_ParamAccess.item, 1000);
            pManager.AddIntegerParameter("Direction", "D", "Direction of flow, 0 for flow along vector, 1 for flow opposite to vector, 2 for both directions merged in one curve following the vectors", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("StepSize", "S", "A relative stepsize [0.001, 1] ", GH_ParamAccess.item,0.02);
            pManager.AddIntegerParameter("StepsNumber", "Ns", "Number of steps of calculation in a triangle [1, 10000]", GH_ParamAccess.item, 1000);
            pManager.AddNumberParameter("Tolerance", "T", "A tolerance used to suppress close points", GH_ParamAccess.item, 1e-6);
        }

        // Register output parameters.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curve approximation of field line through P", GH_ParamAccess.list);
        }

        // Solve the instance.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence check only posts an error message; the solve still goes on, and the
            // start points pass through ApplyLicenceToListPoints below.
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            Rhino.Geometry.Mesh mesh = null;
            if (!DA.GetData(0, ref mesh))
                return;



            List<Rhino.Geometry.Vector3d> lst_vectors = new List<Rhino.Geometry.Vector3d>();
            if (!DA.GetDataList(1, lst_vectors))
                return;
            // The vectors are indexed by mesh vertex, so their count must match the vertex count
            // exactly: a mesh with 100 vertices needs 100 vectors.
            if (lst_vectors.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "the number of vectors must be equal to the number of vertices of the mesh");
                return;
            }

            List<Rhino.Geometry.Point3d> lst_points = new List<Rhino.Geometry.Point3d>();
            if (!DA.GetDataList(2, lst_points))
                return;

            lst_points = ELDEREX.SingletonLicence.Instance.ApplyLicenceToListPoints(lst_points, 1);


            int numberOfItterations = 1000;
            DA.GetData<int>(3, ref numberOfItterations);
            int normalReverseBoth = 0;
            DA.GetData<int>(4, ref normalReverseBoth);
            // Direction selects one of three modes below (0 forward, 1 backward, 2 both), so it is
            // held to the range 0 to 2.
            normalReverseBoth = ELDEREX.MathTools.Clamp(normalReverseBoth, 0, 2);

            double stepSize = 0.02;
            DA.GetData<double>(5, ref stepSize);
            stepSize = ELDEREX.MathTools.Clamp(stepSize, 0.001, 1.0);

            int stepNumber = 1000;
            DA.GetData<int>(6, ref stepNumber);
            stepNumber = ELDEREX.MathTools.Clamp(stepNumber, 1, 10000);

            double tolerance = 1e-6;
            DA.GetData<double>(7, ref tolerance);

            Rhino.Geometry.BoundingBox bb = mesh.GetBoundingBox(false);

            // The cutter's epsilon is a tenth of the tolerance, kept between 1e-9 and 1e-3. For
            // example, tolerance 1e-6 gives 1e-7, and tolerance 1 gives 0.1, which becomes 1e-3.
            double epsilon = tolerance / 10;
            epsilon = ELDEREX.MathTools.Clamp(epsilon, 1e-9, 1e-3);

            // The distance limit passed to the tracer scales with the mesh: a bounding box of 30
            // by 40 by 0 has a diagonal of 50, which gives dMax = 5.
            double dMax = bb.Diagonal.Length / 10;

            // One cutter serves every parallel iteration below; the iterations only call
            // CurveFollowingFieldExt on it.
            ELDEREX.MeshCutter mc = new ELDEREX.MeshCutter(mesh, epsilon);

            // Each parallel iteration writes only its own index, so the array needs no locking,
            // and skipped points leave a null slot.
            Grasshopper.Kernel.Types.GH_Curve[] curves = new Grasshopper.Kernel.Types.GH_Curve[lst_points.Count];
            Rhino.Geometry.Vector3d[] tab_vectors = lst_vectors.ToArray();
            Rhino.Geometry.Vector3d[] tab_vectors_reversed = new Rhino.Geometry.Vector3d[tab_vectors.Length];
            for (int i = 0; i < tab_vectors.Length; i++)
            {
                // Unitize works on the array element in place because Vector3d is a struct; its
                // success result is ignored.
                tab_vectors[i].Unitize();
                // The reversed field is a separate copy, so tab_vectors keeps the forward
                // directions for pts1.
                Rhino.Geometry.Vector3d rev = new Rhino.Geometry.Vector3d(tab_vectors[i]);
                rev.Reverse();
                tab_vectors_reversed[i] = rev;
            }

            Parallel.For(0, lst_points.Count, i =>
               {
                   Rhino.Geometry.Point3d pt1 = lst_points[i];
                   // Unset points are skipped, so their output slot stays null.
                   if (lst_points[i] != Rhino.Geometry.Point3d.Unset)
                   {
                       List<Rhino.Geometry.Point3d> pts1 = mc.CurveFollowingFieldExt(tab_vectors, lst_points[i], dMax, numberOfItterations, stepNumber, stepSize, false);
                       List<Rhino.Geometry.Point3d> pts2 = new List<Rhino.Geometry.Point3d>();
                       // The backward trace runs only in modes 1 and 2; in mode 0 pts2 stays
                       // empty.
                       if (normalReverseBoth > 0)
                       {
                           pts2 = mc.CurveFollowingFieldExt(tab_vectors_reversed, lst_points[i], dMax, numberOfItterations, stepNumber, stepSize, false);
                       }


                       List<Rhino.Geometry.Point3d> ptsF = new List<Rhino.Geometry.Point3d>();

                       if (normalReverseBoth == 0)
                       {
                           ptsF.AddRange(pts1);
                       }
                       else if (normalReverseBoth == 1)
                       {
                           ptsF.AddRange(pts2);
                       }
                       else
                       {
                           // Mode 2 reverses the backward trace so the list runs from the backward
                           // end, through the start point, to the forward end. For example,
                           // [s,b1,b2] and [s,f1,f2] become [b2,b1,s,s,f1,f2].
                           pts2.Reverse();
                           ptsF.AddRange(pts2);
                           ptsF.AddRange(pts1);
                       }

                       // Suppressing close points uses the user tolerance, not epsilon, before the
                       // polyline is built.
                       Rhino.Geometry.Curve curveF = new Rhino.Geometry.PolylineCurve(ELDEREX.Point3dTools.SuppressClosePoints(ptsF, tolerance));

                       // A polyline with fewer than two distinct points is not valid, so a trace
                       // that never moved leaves the slot null.
                       if (curveF.IsValid)
                       {
                           curves[i] = new Grasshopper.Kernel.Types.GH_Curve(curveF);
                       }

                   }
               });

            DA.SetDataList(0, curves);

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshFlowVectorExtComponent;
            }
        }


        /// <summary>
        /// This fixed Guid identifies the component in saved Grasshopper files and must not change.
        /// </summary>
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("63D76710-7805-49EE-9CF1-C19941FFB58B");
            }
        }


    }
}

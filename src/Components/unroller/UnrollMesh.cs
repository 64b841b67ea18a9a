/*
 * Grasshopper component that flattens a triangular mesh with MeshUnroller and carries its
 * associated curves, rivet lines and points onto the flat result. SolveInstance collects the mesh
 * and the optional geometry, checks a separate MeshFlatten of the whole mesh for self
 * intersection, registers the following geometry on the unroller, outputs the source meshes, then
 * runs PerformUnroll. PerformUnroll fills three DataTrees that are emitted as flat lists. The
 * licence level is read in the constructor to set Hidden and again in SolveInstance to warn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper;
using ELDEREX;

namespace Nautilus
{
    public class UnrollMeshComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the UnrollMeshComponent class.
        /// </summary>
        public UnrollMeshComponent()
          : base("Unroll Mesh", "UnrollMesh", "Unroll a mesh (with no inner points and triangular) and following geometry", "Nautilus", "Make")
        {
            // Uses the absolute value, so a level of -1 does not set Hidden, whereas 0 does;
            // SolveInstance tests the raw value instead.
            if (Math.Abs(SingletonLicence.Instance.GetLicenceLevel()) < 1)
                this.Hidden = true;
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {

            pManager.AddMeshParameter("Mesh", "M", "Mesh with no inner points, no holes ...", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "C", "Curves associated with the mesh", GH_ParamAccess.list);
            pManager.AddLineParameter("Rivets lines", "R", "Rivets associated with the mesh", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points associated with the mesh", GH_ParamAccess.list);
            pManager.AddNumberParameter("Distance", "D", "Maximum distance to add geometry to the flattened mesh", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance ", GH_ParamAccess.item, 0.1);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh From", "Mfrom", "Mesh(es) used for the flattening", GH_ParamAccess.list);

            pManager.AddMeshParameter("Mesh Flattened", "Mflat", "Mesh(es) flattened", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curves", "C", "Curves flattened", GH_ParamAccess.list);
            pManager.AddPointParameter("Rivets", "R", "Rivets positions", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points flattened", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Is Self Intersection", "Si", "true is self intersection mesh", GH_ParamAccess.item);


        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // There is no early return: below level 1 the warning is added and every output is
            // still computed and set.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }

            //Get input data
            Mesh mesh = null;
            // Only the mesh is required; without it the component outputs nothing.
            if (!DA.GetData(0, ref mesh)) return;

            List<Curve> followingCurves = new List<Curve>();
            // Each optional list is replaced by an empty list when nothing is collected, so the
            // unroller is never handed a null list.
            if (!DA.GetDataList(1, followingCurves))
            {
                followingCurves = new List<Curve>();
            }
            List<Line> followingLines = new List<Line>();
            if (!DA.GetDataList(2, followingLines))
            {
                followingLines = new List<Line>();
            }
            List<Point3d> followingPoint3ds = new List<Point3d>();
            if (!DA.GetDataList(3, followingPoint3ds))
            {
                followingPoint3ds = new List<Point3d>();
            }
            double maximumDistance = 20;
            // 20 applies only if no value arrives; while the input keeps its registered default,
            // 1.0 is read instead.
            if (!DA.GetData(4, ref maximumDistance))
            {
                maximumDistance = 20;
            }
            double tolerance = 0.1;
            DA.GetData(5, ref tolerance);

            //Calculation
            bool isSelfIntersecting = MeshTools.IsFlatMeshSelfIntersecting(new MeshFlatten(mesh).GetMeshFlattened());
            var toleranceUsed = tolerance;
            // The same maximum distance is given for both distance arguments of the constructor
            // and is set once more on MaximumDistance below.
            var unroller = new MeshUnroller(mesh, toleranceUsed, maximumDistance, maximumDistance);
            // Curves, rivet axes and points are registered before the unroll call that fills the
            // trees below.
            unroller.AddFollowingGeometry(followingCurves);
            unroller.AddFollowingRivetAxe(followingLines);
            unroller.AddFollowingPoint(followingPoint3ds);
            unroller.MaximumDistance = maximumDistance;
            // Empty trees for PerformUnroll to fill; their branch paths are dropped when the
            // outputs use AllData.
            var curves = new DataTree<Curve>();
            var rivets = new DataTree<Point3d>();
            var points = new DataTree<Point3d>();

            // The source meshes are read and output before the unroll runs.
            var meshFrom = unroller.GetMeshesFrom();
            DA.SetDataList(0, meshFrom);
            // Returns the flattened meshes and writes flattened curves, rivet positions and points
            // into the three trees, in the order they are passed.
            var meshModified = unroller.PerformUnroll(curves, rivets, points);
            DA.SetDataList(1, meshModified);


            //Set output data
            DA.SetDataList(2, curves.AllData());
            DA.SetDataList(3, rivets.AllData());
            DA.SetDataList(4, points.AllData());
            // This flag comes from the separate MeshFlatten pass made before the unroller, not
            // from the meshes PerformUnroll returned.
            DA.SetData(5, isSelfIntersecting);
            
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.UnrollMeshComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8E00A450-FEC0-445A-BD0C-7FCD051E3EFE"); }
        }
    }
}

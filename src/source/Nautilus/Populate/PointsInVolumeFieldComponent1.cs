/*
 * Samples points from a mesh made out of the input geometry, with the distance between points
 * driven by a scalar field. The field comes from the SF input, or is a constant 1 when none is
 * given. With onSrf true, PoissonDiskSamplingObject samples the mesh surface and fills all four
 * outputs: points, normals, radii and the sampler itself. With onSrf false,
 * PoissonDiskSamplerField3d fills the mesh's bounding box. When the mesh is closed, only the
 * points inside it are kept, and in that case only the points output is set.
 */
using Grasshopper.Kernel;
using ELDEREX.Cloud;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Nautilus.Populate
{
    public class PointsInVolumeFieldComponent1 : GH_Component
    {
        public PointsInVolumeFieldComponent1() : base("Populate in Field",
            "PointField",
            "Put points in a volume distance is calculated according to a field",
            "Nautilus", "Populate")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.secondary;
            }
        }
        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "Geometry", GH_ParamAccess.item);
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as \n" +
                "1: Delegate Func<Point3d, double> scalarField\n" +
                "2: Function as text with x, y and z variable\n"+
                "3) A number\n" +
                "4: A mesh with UV coordinates, just U will be used as a weight", GH_ParamAccess.item);
            pManager.AddIntervalParameter("Field Interval", "Fint", 
                "Field interval, all values of the field that are outside will be clamped [0, 1]", 
                GH_ParamAccess.item, new Interval(0, 1));

            pManager.AddIntervalParameter("Radius Interval", "Rint", "Radiuses interval [0.5 2]", GH_ParamAccess.item,
                new Interval(0.5, 2));
            pManager.AddIntegerParameter("nMax", "nMax", "Maximum number of points, you can augment it but it could be long!", GH_ParamAccess.item, 100000);
            pManager.AddIntegerParameter("nPoints", "nPoints", "N points for each test [1 1000], if clood is not homogeneous, augment it", GH_ParamAccess.item, 100);
            pManager.AddBooleanParameter("On Surface", "onSrf", "if true it is on surface, if false in the volume", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Points", "Points", GH_ParamAccess.list);
            pManager.AddVectorParameter("Normals", "Normals", "Normals", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radiuses", "Radius", "Radiuses", GH_ParamAccess.list);
            pManager.AddGenericParameter("Model", "Mod", "Object that is ELDEREX.Cloud.PoissonDiskSamplingObject", GH_ParamAccess.item);
        }

        #endregion

        #region Algorithm
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            #region iNPUTS
            Grasshopper.Kernel.Types.IGH_GeometricGoo geometry = null;
            // Without geometry the component returns before setting any output.
            if (!DA.GetData(0, ref geometry))
                return;
            Mesh M = null;
            if (!GH_Convert.ToMesh(geometry, ref M, GH_Conversion.Both))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Not possible to convert geometry to mesh");
                return;
            }
            Grasshopper.Kernel.Types.IGH_Goo f = null;
            DA.GetData(1, ref f);
            // Constant field used when SF is empty, so every point gets the same field value.
            Func<Point3d, double> function = t => 1;
            if (f != null)
                function = ELDEREX.GrasshopperTools.GetAgnosticScalarField(f, 1);
            Interval I = new Interval(0, 1);
            DA.GetData(2, ref I);
            Interval radiusInterval = new Interval(0.5, 2);
            DA.GetData(3, ref radiusInterval);
            int nLimit = 100000;
            DA.GetData(4, ref nLimit);
            int nPerTest = 30;
            DA.GetData(5, ref nPerTest);
            bool inSurface = true;
            DA.GetData(6, ref inSurface);
            // The closed flag is used only by the volume branch, which needs a closed mesh for the
            // inside test; an open mesh gives every point sampled in its bounding box.
            bool closed = true;
            if (!M.IsClosed)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Mesh is not closed, so just points for the bounding box");
                closed = false;
            }
            var boundingBox = M.GetBoundingBox(true);
            if (inSurface)
            {
                var pd = new PoissonDiskSamplingObject(M, function, I, radiusInterval);
                // The tuple's first three items go to outputs 0 to 2 in order: points, normals and
                // radii.
                var result = pd.Generate(nLimit, nPerTest);
                DA.SetDataList(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetDataList(2, result.Item3);
                // The sampler object itself is passed downstream as the Model output.
                DA.SetData(3, pd);
            }
            else
            {
                // The box is world-aligned, built from the accurate bounding box, so the sampler
                // fills space outside the mesh as well and the inside test below trims it.
                PoissonDiskSamplerField3d pd = new PoissonDiskSamplerField3d(new Box(boundingBox), function, I, radiusInterval);
                List<Point3d> pointsInBoxAtGoodDistance = pd.Generate(nLimit, nPerTest);
                if (closed)
                {
                    ConcurrentBag<Point3d> pointsInBoxAtGoodDistanceInside = new ConcurrentBag<Point3d>();
                    // The inside tests run in parallel and collect hits in a ConcurrentBag,
                    // because a List is not safe for concurrent Add. The order of the resulting
                    // points is therefore not the sampling order.
                    Parallel.For(0, pointsInBoxAtGoodDistance.Count, j =>
                    {
                        // The tolerance scales with the smallest radius; for example, Rint [0.5,
                        // 2] gives 0.005. With strictlyIn set to true, points lying within that
                        // distance of the mesh are not counted as inside.
                        if (M.IsPointInside(pointsInBoxAtGoodDistance[j], radiusInterval.Min/100, true))
                            pointsInBoxAtGoodDistanceInside.Add(pointsInBoxAtGoodDistance[j]);
                    });

                    // Convert ConcurrentBag to List
                    pointsInBoxAtGoodDistance = pointsInBoxAtGoodDistanceInside.ToList();
                }

                // Normals, radii and model are left unset in this branch.
                DA.SetDataList(0, pointsInBoxAtGoodDistance);
            }


            #endregion

        }
        #endregion

        #region Icon and Guid
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Resources.NewComponent;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("8E1F6CEA-32BF-44B0-8B07-4077FD5CF75B"); }
        }
        #endregion
    }
}

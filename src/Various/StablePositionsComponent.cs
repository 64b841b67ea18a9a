/*
 * Finds how an object can rest on the world XY plane and returns transforms that place it there.
 * Input geometry is reduced to points and meshes by GrasshopperTools. If the points lie close to
 * one plane, that plane gives a single transform. Otherwise a convex hull is built, and each hull
 * face flagged by MeshTools.PointInTriangle against the centre of gravity becomes a resting face,
 * ordered from largest area to smallest. The meshes are output in both cases.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus.Various
{
    public class StablePositionsComponent : GH_Component
    {
        public StablePositionsComponent() : base("Stable Positions", "Stable", "Outputs transforms that allows the object to be stable on XY plane", "Nautilus", "Various") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects (brep, surface, mesh, curves, points)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance is used for the transformation of curve to polyline", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "M", "Meshes from object", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Number", "N", "Number of mesh that are closed", GH_ParamAccess.item);
            pManager.AddTransformParameter("Transform", "T", "Transforms will make stable positions, 2D convex hull is sorted as bigger area are first in the list", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Input of geometry
            List<IGH_GeometricGoo> objectInputList = new List<IGH_GeometricGoo>();
            if (!DA.GetDataList(0, objectInputList)) return;
            double tolerance = 0.1;
            // The registered default 0.01 replaces this initial value; the same tolerance feeds
            // both geometry conversions and the planarity test below.
            DA.GetData(1, ref tolerance);
            // Getting rhino geometry
            List<Point3d> points = GrasshopperTools.GetPointsFromIGH_geometry(objectInputList, tolerance);
            List<Mesh> meshes = GrasshopperTools.GetMeshesFromIGH_geometry(objectInputList, tolerance);
            // Trying to fit the points with a plane
            Plane ptsPlane = Plane.Unset;
            // The planar path needs a successful fit, a mean deviation below the tolerance and at
            // least one mesh, since meshes[0] supplies the orientation.
            double resultAverage = 0;
            // Fitting is working and average is smaller than the tolerance, Best plane average not ideal because it also constraint the flip of the geometry, using, points are probably good enough in thos case. 
            if (Plane.FitPlaneToPoints(points, out ptsPlane, out resultAverage) == PlaneFitResult.Success && resultAverage < tolerance && meshes.Count > 0)
            {
                // Flipping the plane if the first mesh normal points against it
                if(meshes[0].Normals.Count > 0)
                {
                    // The plane is flipped when the first vertex normal of the first mesh opposes
                    // its Z axis, so after PlaneToPlane that normal points toward world +Z.
                    if((Vector3d)meshes[0].Normals[0] * ptsPlane.ZAxis < 0)
                    {
                        ptsPlane.Flip();
                    }
                    
                }
                //Creating the transform
                Transform transform = Transform.PlaneToPlane(ptsPlane, Plane.WorldXY);
                // The planar path reports 0 on the count output with one transform.
                DA.SetData(1, 0);
                DA.SetDataList(2, new List<Transform>() { transform });
            }
            // Using convex hull + flipping test
            else
            {
                //Computing the convex hull
                Mesh convHull = new ConvexHullCalculator().GenerateHull(points, true);
                //Computing the center of gravity
                Tuple<Point3d, double, int> cogVol = MeshTools.GetCoGandVolume(meshes);
                // Sorting based on area
                double[] areas = new double[convHull.Faces.Count];
                // areas and areasSorted start as identical copies because Array.Sort(keys, items)
                // reorders its key array in place; one copy carries flip along and the other
                // carries ids.
                double[] areasSorted = new double[convHull.Faces.Count];
                bool[] flip = new bool[convHull.Faces.Count];
                int[] ids = new int[convHull.Faces.Count];
                for (int i = 0; i < convHull.Faces.Count; i++)
                {
                    areas[i] = MeshToolsMeasure.MeshFaceArea(i, convHull);
                    areasSorted[i] = areas[i];
                    flip[i] = MeshTools.PointInTriangle(cogVol.Item1, convHull, i);
                    ids[i] = i;
                }
                Array.Sort(areas, flip);
                // For distinct areas 2, 5, 3, the ascending sort gives ids 0, 2, 1, and the
                // reversal below gives 1, 2, 0, largest face first; flip follows the same order.
                Array.Sort(areasSorted, ids);                
                // Sorting done !
                Array.Reverse(areas);
                Array.Reverse(areasSorted);
                Array.Reverse(flip);
                Array.Reverse(ids);
                List<Transform> transformsSorted = new List<Transform>();
                List<Plane> planes = new List<Plane>();
                for (int i = 0; i < flip.Length; i++)
                {
                    if(flip[i] == true)
                    {
                        // The face plane's normal is reversed before mapping, so the transform
                        // sends the opposite of that normal to world +Z.
                        Plane tempPlane = MeshTools.MeshFacePlane(convHull, ids[i]);
                        tempPlane.Flip();
                        transformsSorted.Add(Transform.PlaneToPlane(tempPlane, Plane.WorldXY));
                        planes.Add(tempPlane);
                    }
                }
                // Here the count output is the third item of the tuple from GetCoGandVolume.
                DA.SetData(1, cogVol.Item3);
                DA.SetDataList(2, transformsSorted);
                
            }
            DA.SetDataList(0, meshes);
        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.StablePositionsComponent;

        public override Guid ComponentGuid => new Guid("0A81E29C-218B-4210-9083-C41F1E9146A2");
    }
}

/*
 * Grasshopper component that groups planar curves into regions with their holes and meshes each
 * region. PrintTools.SortCurvesToPolyline3D does the grouping within a position and angle
 * tolerance. It returns the grouped curves as Item1 and one plane per region as Item2. The groups
 * feed both the mesher and the curve output, and the planes go to a hidden output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class RegionToMeshComponent : GH_Component
    {
        public RegionToMeshComponent() :
            base("Region To Mesh", "MeshRegion", "Group curves by border and holes then transform them to polyline and mesh them",
                "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance", GH_ParamAccess.item, 0.05);
            pManager.AddAngleParameter("AngleTolerance", "A", "Angle Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Meshes", "M", "Meshes of the region", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Curves", "C", "Curves grouped by plane and region", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Planes for each region (hidden)", GH_ParamAccess.tree);
            // Hiding the plane output keeps the planes out of the viewport preview while still
            // making them available downstream.
            pManager.HideParameter(2);
        }

        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            var curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) { return; };

            var tol = 0.05;
            DA.GetData(1, ref tol);
            var tol_angle = 0.01; //angle in radian, tolerance to match points 
            DA.GetData(2, ref tol_angle);
            // With degrees enabled, an input of 1 becomes about 0.01745 radians before it reaches
            // the sorter.
            if ((Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                tol_angle = Rhino.RhinoMath.ToRadians(tol_angle);
            }

            var result = PrintTools.SortCurvesToPolyline3D(curves, tol, tol_angle);

            // Item1 feeds both MeshTools.RegionToMesh and the curve tree, so the mesh and curve
            // outputs both come from the same grouping.
            DA.SetDataTree(0, Tools.ListToDataTree(MeshTools.RegionToMesh(result.Item1)));
            DA.SetDataTree(1, Tools.ListOfListsToDataTree(result.Item1));
            DA.SetDataTree(2, Tools.ListToDataTree(result.Item2));
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RegionToMeshComponent;
        public override Guid ComponentGuid => new Guid("E5248C5F-228C-4BE9-B8AE-689298D6A08B");
    }
}

/*
 * Turns a list of planar closed curves into thickened meshes. PrintTools.SortCurvesToPolyline3D
 * first converts the curves to polyline regions, using a position tolerance and an angle
 * tolerance. MeshTools.RegionsToThickenMesh then gives each region the requested thickness. The
 * angle tolerance is converted to radians first whenever the angle input is set to degrees.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino;
using Rhino.Geometry;

namespace Nautilus.MeshMake
{
    public class RegionThicknenComponent : GH_Component
    {
        public RegionThicknenComponent() : base("Region To Thickned Mesh", "Extrude Polyline", "Group curves by border and holes then transform them to polyline and then thicken/extrude them", "Nautilus", "Mesh") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar closed curves", GH_ParamAccess.list);
            pManager.AddNumberParameter("Thickness", "Th", "Thickness", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Position Tolerance", GH_ParamAccess.item, 0.05);
            pManager.AddAngleParameter("AngleTolerance", "A", "Angle Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "M", "Thickened Meshes of the region", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Curve> lstCurves = new List<Curve>();

            if(!DA.GetDataList(0, lstCurves))
            {
                return;
            }

            double thickness = 1;
            DA.GetData(1, ref thickness);
            double tolerance = 0.05;
            DA.GetData(2, ref tolerance);
            double angleTolerance = 0.01;
            DA.GetData(3, ref angleTolerance);

            // An angle parameter can be toggled to degrees in the interface. In that case the raw
            // value is in degrees, so it is converted to radians here: for example, 5 becomes
            // about 0.0873.
            if((Params.Input[3] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                angleTolerance = RhinoMath.ToRadians(angleTolerance);
            }

            // Only the first result, the polyline regions, is used; the second tuple element is
            // discarded.
            var (regionsPolythreeD, _) = ELDEREX.PrintTools.SortCurvesToPolyline3D(lstCurves, tolerance, angleTolerance);
            // The regions go straight to the mesher with the thickness value, which defaults to 1
            // when the input is left unset.
            var meshes = ELDEREX.MeshTools.RegionsToThickenMesh(regionsPolythreeD, thickness);

            DA.SetDataList(0, meshes);
        }

        protected override System.Drawing.Bitmap Icon => Resources.NewComponent;
        public override Guid ComponentGuid => new Guid("1C2DEC64-1C15-42C1-A870-9B23BC2FE54B");
    }
}

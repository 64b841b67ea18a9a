/*
 * Grasshopper component that converts an input curve to a polyline, reads an optional surface, a
 * number and a flag, and passes them to ELDEREX.MeshCage.GetCage. The returned mesh is the only
 * output. SolveInstance reads inputs by the index order set in RegisterInputParams.
 */
using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshCageComponent : GH_Component
    {
        public MeshCageComponent()
          : base("Mesh Cage", "MeshCage",
              "Create a cage that could be used to morph object",
              "Nautilus", "Mesh") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P", "Polyline that will be extrudes on a surface", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("Surface", "S", "Surface", GH_ParamAccess.item);
            // Index 1 is the surface only because it is registered second, so reordering the Add
            // calls changes which input is optional.
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Ratio_Offset", "R", "Ratio or offset distance", GH_ParamAccess.item, 0.5);
            pManager.AddBooleanParameter("Ratio_Offset", "B", "If true it is a Ratio, if false an offset distance", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Cage as a mesh", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rhino.Geometry.Curve curve = null; if (!DA.GetData(0, ref curve)) { return; }
            // The conversion uses a 0.01 tolerance. If it fails, the component returns with no
            // output set.
            Rhino.Geometry.Polyline polyline = null; if (!ELDEREX.CurveTools.ConvertCurveToPolyline(curve, 0.01, out polyline)) { return; }
            // The return value is ignored, so an unconnected surface input passes null to GetCage.
            Rhino.Geometry.Surface surface = null; DA.GetData(1, ref surface);
            double ratioOffset = 0.5; DA.GetData(2, ref ratioOffset);
            bool option = true; DA.GetData(3, ref option);
            int MaxIterations = 0;

            Rhino.Geometry.Mesh mesh = ELDEREX.MeshCage.GetCage(polyline, surface, ratioOffset, MaxIterations, option);
            DA.SetData(0, mesh);
        }
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshCageComponent;
        public override Guid ComponentGuid => new Guid("0584936D-2673-46DB-B4C3-D820CB17D717");
    }
}

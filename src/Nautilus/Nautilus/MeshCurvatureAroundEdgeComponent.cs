/*
 * Reads a mesh and a unitize flag, gets two curvature estimates from ELDEREX.MeshToolsMeasure (one
 * at edge ends, one along edge sides), and outputs them together with one line per topology edge.
 * When unitize is true, each list is passed separately to MathTools.Scale with bounds 0 and 1, so
 * the two lists are not put on a shared range.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Collections;
using ELDEREX;

namespace Nautilus
{
    /// <summary>
    /// Code mostly translated from a Matlab code
    /// it's a rought estimation
    /// </summary>

    public class MeshCurvatureAroundEdgesComponent : GH_Component
    {
        public MeshCurvatureAroundEdgesComponent()
          : base("Mesh Curvature Edges", "CurvatureEdge",
              "Evaluate a rought estimate of curvature on the extremities of edges and on the sides, it " +
              "\n uses Normals at extremities and faces normals for the sides"
              , "Nautilus", "MeshCalc")
        { }
        /// <summary>
        /// Unitize defaults to true, so values are rescaled unless the user turns it off.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary; protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Unitize", "U", "If true values will be unitized", GH_ParamAccess.item,true);

        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("C Ext", "CEe", "Curvature on extremities", GH_ParamAccess.list);
            pManager.AddNumberParameter("C Lat", "CLe", "Lateral Curvature", GH_ParamAccess.list);
            pManager.AddLineParameter("Edges", "Le", "Edges represented as lines (hidden)", GH_ParamAccess.list);
            // Hides the viewport preview of the third output, the edge lines.
            pManager.HideParameter(2);

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // Without a mesh the solve ends with no outputs set.
            if (!DA.GetData(0, ref mesh)) { return; }
            bool unitize = true;
            DA.GetData(1, ref unitize);

            var curvatureExt = ELDEREX.MeshToolsMeasure.GetCurvatureOnEndOfEdges(mesh);
            var curvatureLat = ELDEREX.MeshToolsMeasure.GetCurvatureOnLateralEdges(mesh);
            if (unitize)
            {
                curvatureExt = ELDEREX.MathTools.Scale(curvatureExt, 0.0, 1.0);
                curvatureLat = ELDEREX.MathTools.Scale(curvatureLat, 0.0, 1.0);
            }
            DA.SetDataList(0, curvatureExt);
            DA.SetDataList(1, curvatureLat);

            // edges as lines
            List<Line> edgesL = new List<Line>();
            // Lines are added in topology edge index order, so line i is edge i.
            for (int i = 0; i < mesh.TopologyEdges.Count; i++)
            {
                edgesL.Add(mesh.TopologyEdges.EdgeLine(i));
            }
            DA.SetDataList(2, edgesL);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshCurvatureAroundEdge;

        public override Guid ComponentGuid => new Guid("AAB371FA-3F25-4F03-A0BD-5DF176598850");
    }

}

/*
 * Compares two meshes of matching topology, a source (often 3D) and a target (often flattened),
 * and reports how their edges and faces changed. SolveInstance reads both meshes and passes them,
 * in the same from/to order, to MeshToolsMeasure.ComputeEdgesDeformations and
 * ComputeFacesDeformations. It then writes the returned arrays and the face-based area ratio to
 * five outputs, whose positions the SetData calls at the end must match.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;


namespace Nautilus.MeshCalc
{
    public class MeshMeasureDeformationComponent : GH_Component
    {

        public MeshMeasureDeformationComponent() : base("Mesh Measure Deformation",
                                                 "Nickname",
                                                 "Measure edges and faces deformation between 2 meshes having the same topology Mesh From has to be transformed to Mesh To, mainly used for measuring deformation after flattening",
                                                 "Nautilus",
                                                 "MeshCalc")
        {
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh From", "mFrom", "Mesh From, usually in 3D", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh To", "mTo", "Mesh To, usually in 2D and on XY plane", GH_ParamAccess.item);


        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output positions 0 to 4 registered here are the indices used by SetDataList and
            // SetData at the end of SolveInstance. Reordering or inserting outputs means updating
            // those indices too.
            pManager.AddNumberParameter("Edges Deformation", "Def_v", "Deformation ratio of edges", GH_ParamAccess.list);
            pManager.AddNumberParameter(" X edges", "xDef_v", "Deformations of edges along X", GH_ParamAccess.list);
            pManager.AddNumberParameter(" Y edges", "yDef_v", "", GH_ParamAccess.list);
            pManager.AddNumberParameter("Faces Deformation", "Def_v", "Ratio", GH_ParamAccess.list);
            pManager.AddNumberParameter("Area Ration", "ratio", "Ratio of Mesh2d.Area/Mesh3d.Area", GH_ParamAccess.item);


        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            Mesh m1 = null;
            // Both meshes are required. If either input holds no data, the component returns
            // without setting any output.
            if (!DA.GetData(0, ref m1)) { return; }

            Mesh m2 = null;
            if (!DA.GetData(1, ref m2)) { return; }



            double[] edgeDef;
            double[] xEdges;
            double[] yEdges;
            double ratio2dby3d;
            // Argument order follows the inputs: m1 is Mesh From and m2 is Mesh To.
            MeshToolsMeasure.ComputeEdgesDeformations(m1, m2, out edgeDef, out xEdges, out yEdges, out ratio2dby3d);

            double[] faceDef;
            double ratio;
            // The face pass supplies both the per-face values and the single ratio written to
            // output 4.
            MeshToolsMeasure.ComputeFacesDeformations(m1, m2, out faceDef, out ratio);



            DA.SetDataList(0, edgeDef);
            DA.SetDataList(1, xEdges);
            DA.SetDataList(2, yEdges);
            DA.SetDataList(3, faceDef);
            // Output 4 was registered with item access, so it gets one number through SetData,
            // while the other four take lists.
            DA.SetData(4, ratio);


        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshDeformationMeasure;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("692DB761-DBCB-4BB5-9BDB-BD4F3860B357"); }
        }
    }
}

/*
 * Builds meshed ellipsoids from curves and can project them onto an optional mesh. Each curve is
 * converted to a polyline with the precision value as tolerance. Curves that fail conversion are
 * skipped. The surviving polylines, the mesh and the sizing and deformation options go to
 * MeshTools.EllipsoidFromPolylinesOnMesh, whose list of meshes is output as is.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class EllipsoidFromPolylineComponent : GH_Component
    {
        public EllipsoidFromPolylineComponent()
          : base("Ellipsoid from Polyline", "Ellipsoid", "Make ellipsoids from polylines, project them on a mesh", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves that will transformed to polylines, points of polylines will be used to calculate a bounding ellipse and then an ellipsoid", GH_ParamAccess.list);
            pManager.AddMeshParameter("Mesh", "M", "Mesh",GH_ParamAccess.item);
            pManager.AddNumberParameter("HeightRatio", "R", "Ratio of height relative to the minimum radius of ellipsoid", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Scale","S", "Global scale of ellipsoid, deault 1", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Precision","P", "Precision will give the number of triangles on each ellipsoid, default value of 0.1", GH_ParamAccess.item, 0.1);
            pManager.AddBooleanParameter("Deform","D", "If true, ellipsoid will be deformed on mesh", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("FollowX", "F", "If true and deform to true, ellipsoid will just be deformed on main axis of ellipsoid", GH_ParamAccess.item, false);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Ellipsoids", "M", "Meshed ellipsoids", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence check only posts an error message; execution carries on and the
            // remaining steps still run.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<Curve> curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;

            Mesh m = null;
            // The mesh input is optional, so m can stay null here and is passed on as null to the
            // ellipsoid builder.
            DA.GetData(1, ref m);

            double heightRatio = 1.0;
            DA.GetData(2, ref heightRatio);

            double scale = 1.0;
            DA.GetData(3, ref scale);

            double precision = 0.1;
            DA.GetData(4, ref precision);

            bool deform = false;
            DA.GetData(5, ref deform);

            bool forceXOnlyDeform = false;
            // FollowX is read and passed along regardless of Deform; its description ties its
            // effect to Deform being true.
            DA.GetData(6, ref forceXOnlyDeform);

            List<Polyline> polylines = new List<Polyline>();
            foreach(Curve curve in curves)
            {
                Polyline polyline = null;
                // The same precision value serves both as conversion tolerance here and as the
                // mesh precision argument below, so changing it affects both steps.
                double tol = precision;
                // Curves whose conversion fails are dropped without a message, so the output list
                // can be shorter than the curve list and its indices need not match the input
                // curves.
                if (CurveTools.ConvertCurveToPolyline(curve,tol,out polyline))
                    polylines.Add(polyline);
            }
            List<Mesh> ellipsoids = MeshTools.EllipsoidFromPolylinesOnMesh(polylines, m, heightRatio, scale, precision, deform, forceXOnlyDeform);

            DA.SetDataList(0, ellipsoids);
        }

        protected override Bitmap Icon => Resources.EllipsoidFromPolylineComponent;

        public override Guid ComponentGuid => new Guid("9DA45D52-0BBA-42EC-8BC1-8542666384B2");
    }
}

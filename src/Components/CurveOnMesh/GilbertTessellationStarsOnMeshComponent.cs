/*
 * Grasshopper component that reads a mesh, start points and one rotation count, length, seed and
 * tolerance, and returns the curves built by
 * GilbertTessellation.GilbertTessellationGeodesicOnMesh. It has no direction or angle inputs, so
 * all points share the same settings.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class GilbertTessellationStarsOnMeshComponent : GH_Component
    {
        public GilbertTessellationStarsOnMeshComponent()
            : base(
                  "Gilbert Tessellation Stars On Mesh", 
                  "GTSM",
                  "Make Gilbert Tesselations starting at points and irradiating in multiple directions",  
                  "Nautilus", 
                  "CurveOnMesh")
        { }

        /// <summary>
        /// Tertiary exposure puts it in the third group of the tab.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

      
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Points on mesh", GH_ParamAccess.list);
            // This is an item, not a list, so every point uses one rotation count.
            pManager.AddIntegerParameter("nRotations", "nRot", "Number of rotation", GH_ParamAccess.item, 5);
            pManager.AddNumberParameter("Length", "D", "Length of geodesic on mesh", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves cutted", GH_ParamAccess.list);
        }

       
        /// <summary>
        /// The indices read below follow the registration order: 0 mesh, 1 points, 2 rotations, 3
        /// length, 4 seed, 5 tolerance.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int licenceLevel = ELDEREX.SingletonLicence.Instance.GetLicenceLevel();
            // A licence level below 1 only raises an error message; the solve still runs.
            if (licenceLevel < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            Mesh mesh = null;            
            // A missing mesh ends the solve with no output.
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }

            List<Point3d> lst_points = new List<Point3d>();
            lst_points.Clear();
            // An empty or missing point list also ends the solve before the tessellation is
            // called.
            if (!DA.GetDataList(1, lst_points))
            {
                return;
            }

            int numberOfRotations = 5;
            DA.GetData(2, ref numberOfRotations);

            double maxL = 1.0;
            DA.GetData(3, ref maxL);

            int iseed = 1;
            DA.GetData(4, ref iseed);

            double tol = 0.01;
            DA.GetData(5, ref tol);
        

            // The result is already a flat list of curves, so it is set directly, with no
            // flattening step.
            List<Rhino.Geometry.Curve> lstResult = GilbertTessellation.GilbertTessellationGeodesicOnMesh(mesh, lst_points, numberOfRotations, maxL, iseed, tol);
            DA.SetDataList(0, lstResult);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.GilbertTessellationStarsOnMeshComponent;
            }
        }

        public override Guid ComponentGuid
        {
            // Keep this GUID fixed so saved definitions keep resolving to this component.
            get { return new Guid("EF6267AD-C049-4753-BC48-6E0727F7006C"); }
        }
    }
}

/*
 * Grasshopper component that reads a mesh, start points and per-point fan settings, then passes
 * them to GilbertTessellation.GilbertTessellationGeodesicOnMeshFan to grow geodesic curves on the
 * mesh. SolveInstance reads the inputs in a fixed order. An angle list is converted to radians
 * when its parameter is set to degrees, and each per-point list is then passed to
 * Tools.FillListRepeat with the point count and a default. When no directions are wired, seeded
 * random directions are generated, so the seed has to be read before that step. The nested result
 * is flattened into one curve list.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class GilbertTessellationFansOnMeshComponent : GH_Component
    {
        public GilbertTessellationFansOnMeshComponent()
            : base(
                  "Gilbert Tessellation Fans On Mesh",
                  "GTFM",
                  "Make Gilbert Tesselations Fans starting at points and irradiating in multiple directions",
                  "Nautilus",
                  "CurveOnMesh")
        { }

        /// <summary>
        /// Tertiary exposure places the component in the third group of its panel tab.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

      
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Points on mesh", GH_ParamAccess.list);
            // Directions are optional; when none arrive, SolveInstance builds random ones from the
            // seed instead.
            int iiDir = pManager.AddVectorParameter("Vectors", "V", "Directions on mesh", GH_ParamAccess.list);
            pManager[iiDir].Optional = true;
            // Angle defaults are given in radians; the parameter's degree setting only changes how
            // entered values are read, and SolveInstance converts them back.
            int iiMinA = pManager.AddAngleParameter("MinAngle", "Min", "Min Angle", GH_ParamAccess.list, -Math.PI / 2.0);
            pManager[iiMinA].Optional = true;
            int iiMaxA = pManager.AddAngleParameter("MaxAngle", "Max", "Max Angle", GH_ParamAccess.list, Math.PI / 2.0);
            pManager[iiMaxA].Optional = true;
            int iinRot = pManager.AddIntegerParameter("nRotations", "nRot", "Number of rotation [1 to 100]", GH_ParamAccess.list, 5); pManager[iinRot].Optional = true;
            int iiLength = pManager.AddNumberParameter("Length", "D", "Length of geodesic on mesh", GH_ParamAccess.item, 1.0);
            pManager[iiLength].Optional = true;
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves cutted", GH_ParamAccess.list);
        }

 
        /// <summary>
        /// The indices read below must match the registration order: 0 mesh, 1 points, 2 vectors, 3
        /// and 4 angles, 5 rotations, 6 length, 7 seed, 8 tolerance.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A licence level below 1 only adds an error message; the solve does not return here
            // and carries on.
            int licenceLevel = ELDEREX.SingletonLicence.Instance.GetLicenceLevel();
            if (licenceLevel < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            Mesh mesh = null;
            // Without a mesh or at least one point there is nothing to grow from, so the solve
            // ends with no output.
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }

            List<Point3d> lst_points = new List<Point3d>();
            lst_points.Clear();
            if (!DA.GetDataList(1, lst_points))
            {
                return;
            }
            // n, the number of start points, is the length handed to FillListRepeat for every
            // per-point list below.
            int n = lst_points.Count;

            List<double> lst_minAngles = new List<double>();
            List<double> lst_maxAngles = new List<double>();
            lst_minAngles.Clear();
            lst_maxAngles.Clear();


            DA.GetDataList(3, lst_minAngles);
            // Angle inputs are number parameters, and when UseDegrees is on their values arrive in
            // degrees and are converted here, for example 90 becomes π/2 ≈ 1.5708.
            Grasshopper.Kernel.Parameters.Param_Number pmin_type = Params.Input[3] as Grasshopper.Kernel.Parameters.Param_Number;
            bool isMinDegrees = pmin_type.UseDegrees;
            if (isMinDegrees)
            {
                List<double> lst_MinAngles_rad = new List<double>();
                foreach (double angle in lst_minAngles)
                {
                    lst_MinAngles_rad.Add(Rhino.RhinoMath.ToRadians(angle));
                }
                lst_minAngles = lst_MinAngles_rad;
            }
            // Filling happens after the conversion, so the radian default -π/2 is never run
            // through ToRadians.
            lst_minAngles = Tools.FillListRepeat(lst_minAngles, n, -Math.PI / 2.0);

            lst_maxAngles.Clear();
            DA.GetDataList(4, lst_maxAngles);
            Grasshopper.Kernel.Parameters.Param_Number pmax_type = Params.Input[4] as Grasshopper.Kernel.Parameters.Param_Number;
            bool isMaxDegrees = pmax_type.UseDegrees;
            if (isMaxDegrees)
            {
                List<double> lst_maxAngles_rad = new List<double>();
                foreach (double angle in lst_maxAngles)
                {
                    lst_maxAngles_rad.Add(Rhino.RhinoMath.ToRadians(angle));
                }
                lst_maxAngles = lst_maxAngles_rad;
            }
            lst_maxAngles = Tools.FillListRepeat(lst_maxAngles, n, Math.PI / 2.0);


            List<int> lst_nRotations = new List<int>();
            lst_nRotations.Clear();
            DA.GetDataList(5, lst_nRotations);
            // Rotation counts get the same fill, with the same default of 5 used at registration.
            lst_nRotations = Tools.FillListRepeat(lst_nRotations, n, 5);

            double maxL = 1.0;
            DA.GetData(6, ref maxL);

            int iseed = 1;
            DA.GetData(7, ref iseed);

            List<Rhino.Geometry.Vector3d> lst_Dirs = new List<Rhino.Geometry.Vector3d>();
            // The seed is read above this point because this fallback needs it.
            if (DA.GetDataList(2, lst_Dirs) == false) 
            {
                // Seeding Random with iseed makes the generated directions repeat for the same
                // seed, mesh and points.
                lst_Dirs = MeshTools.RandomVectorsOnMesh(mesh, lst_points, new Random(iseed));
            }

            double tol = 0.01;
            DA.GetData(8, ref tol);

            // The same seed also goes to the tessellation, together with the radian angle lists
            // and the rotation counts filled above.
            List<List<Rhino.Geometry.Curve>> lstResult = GilbertTessellation.GilbertTessellationGeodesicOnMeshFan(mesh, lst_points, lst_Dirs, lst_minAngles, lst_maxAngles, lst_nRotations, maxL, iseed, tol);
            // SelectMany joins the inner lists in order, so the output is one flat list and the
            // grouping of curves per point is lost.
            DA.SetDataList(0, System.Linq.Enumerable.SelectMany(lstResult, l => l));
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.GilbertTessellationFansOnMeshComponent;
            }
        }

        /// <summary>
        /// This GUID identifies the component in saved definitions; changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("A2894DFA-C88E-4DEE-9141-F3DCDEBB8CA1"); }
        }
    }
}

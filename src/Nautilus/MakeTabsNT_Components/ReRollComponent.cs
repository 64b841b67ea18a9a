/*
 * Grasshopper component that rebuilds a 3D mesh from 2D border and hole curves drawn on a
 * flattened copy of that mesh. A MeshFlatten pairs the original mesh with the flattened one, and
 * its curve-to-mesh method maps the 2D layout back onto the 3D shape to produce a single output
 * mesh. The licence level hides the component when it is created and adds an error message at
 * solve time, but the solve still runs and sets the output.
 */
using Grasshopper.Kernel;
using Grasshopper.Rhinoceros;
using ELDEREX;
using ELDEREX.MakeSlice;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus
{
    public class ReRollComponent : GH_Component
    {
        public ReRollComponent()
          : base("ReRoll objects onto a 3d mesh", "ReRoll",
              "Make a 3d mesh using 2d curves borders and holes placed on the unrolled mesh",
              "Nautilus", "Make")
        {
            // The test uses the absolute value of the level, so only a level whose magnitude is
            // below 1 hides the component.
            if (Math.Abs(SingletonLicence.Instance.GetLicenceLevel()) < 1)
            {
                Hidden = true;
            }

        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("MeshFrom", "Mfrom", "3d initial mesh", GH_ParamAccess.item);
            pManager.AddMeshParameter("MeshFlattened", "Mflat", "2d flattened/unrolled mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Borders", "B", "Curves representing borders of the 2D mesh", GH_ParamAccess.list);
            pManager.AddCurveParameter("Holes", "H", "Curves representing holes on the 2D mesh", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance ", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Max Distance", "D", "Maximum distance from the border of the mesh", GH_ParamAccess.item, 1000);
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Meshes", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                // This only reports reduced output; execution continues below.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }


            Mesh MeshFrom = null; if (!DA.GetData(0, ref MeshFrom)) return;
            Mesh MeshFlattened = null; if (!DA.GetData(1, ref MeshFlattened)) return;
            // Borders and holes are optional, so a failed read falls back to an empty list instead
            // of stopping the solve.
            List<Curve> curves = new List<Curve>(); if (!DA.GetDataList(2, curves)) curves = new List<Curve>();
            List<Curve> holes = new List<Curve>(); if (!DA.GetDataList(3, holes)) holes = new List<Curve>();
            double tol = 0.1; DA.GetData(4, ref tol);
            double distance_tol = 1000; DA.GetData(5, ref distance_tol);
            // Neither value comes from an input. With type fixed at 1, the first branch below
            // runs, and it is the call that also receives the Max Distance value.
            bool verbose = true;
            int type = 1;

            MeshFlatten mf = new MeshFlatten(MeshFrom, MeshFlattened);
            if (type != 0)
            {


                // Arguments are borders, holes, maximum distance, tolerance and the verbose flag,
                // in that order.
                DA.SetData(0, mf.MakeMeshWith2dCurvesNoFaceUse(curves, holes, distance_tol, tol, verbose));
            }
            else
            {
                DA.SetData(0, mf.MakeMeshWith2dCurves(curves, holes, tol, verbose));
            }

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ReRollComponent;

        public override Guid ComponentGuid => new Guid("41F94B0E-20CE-40A0-AA5B-32F6C2705196");
    }
}

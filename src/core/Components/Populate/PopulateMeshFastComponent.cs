/*
 * Scatters n points over a mesh with a seed, choosing between MeshTools.MeshPopulateExact and
 * MeshTools.MeshPopulateFast by comparing n with five times the mesh's face count.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties;
using ELDEREX;

namespace Nautilus
{
    public class PopulateMeshFastComponent : GH_Component
    {
        public PopulateMeshFastComponent()
            : base("Populate Mesh Randomly", "FastPopRnd",
                "Populate a mesh randomly with points",
                "Nautilus", "Populate")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh to populate", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of Points", "N", "Number of points on the mesh, if number is less that 5 * the number of face algorithm change", GH_ParamAccess.item, 1000);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points in the box", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Mesh target 
            Mesh target = null;
            // Without a mesh the solve stops here, before target.Faces is read below.
            if (!DA.GetData(0, ref target))
                return;

            //Number of points
            int n = 1000;
            DA.GetData(1, ref n);

            //Random number
            int seed = 1;
            // The seed is passed to whichever of the two branches runs.
            DA.GetData(2, ref seed);

            // The threshold is five points per face. A 300-face mesh gives 1500, so n = 1000 goes
            // to MeshPopulateExact and n = 2000 goes to MeshPopulateFast. An n of exactly 1500
            // also takes the fast branch.
            if (n < target.Faces.Count * 5)
            {
                DA.SetDataList(0, MeshTools.MeshPopulateExact(target, n, seed));
            }
            else
            {
                DA.SetDataList(0, MeshTools.MeshPopulateFast(target, n, seed));
            }
        }

        protected override Bitmap Icon => Resources.PopulateMeshComponent;
        public override Guid ComponentGuid => new Guid("{2F33A012-8629-4A6E-8556-BC6B6417D27B}");
    }
}

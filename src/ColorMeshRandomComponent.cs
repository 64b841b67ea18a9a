/*
 * Grasshopper component that reads a mesh, a Unit flag and an integer seed, then hands all three
 * to MeshTools.ColorMeshVertexRandom and outputs the mesh it returns. Any randomness and colour
 * rules live in that call. This class only gathers the inputs, applies defaults and stops early
 * when no mesh arrives.
 */
using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class ColorMeshRandomComponent : GH_Component
    {
        public ColorMeshRandomComponent()
          : base("Color Mesh Vertices Random", "CMRnd",
              "Color randomly the vertices of the mesh",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshRandomComponent;

        public override Guid ComponentGuid => new Guid("4BBC034B-2BE1-453F-839A-7DDD6BA4EB0C");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager iManager)
        {
            iManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // The R+G+B = 255 rule in the description is not applied here; the flag is only
            // forwarded.
            iManager.AddBooleanParameter("Unit", "U", "If true, sum of color will be R+G+B = 255", GH_ParamAccess.item, true);
            // Reusing a seed value passes the same arguments to the coloring call again.
            iManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager oManager)
        {
            oManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh im = null;
            // No mesh means no output for this iteration.
            if (!DA.GetData(0, ref im)) return;
            bool unit = true;
            // Each local default matches its registered default, so the result is the same whether
            // the value comes from the wire or from the fallback.
            DA.GetData(1, ref unit);
            int s = 1;
            DA.GetData(2, ref s);
            DA.SetData(0, ELDEREX.MeshTools.ColorMeshVertexRandom(im, unit, s));
        }
    }
}

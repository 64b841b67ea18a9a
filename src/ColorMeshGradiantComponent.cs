/*
 * Grasshopper component that reads a mesh and a stripe count, passes both unchanged to
 * MeshTools.ColorMeshvertexGradiant and sends the mesh it returns to the single output. No
 * checking or clamping of N happens here, so any range rules for the stripe count belong to that
 * call.
 */
using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class ColorMeshGradiantComponent : GH_Component
    {
        public ColorMeshGradiantComponent()
          : base("Color Mesh Vertices with Gradient", "ColorMeshGradient",
              "Color vertices of a mesh with a Gradient",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshGradiantComponent;

        public override Guid ComponentGuid => new Guid("43E7DA2B-C254-472F-A14A-E04E61A1EE08");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager iManager)
        {
            iManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // The default of 1 is what the component supplies when nothing is wired to N.
            iManager.AddIntegerParameter("N", "N", "Number of stripes", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager oManager)
        {
            oManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh im = null;
            // Without a mesh the solve ends early and the output stays empty for this iteration.
            if (!DA.GetData(0, ref im)) return;
            int N = 1;
            // The return value is ignored: if no value arrives, N keeps the local 1, which matches
            // the registered default.
            DA.GetData(1, ref N);
            DA.SetData(0, ELDEREX.MeshTools.ColorMeshvertexGradiant(im, N));
        }
    }
}

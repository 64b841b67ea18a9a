/*
 * Grasshopper component that reads a mesh, a numeric limit and an integer seed, then forwards them
 * to MeshTools.ColorMeshVertexForReactionDiffusion and outputs the mesh that call returns. The
 * meaning and valid range of Limit are decided by that call, since nothing here checks or clamps
 * it.
 */
using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class ColorMeshReactionDiffusionComponent : GH_Component
    {
        public ColorMeshReactionDiffusionComponent()
          : base("Color Mesh Reaction Diffusion", "CMRD",
              "Color the vertices of a mesh in order to be used by reaction diffusion",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Shares its icon resource with ColorMeshRandomComponent, so both look alike on the panel.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshRandomComponent;

        public override Guid ComponentGuid => new Guid("88F555D0-A34D-4034-870F-5140B3215D1A");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager iManager)
        {
            iManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            // The default of 0.1 is used when nothing is wired to Limit.
            iManager.AddNumberParameter("Limit", "L", "Limit", GH_ParamAccess.item, 0.1);
            iManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager oManager)
        {
            oManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh im = null;
            // Without a mesh the solve stops and leaves the output empty.
            if (!DA.GetData(0, ref im)) return;
            double limit = 0.1;
            // The locals mirror the registered defaults, so ignoring the GetData results does not
            // change the values passed on.
            DA.GetData(1, ref limit);
            int seed = 1;
            DA.GetData(2, ref seed);
            DA.SetData(0, ELDEREX.MeshTools.ColorMeshVertexForReactionDiffusion(im, limit, seed));
        }
    }
}

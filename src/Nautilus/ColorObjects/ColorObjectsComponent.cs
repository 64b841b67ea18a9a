/*
 * Grasshopper component that turns a list of geometry into meshes and gives them random system
 * colors. SolveInstance reads the objects, a radius and a seed. It passes the objects and radius
 * to MeshTools.IGH_geometryToMeshes, then passes the resulting meshes and the seed to
 * MeshTools.ColorMeshesRandomlySystemColor, whose result is the only output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Nautilus
{
    public class ColorObjectsComponent : GH_Component
    {
        public ColorObjectsComponent()
                    : base("Color Objects", "ColorObjects",
          "Color Objects with Random System Colors, output objects are viewed as meshes",
          "Nautilus", "ImageColors")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be colored", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius", "R", "Radius that will be used for objects like points and curves", GH_ParamAccess.item, 0.1);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored meshes", "M", "Colored meshes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<IGH_GeometricGoo> goos = new List<IGH_GeometricGoo>();
            // An empty or missing object list ends the solve here and sets no output.
            if (!DA.GetDataList(0, goos)) return;
            // Radius and seed keep their defaults of 0.1 and 1 when GetData finds nothing, so
            // these reads need no check.
            double rad = 0.1;
            DA.GetData(1, ref rad);
            int seed = 1;
            DA.GetData(2, ref seed);
            // The radius is passed to the conversion untouched. Any use of it for points and
            // curves happens inside MeshTools.
            var meshes = ELDEREX.MeshTools.IGH_geometryToMeshes(goos, rad);
            // The seed goes straight to the coloring routine, and all color choice happens there.
            DA.SetDataList(0, ELDEREX.MeshTools.ColorMeshesRandomlySystemColor(meshes, seed));
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ColorObjectsComponent; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("7D39B339-968E-41C9-9695-8C53BD8ABDF5"); }
        }
    }
}

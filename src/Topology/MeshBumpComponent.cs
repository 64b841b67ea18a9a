/*
 * Moves mesh vertices by per-vertex values, passing the mesh, weight list and a min and max bump
 * value to MeshTools.BumpMesh. Its returned mesh is output directly. A missing mesh or weight list
 * ends the solve with nothing set.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Nautilus
{
    public class MeshBumpComponent : GH_Component
    {
        public MeshBumpComponent()
          : base("Mesh Bump", "MeshBump", "Move each vertex of a mesh according to the value on each vertex", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights on Vertices", "Wv", "Values on each vertex, values will be remapped to [Min Max] defined on the 2 others parameters", GH_ParamAccess.list);
            pManager.AddNumberParameter("MinBump", "Min", "Min bump value", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("MaxBump", "Max", "Max bump value", GH_ParamAccess.item, 1.0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;

            List<double> weights = new List<double>();
            // The weight count is not checked against the vertex count here; the list goes to
            // BumpMesh as received.
            if (!DA.GetDataList(1, weights)) return;

            double min = 0;
            // Min and max start at 0 locally, but the registered defaults of 0 and 1 are written
            // in by GetData when nothing is wired.
            DA.GetData(2, ref min);

            double max = 0;
            DA.GetData(3, ref max);

            // The output is whatever BumpMesh returns, with no further check before it is set.
            DA.SetData(0, MeshTools.BumpMesh(m, weights, min, max));
        }

        protected override Bitmap Icon => Resources.MeshBumpComponent;

        public override Guid ComponentGuid => new Guid("49751340-FD10-4ACB-987E-0F0BDCD30F24");
    }
}

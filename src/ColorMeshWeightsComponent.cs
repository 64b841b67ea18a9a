/*
 * Grasshopper component that colours mesh vertices from up to three optional weight lists, one
 * each for red, green and blue. When exactly one list has values it is reused for all three
 * channels, which gives grey tones. Each list is then passed with the vertex count and 0.5 to
 * Tools.FillListRepeatLast. The three results go to MeshTools.ColorMeshList, whose mesh becomes
 * the output. With no weights at all nothing is output.
 */
using System;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class ColorMeshWeightsComponent : GH_Component
    {
        public ColorMeshWeightsComponent()
          : base("Color Mesh Weights", "ColorMesh",
              "Color a mesh with a weights associated to the vertices. If just one list, it will be black and white",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ColorMeshWeightsComponent;

        public override Guid ComponentGuid => new Guid("601129EE-0FD6-4C63-A83B-37C2C0DF9809");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            int id1 = pManager.AddNumberParameter("WeightR", "R", "List of weights that will be associated to red", GH_ParamAccess.list);
            int id2 = pManager.AddNumberParameter("WeightG", "G", "List of weights that will be associated to green", GH_ParamAccess.list);
            int id3 = pManager.AddNumberParameter("WeightB", "B", "List of weights that will be associated to blue", GH_ParamAccess.list);
            // Each channel list is optional, so any subset can be wired, including none.
            pManager[id1].Optional = true;
            pManager[id2].Optional = true;
            pManager[id3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;
            System.Collections.Generic.List<double> r = new System.Collections.Generic.List<double>();
            // The GetDataList results are ignored; an unwired channel just leaves its list empty.
            DA.GetDataList(1, r);
            System.Collections.Generic.List<double> g = new System.Collections.Generic.List<double>();
            DA.GetDataList(2, g);
            System.Collections.Generic.List<double> b = new System.Collections.Generic.List<double>();
            DA.GetDataList(3, b);
            // Read once and used as the target length for every channel list passed on.
            int vertexCount = m.Vertices.Count;
            if (r != null || g != null || b != null)
            {
                // With all three lists empty, the solve ends without setting the output.
                if (r.Count > 0 || g.Count > 0 || b.Count > 0)
                {
                    // lcount is the number of channels with at least one weight, from 1 to 3
                    // inside this branch.
                    int lcount = 0;
                    if (r.Count > 0) { lcount++; }
                    if (g.Count > 0) { lcount++; }
                    if (b.Count > 0) { lcount++; }
                    // Only the single-list case is mirrored. With two lists wired, the third stays
                    // empty and goes to FillListRepeatLast as is, along with the 0.5 argument.
                    if (lcount == 1)
                    {
                        // The channels become the same List instance, so each vertex gets equal R,
                        // G and B weights. For example, r = {0, 1} with g and b empty makes all
                        // three {0, 1}.
                        if (r.Count > 0) { g = r; b = r; }
                        else if (g.Count > 0) { r = g; b = g; }
                        else { g = b; r = b; }
                    }
                    // Each channel is passed through FillListRepeatLast with vertexCount and 0.5
                    // before ColorMeshList combines them, so lists of different lengths never
                    // reach it unchanged.
                    DA.SetData(0, ELDEREX.MeshTools.ColorMeshList(m, ELDEREX.Tools.FillListRepeatLast(r, vertexCount, 0.5), ELDEREX.Tools.FillListRepeatLast(g, vertexCount, 0.5), ELDEREX.Tools.FillListRepeatLast(b, vertexCount, 0.5)));
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.GUI.Canvas;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using ELDEREX;
using static Rhino.Render.TextureGraphInfo;
using Grasshopper.GUI.HTML;

namespace Nautilus
{
    /// <summary>
    /// 
    /// This script is about Explorring Valleys and Ridges
    /// 
    /// There was my own version (MeshValleyComponent) now this one c++, port to C# by ChatGPT.
    /// And every my same mistakes
    /// 
    /// Details about C++Port
    /// 1. Blender? I assumed Z as the up vector,  and Vertex Weights are using Z coordinates, simpler in 
    /// the case we use Save Mode, because we will only use identifier of Vertex in Rhino. It makes 
    /// things simpler but very limited in features. if we need to known on which curve Vertex is, 
    /// we need to fetch coordinates using Mesh.Vertex[index of point]
    /// 2. Structure in C# use List,not Array, List in this case are always consistents.
    /// 
    /// </summary>
    public class MeshValleysRidgesComponent : GH_Component
    {
        public MeshValleysRidgesComponent()
          : base("Mesh Valleys and Ridges", "ValleysRidges",
            "Find the Valleys and Ridges for a mesh, by default Z is used as weight on vertex", "Nautilus", "MeshCalc")
        {}
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "A Weight for each vertex of the mesh, if not it will be the Z", GH_ParamAccess.list);
            // The weights input is optional so the component can run on the mesh alone.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Valleys", "V", "Valleys as lines", GH_ParamAccess.list);
            pManager.AddLineParameter("Ridges", "R", "Ridges as lines", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // params reading 

            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }

            List<double> Weights = new List<double>();
            DA.GetDataList(1, Weights);

            // A fixed, very small tolerance is handed to MeshCutter; no input changes it.
            double tolerance = 0.000000001;
            MeshCutter mCC = new MeshCutter(mesh, tolerance);

            // Weights are applied only when there is exactly one per vertex. Any other count,
            // including an empty list, is ignored without a message, and the default weighting is
            // kept.
            if (Weights.Count == mesh.Vertices.Count)
            {
                mCC.SetWeightsOnMesh(Weights, false);
            }

            // Item1 feeds the Valleys output and Item2 feeds the Ridges output, so this pairing
            // must match the output order.
            var ridgesValleys= mCC.GetValleysAndRidges();

            // Output, valleys and ridges as lines
            DA.SetDataList(0, ridgesValleys.Item1);
            DA.SetDataList(1, ridgesValleys.Item2);

        }
     

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ValleysRidgesComponent;

        public override Guid ComponentGuid => new Guid("1373D2A9-5C3C-4B49-A4DF-9E4AD2FD33FF");
    }
}

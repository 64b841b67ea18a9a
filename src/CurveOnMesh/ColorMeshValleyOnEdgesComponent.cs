using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System.Linq;

namespace Nautilus.CurveOnMesh
{
    /// <summary>
    /// Class ColorMeshValleyOnEdgesComponent
    /// </summary>
    public class ColorMeshValleyOnEdgesComponent : GH_Component
    {
        // private variables
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the "ColorMeshValleyOnEdgesComponent" class.
        /// </summary>
        public ColorMeshValleyOnEdgesComponent()
          : base("Color Mesh Valley On Edges Component", "ColorMeshValleyOnEdges",
              "Description",
              "Nautilus", "xTest")
        {
        }

        /// <summary>
        /// Note if this component must be exposed
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.tertiary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddBooleanParameter("UseEdge", "Be", "For each edge if true, the edge middle will be a Valley", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Negate", "N", "if true will negate all the values in BE", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Method", "M", "Method to divide 0 (quad and points added on center), 1 (triangle and points added on center) or 2 (triangles loop subdivision)", GH_ParamAccess.item, 0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Subdivided colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "1 or 0 for each vertex of mesh", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // The mesh is required. Without it the component stops here and every output stays
            // empty.
            if (!DA.GetData(0, ref mesh)) return;

            List<bool> lst_TF = new List<bool>();
            // One boolean is needed per topology edge. If the list is missing, nothing is
            // computed.
            if (!DA.GetDataList(1, lst_TF)) return;

            // Both fields must be set before the InputTools calls below, which receive them by
            // reference.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int input_number = 2;
            bool negate = false;
            // InputTools.ToggleButton is called only while nothing is wired into the Negate input.
            if (Component.Params.Input[input_number].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, input_number, 11, negate);
            // This is read after the helper call, so the value now on the input is used. It stays
            // false if nothing is read.
            DA.GetData(2, ref negate);

            int method = 0;
            // The three labels are listed in the same order as method values 0, 1 and 2 in the
            // input description. The value itself is not range-checked here and goes unchanged to
            // SubdivideMeshOnEdges.
            input_number = 3;
            if (Component.Params.Input[input_number].SourceCount == 0) 
                InputTools.List(ref Component, ref GrasshopperDocument, input_number, 11,
                new List<string>() { "Quads and point on center", "Triangles and point on center", "Triangles" });
            DA.GetData(3, ref method);

            // Values map to TopologyEdges by index. For example, a single quad face has 4 topology
            // edges, so exactly 4 booleans are required. Any other count stops with a warning.
            if (mesh.TopologyEdges.Count != lst_TF.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Not the same number of edges and values for edge, there must be " + mesh.TopologyEdges.Count + " values");
                return;
            }
            // This works on a copy, so lst_TF itself is never altered. When negating, the copy is
            // rebuilt with every value inverted.
            List<bool> lst_biz = new List<bool>(lst_TF);
            if (negate)
            {
                lst_biz.Clear();
                foreach (var item in lst_TF)
                {
                    lst_biz.Add(!item);
                }
            }
            MeshTools.SubdivideMeshOnEdges(mesh, lst_biz, out Mesh m, out double[] weights, method);
            var lst_weights = weights.ToList();

            DA.SetData(0, MeshTools.ColorMeshListUnit(m, lst_weights, lst_weights, lst_weights));
            DA.SetDataList(1, weights);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("948087F0-94DC-4B94-83E7-004414B7CC4C"); }
        }
    }
}

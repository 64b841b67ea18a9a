/*
 * Evaluates a scalar field on every vertex of a mesh. It outputs the mesh coloured through a
 * gradient, plus the raw values. The field arrives as a generic object and must cast to
 * Func<Point3d, double>. The gradient is chosen in order of preference. A connected gradient
 * control's own gradient comes first. Next comes gradient data cast from the input. Otherwise
 * greyscale is used when nothing is connected, or earthy brown when the cast fails.
 */
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Nautilus.MeshCalc

{
    public class EvaluateScalarFeldOnMeshComponent : GH_Component
    {
        public EvaluateScalarFeldOnMeshComponent() : base("Scalar Field On Mesh", "SFonMesh", "Put weights on mesh from a Scalar Field (agnostic) Function<Point3d, double>", "Nautilus", "MeshCalc") { }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// These fields are refreshed on each solve from this instance and its owning document.
        /// They are used to look up the object that feeds the gradient input.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddGenericParameter("Scalar Field", "SF", "Scalar Field (agnostic)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weights On Vertex", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int index = 0;

            Mesh mesh = null;
            if(!DA.GetData(index, ref mesh))
            {
                return;
            }

            index = 1;
            IGH_Goo fieldToCast = null;
            if(!DA.GetData(index, ref fieldToCast))
            {
                return;
            }

            // The cast must produce a Func<Point3d, double>; any other payload ends the solve with
            // a warning and no outputs.
            if(!fieldToCast.CastTo(out Func<Point3d, double> field))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Not possible to transform object to Delegate Func<Point3d, double> ");
                return;
            }

            index = 2;
            GH_Gradient mapper = GH_Gradient.GreyScale();
            // With no wire on the gradient input, the greyscale default set just above is kept.
            if(Params.Input[index].Sources.Count > 0)
            {
                bool gradientFromControl = false;
                // Only the first source is inspected, and the lookup goes through its top-level
                // owner. As a result, a wire coming from a gradient control's output resolves to
                // the GH_GradientControl object itself.
                var topSource = Params.Input[index].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                var sourceObject = GrasshopperDocument.FindObject(topSource, true);
                if(sourceObject != null)
                {
                    if(sourceObject is GH_GradientControl)
                    {
                        GH_GradientControl tmpMapper = sourceObject as GH_GradientControl;
                        if(tmpMapper != null && tmpMapper.Gradient != null)
                        {
                            mapper = tmpMapper.Gradient;
                            gradientFromControl = true;
                        }
                    }
                }

                // If the source is not a gradient control, or that control has no gradient, the
                // input's data is read instead.
                if(!gradientFromControl)
                {
                    GH_ObjectWrapper gh_source = null;
                    if(!DA.GetData(index, ref gh_source))
                    {
                        return;
                    }
                    // If the data cannot be cast to a gradient, earthy brown replaces the
                    // greyscale default, which makes the failed cast visible.
                    if(!gh_source.CastTo(ref mapper))
                    {
                        mapper = GH_Gradient.EarthlyBrown();
                    }
                }
            }

            // Each slot matches a vertex index, so the list output lines up with mesh.Vertices.
            // Each Point3f vertex is widened to Point3d when the field is called, once per vertex.
            var vertexWeights = new double[mesh.Vertices.Count];
            for(int v = 0; v < mesh.Vertices.Count; v++)
            {
                vertexWeights[v] = field(mesh.Vertices[v]);
            }

            // The colours are auto-scaled, so the field's own range is mapped onto the gradient
            // rather than a fixed 0..1.
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, vertexWeights, mapper));
            DA.SetDataList(1, vertexWeights);
        }

        protected override System.Drawing.Bitmap Icon => Resources.EvaluateScalarFieldOnMesh;

        public override Guid ComponentGuid => new Guid("F4A9838D-EDD9-44AE-95E7-78DD866A4FC9");
    }
}

/*
 * Measures mesh wall thickness at every vertex and returns a colored mesh, the raw thickness
 * values and circles that picture them. Type 0 uses RhinoCommon's Mesh.ComputeThickness, clamps
 * the values for display and builds one circle per vertex from its normal. Type 1 hands both
 * values and circles to MeshAnalysis.SimpleRayTracingThickness. Coloring uses a default six-stop
 * gradient unless a gradient control, or a value that casts to a gradient, is wired into the last
 * input. Raw and display values are kept in separate arrays, so for type 0 the Thicknesses output
 * is not clamped.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;
using Nautilus.Properties;
using ELDEREX;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class ThicknessAnalysisComponent : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        /// <summary>
        /// Index returned when the gradient input is registered; used later to look up that input's
        /// sources.
        /// </summary>
        private int inputGradient;

        public ThicknessAnalysisComponent() : base("Thickness Analysis", "Thickness",
            "Thickness analysis of a mesh, it uses Rhinocommon tool, a simple ray tracing",
            "Nautilus", "MeshCalc")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, a good triangulated mesh is recommanded", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "T", "Type of evaluation : 0 for Rhino method and use of the 2 thicknesses, 1 for single ray tracing", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Minimum Thickness", "minTh", "Minimum Thickness", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Maximum Thickness", "maxTh", "Maximum Thickness", GH_ParamAccess.item, 1);
            inputGradient=pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default [Red, Yellow, Green, Cyan, Blue, White]", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "Mesh ", "Colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thicknesses", "Th_v", "Thickness per vertex", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "C", "Circles representing the spheres (hidden)", GH_ParamAccess.list);
            pManager.HideParameter(2);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null; if (!DA.GetData(0, ref mesh)) return;

            BoundingBox box = mesh.GetBoundingBox(false);

            // One millionth of the bounding-box diagonal, for example 0.0001 for a diagonal of
            // 100. Only the type 1 ray tracing uses it.
            var maxDistance = box.Diagonal.Length / 1000000;

            Component = this;
            GrasshopperDocument = OnPingDocument();
            int type=0;
            int input = 1;
            if (Component.Params.Input[input].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, input, 11, new List<string>() { "Rhino method", "single ray tracing" });
            DA.GetData(input, ref type);
            double minThickness = 0.1;
            DA.GetData(2, ref minThickness);
            double maxThickness = 1;
            DA.GetData(3, ref maxThickness);

            // Gradient stops paired with the colors below: red at 0, up to blue at 0.999, with
            // white alone at the very top.
            double[] colorThicknessGradient = new double[6] { 0, 0.25, 0.5, 0.750,0.999, 1 };
            Color[] colorGradient = new Color[6] { Color.Red, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.White };
            GH_Gradient gradient = new GH_Gradient(colorThicknessGradient, colorGradient);

            // A gradient control feeding the input is read directly from the document. Any other
            // source is read as a wrapped object and cast, and the default gradient is used when
            // the cast fails.
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                var grd = Params.Input[inputGradient].Sources[0];
                Guid gdGrad = grd.Attributes.GetTopLevel.DocObject.InstanceGuid;
                var doc_object_grad = GrasshopperDocument.FindObject(gdGrad, true);
                if (doc_object_grad != null && doc_object_grad is GH_GradientControl gradControl2 && gradControl2.Gradient != null)
                {
                    gradient = gradControl2.Gradient;
                }
                else
                {
                    GH_ObjectWrapper objGrad = null;
                    // If the gradient data cannot be read, the solve stops with no outputs set.
                    if (!DA.GetData(inputGradient, ref objGrad)) return;
                    if (!objGrad.CastTo(out gradient))
                    {
                        gradient = new GH_Gradient(colorThicknessGradient, colorGradient);
                    }
                }
            }

            double[] thicknessesPerVertex = new double[mesh.Vertices.Count];
            double[] thicknessesPerVertexDisplay = new double[mesh.Vertices.Count];
            Circle[] circles = new Circle[mesh.Vertices.Count];
            int i;

            // Any type other than 0 or 1 leaves every array zero-filled and every circle default.
            switch (type)
            {
                case 0:
                    for (i = 0; i < mesh.Vertices.Count; ++i)
                    {
                        // Preset for vertices that get no measurement: the raw value is
                        // maxThickness and the display value is 1.01 times it, above every clamped
                        // value.
                        thicknessesPerVertex[i] = maxThickness;
                        thicknessesPerVertexDisplay[i] = maxThickness*1.01;
                    }
                    List<Mesh> listMesh = new List<Mesh>();
                    listMesh.Add(mesh);
                    // maxThickness is passed as the search limit. Each result names its vertex, so
                    // only measured vertices overwrite the presets.
                    var thickness = Mesh.ComputeThickness(listMesh, maxThickness);
                    foreach (var th in thickness)
                    {
                        thicknessesPerVertex[th.VertexIndex] = th.Thickness;
                        // Clamped to [minThickness, maxThickness]. With 0.1 and 1, a measured 0.05
                        // shows as 0.1 and 1.3 shows as 1, while an unmeasured vertex shows as
                        // 1.01.
                        thicknessesPerVertexDisplay[th.VertexIndex] = System.Math.Min(maxThickness, System.Math.Max(minThickness, th.Thickness));
                    }
                    // The loop below reads one normal per vertex. The mesh is duplicated first so
                    // the input mesh is not changed, and the copy is the one that gets colored.
                    if (mesh.Normals.Count < mesh.Vertices.Count)
                    {
                        mesh = mesh.DuplicateMesh();
                        mesh.RebuildNormals();
                        mesh.UnifyNormals();
                    }
                    for (i = 0; i < mesh.Vertices.Count; ++i)
                    {
                        Vector3d V1 = Tools.LateralUnitVector(-mesh.Normals[i]);
                        // The plane is spanned by the inward normal and V1 and centered half the
                        // display thickness inside. A circle of radius d/2 then runs from the
                        // vertex to the point at depth d; for example, d = 0.4 gives a center 0.2
                        // deep and a radius of 0.2.
                        Plane plane = new Plane(mesh.Vertices[i] - mesh.Normals[i] * thicknessesPerVertexDisplay[i] / 2, -mesh.Normals[i], V1);
                        circles[i] = new Circle(plane, thicknessesPerVertexDisplay[i] / 2);
                    }
                    break;
                case 1:
                    thicknessesPerVertex = MeshAnalysis.SimpleRayTracingThickness(mesh, maxDistance, ref circles);
                    // Both names point to the same array, so type 1 values are displayed
                    // unclamped.
                    thicknessesPerVertexDisplay = thicknessesPerVertex;
                    break;
            }
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, thicknessesPerVertexDisplay.ToList(), gradient));
            DA.SetDataList(1, thicknessesPerVertex);
            DA.SetDataList(2,circles);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.thicknessAnalysisComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4C0B35CB-47AE-493B-8385-7BBCDE0ED31A");
    }
}

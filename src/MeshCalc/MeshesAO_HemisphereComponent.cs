/*
 * Computes hemisphere ambient occlusion for every branch of an input mesh tree. Each branch is
 * joined into one combined mesh, so that meshes in the same branch occlude each other. The
 * per-vertex results are split back to each mesh, smoothed, and used to colour that mesh. Results
 * are stored in fields and re-emitted on every solve, so the heavy calculation runs only while
 * Calculate is true.
 */
using Grasshopper;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Nautilus.MeshCalc
{
    public class MeshesAO_HemisphereComponent : GH_Component
    {
        public MeshesAO_HemisphereComponent() : base("Ambient Occlusion on meshes, HemiSphere", "AO_Hemi", "Calculate Ambient Occlusion on each vertex of a mesh, uses an hemisphere", "Nautilus", "MeshCalc") { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// These trees persist between solves. They stay null until the first calculation and keep
        /// the last results afterwards.
        /// </summary>
        DataTree<double> dt_ao;
        DataTree<Mesh> dt_meshesColored;

        /// <summary>
        /// This holds the index returned when the gradient input is registered, and it is used
        /// later to address that same input.
        /// </summary>
        int inputGradient;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Meshes as datree, each list of meshes will be considered as a single object for ambien occlusion calculation", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Number of rays", "N", "Number of rays", GH_ParamAccess.item, 100);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default Red Yellow Green Blue White", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
            pManager.AddIntegerParameter("Smoothing", "S", "Number of smoothing iterations", GH_ParamAccess.item, 5);
            pManager.AddBooleanParameter("Calculate", "C", "If true calculation is done", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M ", "Colored Mesh", GH_ParamAccess.tree);
            pManager.AddNumberParameter("AO", "AOv", "Ambient Occlusion per Vertex [0, 1]", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            GH_Structure<GH_Mesh> dt_mesh;
            if(!DA.GetDataTree(0, out dt_mesh))
            {
                return;
            }

            int raysCount = 100;
            DA.GetData(1, ref raysCount);

            // The stops run red, yellow, green, cyan, blue and then white. Because blue sits at
            // 0.999, only values at or very near 1 turn white.
            var t = new double[] { 0.0, 0.25, 0.5, 0.75, 0.999, 1.0 };
            var colors = new Color[] { Color.Red, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.White };
            GH_Gradient mapper = new GH_Gradient(t, colors); 

            // The gradient is chosen the same way as elsewhere: a gradient control's gradient
            // first, then data cast from the input, falling back to this red-to-white default.
            if(Params.Input[inputGradient].Sources.Count > 0)
            {
                bool gradientFromControl = false;
                var topSource = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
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

                if(!gradientFromControl)
                {
                    GH_ObjectWrapper gh_source = null;
                    if(!DA.GetData(inputGradient, ref gh_source))
                    {
                        return;
                    }

                    if(!gh_source.CastTo(ref mapper))
                    {
                        mapper = new GH_Gradient(t, colors);
                    }
                }
            }

            int smoothingIter = 5;
            DA.GetData(3, ref smoothingIter);

            bool calculate = false;
            // A control for the Calculate flag is requested only when that input has no source.
            if(Params.Input[4].SourceCount == 0)
            {
                InputTools.Button(ref Component, ref GrasshopperDocument, 4, 11);
            }
            DA.GetData(4, ref calculate);

            // When Calculate is false, nothing is recomputed and the stored trees are output
            // unchanged.
            if(calculate)
            {
                dt_ao = new DataTree<double>();
                dt_meshesColored = new DataTree<Mesh>();

                var dt_Meshes = ELDEREX.GrasshopperTools.GH_Structure_Mesh_to_DataTree(dt_mesh);
                for(int b = 0; b < dt_Meshes.BranchCount; b++)
                {
                    var branchPath = dt_Meshes.Path(b);
                    var lengths = new List<int>();
                    // Appending each mesh in order places its vertices right after the previous
                    // mesh's vertices in the combined mesh. The occlusion results can therefore be
                    // sliced back by running offsets.
                    Mesh multiMesh = new Mesh();
                    foreach(Mesh mm in dt_Meshes.Branch(b))
                    {
                        // Null meshes and meshes without vertices are not appended. They record a
                        // length of 0, so their position in the branch is kept for the slicing
                        // below.
                        if(mm != null && mm.Vertices.Count > 0)
                        {

                            multiMesh.Append(mm);
                            lengths.Add(mm.Vertices.Count);
                        }
                        else
                        {
                            // A zero length keeps index m aligned with the branch, so Branch(b)[m]
                            // still refers to the same mesh later.
                            lengths.Add(0);
                        }
                    }

                    // One occlusion pass runs over the whole combined mesh, so the rays see every
                    // mesh in the branch.
                    var results = MeshToolsMeasure.MeshAmbientOcclusionHemisphere(multiMesh, raysCount);

                    // start is the offset of the current mesh inside the combined result. For
                    // lengths of 4 and 6, the first mesh reads entries 0 to 3 and the second reads
                    // entries 4 to 9.
                    int start = 0;
                    for(int m = 0; m < lengths.Count; m++)
                    {
                        if(lengths[m] > 0)
                        {
                            var result_ao = new double[lengths[m]];
                            for(int a = 0; a < lengths[m]; a++)
                            {
                                result_ao[a] = results[start + a];
                            }
                            start += lengths[m];

                            // A list of all-false flags, one per vertex, is passed to the
                            // smoother. No vertex is marked, so every vertex can be smoothed.
                            var markedVertices = new bool[dt_Meshes.Branch(b)[m].Vertices.Count].ToList();
                            result_ao = MeshTools.SmoothWeightsRodolpheVaillant(dt_Meshes.Branch(b)[m], result_ao.ToList(), markedVertices, Smoothing_type.Local, smoothingIter);
                            // With several meshes in a branch, each mesh gets its own sub-path
                            // such as {0;1}. A branch holding a single mesh keeps its original
                            // path.
                            if(lengths.Count > 1)
                            {
                                dt_ao.AddRange(result_ao, branchPath.AppendElement(m));
                            }
                            else
                            {
                                dt_ao.AddRange(result_ao, branchPath);
                            }
                            // Coloured meshes always go to the original branch path. The colouring
                            // does not auto-remap, so the smoothed values are read against the
                            // gradient as they are.
                            dt_meshesColored.Add(MeshTools.ColorMeshListGradientNoAutoRemap(dt_Meshes.Branch(b)[m], result_ao.ToList(),  mapper), branchPath);
                        }
                    }
                }
            }

            // Before any calculation the trees are null, so both outputs stay empty.
            if(dt_ao != null)
            {
                DA.SetDataTree(0, dt_meshesColored);
                DA.SetDataTree(1, dt_ao);
            }
        }
        protected override System.Drawing.Bitmap Icon => Resources.MeshAmbienOcclusionComponent;

        public override Guid ComponentGuid => new Guid("039F24D3-CF5C-49EF-B435-E59E00D1CF67");
    }
}

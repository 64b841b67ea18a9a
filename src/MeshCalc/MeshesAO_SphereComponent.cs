/*
 * Computes an ambient occlusion value per vertex for meshes grouped in a data tree, smooths it and
 * colours the meshes with a gradient. Each branch is treated as one object: its meshes are
 * appended into a single mesh, and MeshToolsMeasure.MeshAmbientOcclusionSphere runs once on it.
 * The flat result is then cut back into per-mesh slices using the recorded vertex counts. Each
 * slice is smoothed by MeshTools.SmoothWeightsRodolpheVaillant and mapped to colours by
 * MeshTools.ColorMeshListGradientNoAutoRemap. Results are kept in fields, so the work runs only
 * when Calculate is true and later solves re-emit the last results.
 */
using Grasshopper;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


namespace Nautilus.MeshCalc
{
    public class MeshesAO_SphereComponent : GH_Component
    {
        /// <summary>
        /// Refreshed at the start of every solve and passed by reference to InputTools.Button.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        /// <summary>
        /// The last computed AO tree. It stays null until the first calculation, and while it is
        /// null nothing is written to the outputs.
        /// </summary>
        private DataTree<double> dt_ao;
        private DataTree<Mesh> dt_meshesColored;
        /// <summary>
        /// The index returned when the gradient input was registered, used later to find what is
        /// wired into that input.
        /// </summary>
        private int inputGradient;
        public MeshesAO_SphereComponent() : base("Ambient Occlusion on meshes, Sphere",
                                                 "AO_Sph",
                                                 "Calculate Ambient Occlusion on each vertex of a mesh, uses a sphere",
                                                 "Nautilus",
                                                 "MeshCalc")
        {
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Meshes as datree, each list of meshes will be considered as a single object for ambien occlusion calculation", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Number of rays", "N", "Number of rays", GH_ParamAccess.item, 100);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default Red Yellow Green Blue White", GH_ParamAccess.item);
            // Optional, so the component still solves with the default gradient when nothing is
            // connected.
            pManager[inputGradient].Optional = true;
            pManager.AddIntegerParameter("Smoothing", "S", "Number of smoothing iterations", GH_ParamAccess.item, 5);
            pManager.AddBooleanParameter("Calculate", "C", "If true calculation is done", GH_ParamAccess.item, false);

        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M ", "Colored Mesh", GH_ParamAccess.tree);
            pManager.AddNumberParameter("AO", "AOv", "Ambient Occlusion per Vertex [0, 1]", GH_ParamAccess.tree);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            GH_Structure<GH_Mesh> ms;
            if (!DA.GetDataTree(0, out ms)) { return; }
            int numsphere = 100;
            DA.GetData(1, ref numsphere);
            double[] t = { 0.0, 0.25, 0.5, 0.75, 0.999, 1.0 }; // Parameters for gradient map.
            Color[] c = { Color.Red, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.White };
            GH_Gradient gradient = new GH_Gradient(t, c);
            // When a Gradient input is wired, the top-level object of its first source is looked
            // up in the document. A gradient control is used directly. Anything else is read as a
            // wrapped object and cast to a gradient, falling back to the default stops if the cast
            // fails.
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                Guid guid = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject source = GrasshopperDocument.FindObject(guid, true);
                Grasshopper.Kernel.Special.GH_GradientControl gr = source as Grasshopper.Kernel.Special.GH_GradientControl;
                if (gr != null && gr.Gradient != null)
                {
                    gradient = gr.Gradient;
                }
                else
                {
                    var tmpGH_Gradien = default(GH_ObjectWrapper);
                    // If the wired input yields no data, SolveInstance returns here, before
                    // calculating or setting outputs, so the stored results are not re-emitted on
                    // this solve.
                    if (!DA.GetData(inputGradient, ref tmpGH_Gradien)) return;
                    if (!tmpGH_Gradien.CastTo(ref gradient)) gradient = new GH_Gradient(t, c);

                }
            }

            int smoothtimes = 5;
            DA.GetData(3, ref smoothtimes);

            bool calculate = false;
            // The helper is called only while Calculate has no source, with this component, its
            // document, input index 4 and the value 11.
            if (Params.Input[4].SourceCount == 0)
            {
                InputTools.Button(ref Component, ref GrasshopperDocument, 4, 11);
            }
            DA.GetData(4, ref calculate);


            if (calculate == true)
            {
                dt_ao = new DataTree<double>();
                dt_meshesColored = new DataTree<Mesh>();
                // Converted to a DataTree so branches can be walked by index and meshes read by
                // position.
                var mshs = GrasshopperTools.GH_Structure_Mesh_to_DataTree(ms);


                for (int index = 0; index < mshs.BranchCount; index++)
                {//for each thing we will stack up all the meshes and compute AO togethe

                    var pathmeshes = mshs.Path(index);

                    // Holds one entry per item in the branch, with 0 for a null or empty mesh, so
                    // entry i always matches mesh i. For example, meshes with 4, 0 and 6 vertices
                    // give [4, 0, 6], and the merged mesh holds 10 vertices.
                    var numverticesbybranch = new List<int>();
                    Mesh mergedmesh = new Mesh();

                    foreach (Mesh mesh in mshs.Branch(index))
                    {
                        if (mesh != null && mesh.Vertices.Count > 0)
                        {
                            // Appending all meshes lets each one occlude the others in the same
                            // branch. The slicing below relies on the appended vertices following
                            // in input order.
                            mergedmesh.Append(mesh);
                            numverticesbybranch.Add(mesh.Vertices.Count);
                        }
                        else
                        {
                            numverticesbybranch.Add(0);
                        }



                    }
                    var resultforsamebranch = MeshToolsMeasure.MeshAmbientOcclusionSphere(mergedmesh, numsphere);


                    // A running offset into the merged result. With [4, 0, 6], the first mesh
                    // reads entries 0 to 3, the empty one is skipped without moving the offset,
                    // and the third reads entries 4 to 9.
                    int currentindexsbranch = 0;

                    for (int i = 0; i < numverticesbybranch.Count; i++)
                    {
                        var verticesNum = numverticesbybranch[i];
                        if (verticesNum > 0)
                        {
                            double[] r = new double[verticesNum];
                            for (int j = 0; j < verticesNum; j++)
                            {
                                r[j] = resultforsamebranch[currentindexsbranch + j];
                            }
                            currentindexsbranch = currentindexsbranch + verticesNum;


                            var flags = new List<bool> ();
                            // An all-false flag list with one entry per vertex of mesh i, handed
                            // to the smoothing routine.
                            flags = Enumerable.ToList(new bool[mshs.Branch(index)[i].Vertices.Count]);


                            // Smoothing and colouring use the original mesh i, not the merged
                            // mesh, so its vertex indices line up with slice r.
                            var smoothweight = MeshTools.SmoothWeightsRodolpheVaillant(mshs.Branch(index)[i], Enumerable.ToList(r), flags, Smoothing_type.isotrope, smoothtimes);

                            // A branch with several items gets one AO sub-branch per item, with
                            // the path extended by i, so an empty mesh leaves a gap in the
                            // numbering. A branch with one item keeps its own path.
                            if (numverticesbybranch.Count > 1)
                            {
                                dt_ao.AddRange(smoothweight, pathmeshes.AppendElement(i));
                            }
                            else
                            {
                                dt_ao.AddRange(smoothweight, pathmeshes); //add in order of index with same path 
                            }
                            // Coloured meshes always go to the branch's own path in item order,
                            // even when the AO values were split into sub-paths.
                            dt_meshesColored.Add(MeshTools.ColorMeshListGradientNoAutoRemap(mshs.Branch(index)[i], Enumerable.ToList(smoothweight), gradient), pathmeshes);
                        }
                    }


                }
            }

            // Both trees are created together, so checking dt_ao is enough to know
            // dt_meshesColored exists too.
            if (dt_ao != null)
            {
                DA.SetDataTree(0, dt_meshesColored);
                DA.SetDataTree(1, dt_ao);
            }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshAmbienOcclusionSphereComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("3DB23DF8-D205-4DBB-B9BB-C4E5061C32D6"); }
        }
    }
}

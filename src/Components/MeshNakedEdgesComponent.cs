/*
 * Finds the naked boundaries of each mesh in a tree and outputs them three ways: ordered boundary
 * lines, the topology edge index of each of those lines, and a per-edge naked flag for the whole
 * mesh. For each mesh, MeshTools.ListOfNakedVertexOnMeshConsistantOrientation gives one
 * vertex-index list per border. Consecutive vertices in a list, wrapping around at the end, form
 * one edge each. Paths are built so that every mesh and every border gets its own branch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Attributes; 
using Rhino.UI; 

namespace Nautilus
{
    public class MeshNakedEdgesComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshNakedEdgesComponent class.
        /// </summary>
        public MeshNakedEdgesComponent()
          : base("Mesh Naked Edges", "NakedEdges",
              "Output the naked edges of a mesh, they are ordered and oriented like the faces, so if mesh is unified directions must be consistant",
              "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Edges", "E", "Naked edges, ordered edges along a border", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Indexes", "Ie", "Indexes of edges as tree, one branch for each border", GH_ParamAccess.tree);
            pManager.AddBooleanParameter("IsNaked", "Be", "A boolean for each edge of the mesh, true if naked", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Get all the input data
            GH_Structure<GH_Mesh> meshes;
            if (!DA.GetDataTree(0, out meshes)) { return; }
            var meshesIn = GrasshopperTools.GH_Structure_Mesh_to_DataTree(meshes);
            DataTree<Line> dataTreeLines = new DataTree<Line>();
            DataTree<int> dataTreeIndexes = new DataTree<int>();
            DataTree<bool> dataTreeBool = new DataTree<bool>();
            for (int i = 0; i < meshesIn.BranchCount; i++)
            {
                var path = meshesIn.Path(i);
                int meshIndex = 0;
                foreach (var mesh in meshesIn.Branch(i))
                {
                    // A branch holding several meshes gets the mesh index appended, so three
                    // meshes in {0} go to {0;0}, {0;1} and {0;2}; a lone mesh keeps {0}.
                    var meshPath = meshesIn.Branch(i).Count > 1 ? path.AppendElement(meshIndex) : path;
                    meshIndex++;
                    var listBorder = MeshTools.ListOfNakedVertexOnMeshConsistantOrientation(mesh);
                    List<List<int>> listOfIndexes = new List<List<int>>();
                    // One entry per topology edge, false by default; only edges met while walking
                    // a border are set to true.
                    bool[] isNakeds = new bool[mesh.TopologyEdges.Count];
                    List<List<Line>> listOfLines = new List<List<Line>>();
                    foreach (var list in listBorder)
                    {
                        var listIndexesBorder = new List<int>();
                        var listLineBorder = new List<Line>();
                        for (int i1 = 0; i1 < list.Count; i1++)
                        {
                            int index0 = list[i1];
                            // The modulo closes the loop: for a border [a, b, c, d] the last edge
                            // runs from d back to a.
                            int index1 = list[(i1 + 1) % list.Count];
                            listLineBorder.Add(new Line(mesh.Vertices[index0], mesh.Vertices[index1]));
                            // Border lists hold mesh vertex indices, while TopologyEdges works on
                            // topology vertices, so both ends are converted before the edge
                            // lookup.
                            int indexEdge = mesh.TopologyEdges.GetEdgeIndex(mesh.TopologyVertices.TopologyVertexIndex(index0), mesh.TopologyVertices.TopologyVertexIndex(index1));
                            listIndexesBorder.Add(indexEdge);
                            isNakeds[indexEdge] = true;
                        }
                        listOfLines.Add(listLineBorder);
                        listOfIndexes.Add(listIndexesBorder);

                    }
                    for (int j = 0; j < listOfIndexes.Count; j++)
                    {
                        // Each border gets its own sub-branch under the mesh path, keeping lines
                        // and indexes paired: border 1 of mesh {0;2} goes to {0;2;1}.
                        var path1 = meshPath.AppendElement(j);
                        dataTreeLines.AddRange(listOfLines[j], path1);
                        dataTreeIndexes.AddRange(listOfIndexes[j], path1);
                    }
                    // The bool list sits at the mesh path itself, one level above the border
                    // branches.
                    dataTreeBool.AddRange(isNakeds, meshPath);
                }
            }
            // Outputs are set by index in registration order: lines, edge indexes, then naked
            // flags.
            DA.SetDataTree(0, dataTreeLines);
            DA.SetDataTree(1, dataTreeIndexes);
            DA.SetDataTree(2, dataTreeBool);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshNakedEdgesComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("B0DFEC17-8489-476F-A71B-1D551DF72DD5"); }
        }
    }
}

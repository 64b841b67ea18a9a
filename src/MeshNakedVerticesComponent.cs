/*
 * Grasshopper component that takes a tree of meshes and, for each mesh, reports its naked vertices
 * grouped into ordered borders, the matching vertex indices, and a naked flag for every vertex.
 * SolveInstance converts the input GH_Structure into a DataTree and asks the external mesh tools
 * for one index list per border. It then fills three output trees in step. Points and indices go
 * under the input path with the border number appended, while flags go under the input path
 * itself.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Nautilus
{
	public class MeshNakedVerticesComponent : GH_Component
	{

		public MeshNakedVerticesComponent() : base("Mesh Naked Vertices", "NakedVertices", "Output the naked vertices of a mesh, they are ordered and oriented like the faces, so if mesh is unified directions must be consistant", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.secondary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.tree);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddPointParameter("Points", "P", "Naked points, ordered points along a border", GH_ParamAccess.tree);
			pManager.AddIntegerParameter("Indexes", "Iv", "Indexes of vertexes as tree, one branch for each border", GH_ParamAccess.tree);
			pManager.AddBooleanParameter("IsNaked", "N", "A boolean for each vertex of the mesh, true if naked", GH_ParamAccess.tree);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			GH_Structure<GH_Mesh> GH_Structure_Mesh = new GH_Structure<GH_Mesh>();
			if (!DA.GetDataTree(0, out GH_Structure_Mesh)) return;
			DataTree<Mesh> DataTree_Mesh = ELDEREX.GrasshopperTools.GH_Structure_Mesh_to_DataTree(GH_Structure_Mesh);
			DataTree<Point3d> DataTree_NakedPoint = new DataTree<Point3d>();
			DataTree<int> DataTree_Indx = new DataTree<int>();
			DataTree<bool> DataTree_IsNaked = new DataTree<bool>();

			for (int i = 0; i < DataTree_Mesh.BranchCount; i++)
			{

				GH_Path path = DataTree_Mesh.Path(i);
				foreach (Mesh mesh in DataTree_Mesh.Branch(i))
				{
					// Each inner list holds the vertex indices of one border, in order. If the
					// outer list is empty, nothing is added to the first two trees for this mesh
					// and its flags all stay false.
					List<List<int>> ListOfNakedVertex = ELDEREX.MeshTools.ListOfNakedVertexOnMeshConsistantOrientation(mesh);
					// Every entry starts false, and only indices met on a border are set true, so
					// the array lines up with mesh.Vertices index for index.
					bool[] IsNaked = new bool[mesh.Vertices.Count];
					List<List<Point3d>> NakedPoints = new List<List<Point3d>>();
					foreach (List<int> ints in ListOfNakedVertex)
					{
						List<Point3d> points = new List<Point3d>();
						foreach (int item in ints)
						{
							IsNaked[item] = true;
							points.Add(mesh.Vertices[item]);
						}
						NakedPoints.Add(points);

					}
					for (int j = 0; j < ListOfNakedVertex.Count; j++)
					{
						// Border j of a mesh in branch {0;1} goes to {0;1;j}. Several meshes in
						// the same branch produce the same paths, so their borders are appended
						// into the same branches.
						GH_Path newpath = path.AppendElement(j);

						DataTree_NakedPoint.AddRange(NakedPoints[j], newpath);
						DataTree_Indx.AddRange(ListOfNakedVertex[j], newpath);
					}
					// Flags of every mesh in a branch are appended one after another under the
					// same input path.
					DataTree_IsNaked.AddRange(IsNaked, path);
				}
			}

			DA.SetDataTree(0, DataTree_NakedPoint);
			DA.SetDataTree(1, DataTree_Indx);
			DA.SetDataTree(2, DataTree_IsNaked);

		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.MeshNakedVerticesComponent;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("BC135CDE-82B2-4D98-BF82-86A8D9E2984F");
			}
		}




	}
}

/*
 * Grasshopper component that splits one mesh into separate parts along its unwelded edges. All the
 * work is delegated to an external mesh routine, and its two results are passed straight to the
 * outputs: the list of part meshes, and one integer per face of the input mesh.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

namespace Nautilus
{
	public class MeshSplitDisjointMeshesComponent : GH_Component
	{

		public MeshSplitDisjointMeshesComponent() : base("Explode At Unwelded Edges", "ExplodeAtUnweldedEdges", "Explode a mesh along unwelded edges, equivalent to Rhinocommon ExplodeAtUnweldedEdges, but not using it", "Nautilus", "Mesh") { }
		public override GH_Exposure Exposure => GH_Exposure.senary;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Meshes", "Ms", "Part of initial mesh",GH_ParamAccess.list );
			pManager.AddIntegerParameter("Materials", "Mf", "Material number per face of initial mesh", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Mesh mesh = null;
			// With no mesh on the input, the solve stops and both outputs stay empty.
			if (!DA.GetData(0, ref mesh)) return;

			int[] materials;

			// The out array carries one integer per face of the input mesh and is output as is,
			// alongside the parts.
			List<Mesh> meshes = ELDEREX.MeshTools.DisjoinMeshAlongEdges(mesh, out materials);

			DA.SetDataList(0, meshes);
			DA.SetDataList(1, materials);

		}



		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.SplitDisjoinMeshComponent;
			}
		}

		public override Guid ComponentGuid
		{
			get
			{
				return new Guid("468F8634-9026-443E-9A16-C4E118C9D7E7");
			}
		}




	}
}

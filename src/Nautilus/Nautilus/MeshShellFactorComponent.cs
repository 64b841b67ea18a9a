/*
 * Outputs a shell factor for each vertex of a mesh by handing the mesh straight to
 * MeshToolsMeasure.Calc_Shell_Factor and passing its list to the single output unchanged. No
 * computation happens in this component itself.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Rhino.Render.ChangeQueue;

namespace Nautilus
{
    /// <summary>
    /// At the moment ShellFactor is here giving only for vertex
    /// but might be very usefull if able to do this for edges, 
    /// https://arxiv.org/pdf/2311.12932 (from about 36 to the end)
    /// </summary>
    
    public class MeshShellFactorComponent : GH_Component
    {
        /// <summary>
        /// Registers the component under category Nautilus, subcategory MeshCalc. The description
        /// text is shown to users only.
        /// </summary>
        public MeshShellFactorComponent()
          : base("Mesh Shell Factor", "ShellFactor",
              "Return a multiplier calculated based on the sharpness of the vertex." +
              "\n Where a flat surface gives 1.0, and higher values sharper edges (equivalent to Blender bmesh calc_shell_factor())," +
              "\n here I just Value on each vertex = Sum of Faces area * faces normal / sum of faces area", "Nautilus","MeshCalc")
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Shell Factor", "SHv", "An offset multiplier for each vretex >= 1, 1 mean flat ", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // Without a mesh the solve ends with no outputs set.
            if (!DA.GetData(0, ref mesh)){ return; }

            // The result list is set as returned, so its order and length are whatever
            // Calc_Shell_Factor produces.
            DA.SetDataList(0, MeshToolsMeasure.Calc_Shell_Factor(mesh));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshShellFActor;

        public override Guid ComponentGuid => new Guid("0114C9AA-5472-4530-B275-9259D6C7BED9");
    }

}

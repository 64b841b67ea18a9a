/*
 * Heals a mesh with MeshTools.HealMesh and, when a guide geometry is supplied, orients the healed
 * mesh against it with MeshTools.OrientMesh. The orientation step receives the healed mesh by
 * reference and a distance derived from the sizes of both objects.
 */
using Grasshopper.Kernel;
using Nautilus.Properties;
using System;
using System.Drawing;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class HealAndOrientMeshComponent : GH_Component
    {
        public HealAndOrientMeshComponent()
          : base("Heal And Orient a Mesh", "HealOrientMesh", "This tools suppress the degerated faces which cause the \"Invalid Mesh\", it also orients the mesh with the help of a master object", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh to be healed and/or oriented", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddGeometryParameter("Guide Geometry", "G", "Brep, mesh, surface or SubD guide geometry used to orient the mesh", GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Healed Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            Mesh m = null;
            if (!DA.GetData(0, ref m)) return;

            GeometryBase g = null;
            // Optional guide; when it is absent g stays null and the healed mesh is output without
            // orientation.
            DA.GetData(1, ref g);

            Mesh healedMesh = MeshTools.HealMesh(m);
            
            if(g!=null)
                MeshTools.OrientMesh(g, ref healedMesh, Math.Max(healedMesh.GetBoundingBox(false).Diagonal.Length / 10.0, g.GetBoundingBox(false).Diagonal.Length / 10.0));

            DA.SetData(0, healedMesh);
        }

        protected override Bitmap Icon => Resources.HealAndOrientMeshComponent;

        public override Guid ComponentGuid => new Guid("BA2394F0-AD6C-4C11-9FEA-F72A54DB9E93");
    }
}

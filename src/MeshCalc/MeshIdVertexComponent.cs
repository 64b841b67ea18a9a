/*
 * Labels every vertex of one input mesh with the number of the naked boundary it lies on, or 0
 * when it lies on none. MeshTools.ListOfNakedVertexOnMesh returns the naked vertices as groups of
 * vertex indices. SolveInstance turns group position j into the label j + 1, stored in an array
 * that has one slot per mesh vertex.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;


namespace Nautilus.MeshCalc
{
    public class MeshIdVertexComponent1 : GH_Component
    {

        public MeshIdVertexComponent1() : base("Mesh Id Vertex",
                                                 "Mesh ID vertex",
                                                 "Each vertex has an ID, 0 if not naked, and if positive it is the index of naked boundary",
                                                 "Nautilus",
                                                 "Mesh")
        {
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);


        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Index", "IDv", "0 if not naked, if > 0 number of border", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            Mesh m = null;
            if (!DA.GetData(0, ref m)) { return; }



            // New int arrays start at zero, so any vertex not listed in a group keeps the label 0.
            int[] indices = new int[m.Vertices.Count];

            var nakedborders = MeshTools.ListOfNakedVertexOnMesh(m);



            for (int j = 0; j < nakedborders.Count; j++)
            {
                foreach (int vtid in nakedborders[j])
                {
                    // Adding 1 keeps boundary labels apart from 0, so the vertices of the third
                    // group (j = 2) get 3. A vertex listed in two groups keeps the later group's
                    // number.
                    indices[vtid] = j + 1;
                }
            }



            DA.SetDataList(0, indices);


        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshIdVertex;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("A820D287-6AEE-41DB-B81D-4E3B351AB2E3"); }
        }
    }
}

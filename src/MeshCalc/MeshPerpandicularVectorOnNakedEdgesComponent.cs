/*
 * Passes one mesh to MeshTools.GetPerpandicularToBoundary, which does all the geometry work and
 * returns a pair. The first item, a vector list, goes to the Vectors output. The second item, a
 * boolean list marking naked points, goes to the Fixed output. Nothing else is computed here, so
 * any change to the result comes from that helper.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Drawing;


namespace Nautilus.MeshCalc
{
    public class MeshPerpandicularVectorOnNakedEdgesComponent1 : GH_Component
    {

        public MeshPerpandicularVectorOnNakedEdgesComponent1() : base("Perpandicular Vectors",
                                                 "PerpVectors",
                                                 "Compute Perpandicular Vector on mesh edges",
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
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);


        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors", "Vv", "Vectors on Each vertex of mesh", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Fixed", "Fv", "If true it is a naked point", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            Mesh m = null;
            // Without a mesh, the component returns and both outputs stay empty.
            if (!DA.GetData(0, ref m)) { return; }



            var result = MeshTools.GetPerpandicularToBoundary(m);



            // Indices 0 and 1 follow the registration order: vectors first, then flags.
            DA.SetDataList(0, result.Item1);
            DA.SetDataList(1, result.Item2);


        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshPerpandicularVertors;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("00658201-A54C-4638-8471-BF43CAE8DF78"); }
        }
    }
}

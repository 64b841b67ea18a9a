/*
 * Hidden Grasshopper component that turns scalar weights on the vertices into one direction per
 * mesh vertex. It rotates every direction by the same angle about that vertex's normal. A
 * MeshCutter built on the mesh supplies the directions, and it takes the input weights only when
 * their count equals the vertex count. When nothing is wired to the angle input, the component
 * asks InputTools.Slider to add a slider and marks the parameter as degrees. The angle read back
 * is then converted to radians before rotating.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class VectorOnMeshVerticesFromScalarWeightsComponentObsolete : GH_Component
    {
        /// <summary>
        /// Set at the start of each solve to this component and its document, then handed by ref to
        /// InputTools.Slider.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        public VectorOnMeshVerticesFromScalarWeightsComponentObsolete() : base("Vector on Mesh Vertices from Scalar Weights", "WeigthToVector", "Transform Scalar  weight for each vertex of a mesh to vectors for each vertex of the mesh, if no scalar value inputs, Z of each vectex will be used as scalar weight", "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "A Weight for each Vertex of the mesh, if not it will be the Z value of each vertex that will be used", GH_ParamAccess.list);
            // Because the weights are optional, the solve continues with an empty list when none
            // are supplied.
            pManager[1].Optional = true;
            // The default of 0 lets the angle input hold a value even before anything is wired to
            // it.
            pManager.AddAngleParameter("Angle", "A", "Angle of rotation", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vector on Vertices", "Vv", "Vector for each vertex of mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            List<double> scalars = new List<double>();
            DA.GetDataList(1, scalars);

            //---- INPUT ---
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int inputIndex = 2;

            //--- Add  input slider ---
            if (Component.Params.Input[inputIndex].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, inputIndex, 11, -180, 180);
                Grasshopper.Kernel.Parameters.Param_Number angleParameter = Params.Input[inputIndex] as Grasshopper.Kernel.Parameters.Param_Number;
                // Marking the parameter as degrees makes the value read below count as degrees,
                // matching the -180 to 180 bounds passed to the helper.
                if (angleParameter != null) angleParameter.UseDegrees = true;
            }

            double angle = 0;
            DA.GetData(2, ref angle);

            //convert to grasshopper input
            if ((Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees) angle = RhinoMath.ToRadians(angle);

            double tolerance = 0.000000001;
            MeshCutter meshCutter = new MeshCutter(mesh, tolerance);
            // A list of the wrong length is ignored entirely. For example, 99 weights on a
            // 100-vertex mesh skip SetWeightsOnMesh.
            if (scalars.Count == mesh.Vertices.Count) meshCutter.SetWeightsOnMesh(scalars);
            // The list is indexed by vertex below, so it must hold at least one direction per
            // vertex.
            List<Vector3d> directions = meshCutter.GetDrainsDirectionOnVertex();

            List<Vector3d> finalVectors = new List<Vector3d>();
            // Normals[i] is read for every vertex. Rebuilding on a duplicate avoids an
            // out-of-range read and leaves the incoming mesh untouched.
            if (mesh.Normals == null || mesh.Vertices.Count != mesh.Normals.Count) { mesh = mesh.DuplicateMesh(); mesh.RebuildNormals(); }
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Vector3d newVector = directions[i];
                // Vector3d is a value type, so rotating this copy leaves the directions list
                // unchanged. For example, (1,0,0) rotated by π/2 about (0,0,1) gives (0,1,0).
                newVector.Rotate(angle, mesh.Normals[i]);
                finalVectors.Add(newVector);
            }

            DA.SetDataList(0, finalVectors);
        }

        protected override Bitmap Icon => Resources.ScalarToVectorComponent;
        public override Guid ComponentGuid => new Guid("75140C02-B2A8-4306-BFE4-5AB69DF38654");
    }
}

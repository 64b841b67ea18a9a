/*
 * Grasshopper component that turns scalar weights on the vertices into one direction per mesh
 * vertex, then rotates each direction about its vertex normal by its own angle. The angle list is
 * passed through Tools.FillListRepeatLast with the vertex count, then converted from degrees to
 * radians element by element when the parameter is set to degrees. A MeshCutter built on the mesh
 * supplies the directions, and it takes the input weights only when their count equals the vertex
 * count. Each output vector is its vertex's direction rotated by the matching angle.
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
    public class VectorOnMeshVerticesFromScalarWeightsVariableAngleComponent : GH_Component
    {
        public VectorOnMeshVerticesFromScalarWeightsVariableAngleComponent() : base("Vector on Mesh Vertices from Scalar Weights (Gradient)", "WeigthToVector", "Transform Scalar  weight for each vertex of a mesh to vectors for each vertex of the mesh, if no scalar value inputs, Z of each vectex will be used as scalar weight, rotation is given for each vertex of the mesh", "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "A Weight for each Vertex of the mesh, if not it will be the Z value of each vertex that will be used", GH_ParamAccess.list);
            pManager[1].Optional = true;
            // The default of 0 gives the angle list a value even when nothing is wired.
            pManager.AddAngleParameter("Angle Per Vertex", "Av", "Angle of rotation on each vertex, by default could be a signe value", GH_ParamAccess.list, 0);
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

            List<double> angles = new List<double>() { 0 };
            DA.GetDataList(2, angles);
            // angles[i] is read for every vertex below, so the list returned here must have at
            // least Vertices.Count entries.
            angles = Tools.FillListRepeatLast(angles, mesh.Vertices.Count, 0);

            //convert to grasshopper input
            if ((Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                List<double> finalAngle = new List<double>();
                foreach (double a in angles) {
                    finalAngle.Add(RhinoMath.ToRadians(a));
                }
                angles = finalAngle;
            }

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
                // Rotating about the vertex normal changes only the direction within the tangent
                // plane. Because Vector3d is a value type, the directions list itself is
                // unchanged.
                newVector.Rotate(angles[i], mesh.Normals[i]);
                finalVectors.Add(newVector);
            }

            DA.SetDataList(0, finalVectors);
        }

        protected override Bitmap Icon => Resources.ScalarToVectorComponent;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C42B0505-73D4-4B5B-A36A-CC256FFF5E39");
    }
}

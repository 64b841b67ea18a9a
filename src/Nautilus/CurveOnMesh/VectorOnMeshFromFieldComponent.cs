/*
 * Projects a vector field onto a mesh's tangent planes, once at each vertex and once at the
 * midpoint of each topology edge. At each point the field vector F is sampled and replaced by n ×
 * (F × n), where n is the local normal. When n has unit length, this removes the part of F along
 * the normal. Vertex normals come from the mesh's normal list, which is rebuilt on a copy if it is
 * too short. Edge normals come from NormalAt at the closest mesh point. Each edge also gives a
 * folded angle between its projected vector and the edge line.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Nautilus
{
    public class VectorOnMeshFromFieldComponent : GH_Component
    {
        public VectorOnMeshFromFieldComponent() : base("Vector on Mesh Vertices from Field", "FieldOnMesh", "Calculate the projected field vector on mesh vertices, and middle of edges", "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.septenary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddFieldParameter("Field", "F", "Field", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vector on Vertices", "Vv", "Projected Field Vector on Vertices", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vector on Edges", "Ve", "Projected Field Vector on middle point of edge", GH_ParamAccess.list);
            pManager.AddNumberParameter("Angle", "Ae", "Angle between the projected vector field and the edge direction [0 PI/2]", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            GH_Field field = new GH_Field();
            if (!DA.GetData(1, ref field)) return;

            List<Vector3d> vectorsOnVertex = new List<Vector3d>();
            // Normals[i] is read for every vertex below, so a mesh with fewer normals than
            // vertices would index out of range. The rebuild runs on a duplicate, so the incoming
            // mesh keeps its own normals.
            if(mesh.Normals.Count < mesh.Vertices.Count) { mesh = mesh.DuplicateMesh(); mesh.RebuildNormals(); }
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Vector3d newVector = field.TensorAt(mesh.Vertices[i]);
                Vector3d normalV = mesh.Normals[i];
                Vector3d v1 = Vector3d.CrossProduct(newVector, normalV);
                // Example: F = (1,0,1) and n = (0,0,1) give F × n = (0,-1,0), then n × (0,-1,0) =
                // (1,0,0), which is F with its vertical part removed.
                newVector = Vector3d.CrossProduct(normalV, v1);
                vectorsOnVertex.Add(newVector);
            }

            List<Vector3d> vectors = new List<Vector3d>();
            List<double> angles = new List<double>();
            // Topology edges are indexed once each, so an edge shared by two faces yields one
            // vector and one angle.
            for (int i = 0; i < mesh.TopologyEdges.Count; i++)
            {
                Line line = mesh.TopologyEdges.EdgeLine(i);
                Point3d middlePoint = line.PointAt(0.5);
                // The midpoint lies on the mesh edge, so the closest mesh point is found well
                // inside the 1.0 search distance.
                MeshPoint onMesh = mesh.ClosestMeshPoint(middlePoint, 1.0);
                Vector3d newVector = field.TensorAt(middlePoint);
                Vector3d normalV = mesh.NormalAt(onMesh);
                Vector3d v1 = Vector3d.CrossProduct(newVector, normalV);
                newVector = Vector3d.CrossProduct(normalV, v1);
                vectors.Add(newVector);
                double angle = Vector3d.VectorAngle(newVector, line.Direction);
                // VectorAngle gives a value in [0, π]. Folding values above π/2 makes the edge
                // direction's sign irrelevant, e.g. 2.5 becomes π − 2.5 ≈ 0.64.
                if (angle > Math.PI / 2) angle = Math.PI - angle;
                angles.Add(angle);

            }

            DA.SetDataList(0, vectorsOnVertex);
            DA.SetDataList(1, vectors);
            DA.SetDataList(2, angles);
        }

        protected override Bitmap Icon => Resources.FieldOnMeshComponent;
        public override Guid ComponentGuid => new Guid("31E3CFA8-D603-456A-807E-F02FDB0EAC82");
    }
}

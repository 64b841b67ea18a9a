/*
 * Rotates one vector per mesh vertex around that vertex's normal by a single angle. A vector count
 * that differs from the vertex count is rejected with an error. The angle input is read in degrees
 * or radians and converted to radians. Normals are rebuilt on a copy of the mesh when they are
 * missing or miscounted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class VectorsOnMeshRotateComponent : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public VectorsOnMeshRotateComponent() : base("Rotate Vectors On Mesh Vertices", "RotVectors", "Rotate vectors that are on each vertex of a mesh", "Nautilus", "CurveOnMesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.septenary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "A Vector for each vertex of the mesh", GH_ParamAccess.list);
            pManager.AddAngleParameter("Angle", "A", "Angle of rotation of vectors around the normals", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {   
            pManager.AddVectorParameter("Vectors", "Vv", "Vector for each mesh vertex", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {   
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }
            
            //************************************ [List DATA STRUCTURE]
            List<Vector3d> lst_vectors = new List<Vector3d>();
            if (!DA.GetDataList(1, lst_vectors))
            {
                return;
            }
            
            // The check runs before any rotation, because the loop reads lst_vectors[i] for every
            // vertex index i.
            if (lst_vectors.Count != mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "the number of vectors must be equal to the number of vertices of the mesh");
                return;
            }
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int I = 2;
            // The slider setup runs only while the angle input has no source, and it turns on
            // degree mode.
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, -180, 180, 0, 0);
                if (Params.Input[I] is Grasshopper.Kernel.Parameters.Param_Number number)
                    number.UseDegrees = true;
            }
            double Angle = 90;
            DA.GetData(2, ref Angle);
            // The value is converted to radians only when the parameter is in degree mode.
            if ((Params.Input[2] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                Angle = Rhino.RhinoMath.ToRadians(Angle);
            }

            List<Vector3d> L_vector = new List<Vector3d>();

            // Normals are rebuilt on a duplicate so the caller's mesh keeps its own data.
            if (mesh.Normals == null || (mesh.Vertices.Count != mesh.Normals.Count))
            {
                mesh = mesh.DuplicateMesh();
                mesh.RebuildNormals();
            }
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Vector3d vector = lst_vectors[i];
                // The rotation is about the normal by Angle in radians. For example, vector (1, 0,
                // 0) on a vertex with normal (0, 0, 1) and Angle = 90 degrees becomes (0, 1, 0).
                vector.Rotate(Angle, (Vector3d)mesh.Normals[i]);
                L_vector.Add(vector);
            }
            
            //output
            DA.SetDataList(0, L_vector);
            
        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.MeshRotateVectorComponent;

        public override Guid ComponentGuid => new Guid("{0D266DCA-8BB6-4CF9-8E94-09CCC744232B}");
    }

}

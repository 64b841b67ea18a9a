/*
 * Turns a mesh's per-vertex drain directions into two direction vectors per vertex that follow a
 * requested slope angle. The mesh gets per-vertex normals, on a copy if it lacks them. An
 * ELDEREX.MeshCutter then supplies one drain direction per vertex. Each direction is either kept
 * or rotated both ways around the vertex normal. The two outputs hold the positive and negative
 * rotations, in vertex order.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
    public class VectorOnMeshVerticesFromSlopeComponent : GH_Component
    {
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public VectorOnMeshVerticesFromSlopeComponent() : base("Vector on Mesh Vertices from a given slope", "VectorSlope", "Transform slope on each mesh to a vector", "Nautilus", "CurveOnMesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.septenary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddAngleParameter("Angle", "A", "Angle of slope", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vector on Vertices", "Vv", "Vector for each vertex of mesh", GH_ParamAccess.list);
            pManager.AddVectorParameter("Vector on Vertices", "Vv", "Vector for each vertex of mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {   
            Mesh mesh = null;
            // Without a mesh the method returns with no outputs.
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int I = 1;
            // Only an unwired angle input is handed to InputTools, and it is then switched to
            // degree mode.
            if (Component.Params.Input[I].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, I, 11, -90, 90, 0, 0);
                if (Params.Input[I] is Grasshopper.Kernel.Parameters.Param_Number number)
                    number.UseDegrees = true;
            }
            double Angle = 0;
            DA.GetData(1, ref Angle);
            // Angle is in radians from here on, whichever unit the input used.
            if ((Params.Input[1] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                Angle = Rhino.RhinoMath.ToRadians(Angle);
            }
            double cut = 0.000000001;
            // Normals are rebuilt on a duplicate so the input mesh is not changed; the loop below
            // needs exactly one normal per vertex index.
            if (mesh.Normals == null || (mesh.Vertices.Count != mesh.Normals.Count))
            {
                mesh = mesh.DuplicateMesh();
                mesh.RebuildNormals();
            }

                ELDEREX.MeshCutter meshCutter = new ELDEREX.MeshCutter(mesh, cut);
                
                // The list is read with the vertex index, so it is expected to hold one direction
                // per mesh vertex.
                List<Vector3d> lst_DrainDirection = meshCutter.GetDrainsDirectionOnVertex();
                
                List<Vector3d> L_vector1 = new List<Vector3d>();
                List<Vector3d> L_vector2 = new List<Vector3d>();
                
                for (int i = 0; i < mesh.Vertices.Count; i++)
                {
                    
                    //Compute Angle betw vector and Z
                    double angle = Vector3d.VectorAngle(Vector3d.ZAxis, lst_DrainDirection[i]);
                    
                    //Compute the max* rotation possible
                    double angleMax = angle - (Math.PI / 2);
                    // angleMax is the drain's angle to the horizontal plane, always between 0 and
                    // pi/2. A drain 120 degrees from +Z gives 120 - 90 = 30 degrees; one 60
                    // degrees from +Z gives 90 - 60 = 30 degrees.
                    if (angle < (Math.PI / 2))
                    {
                        angleMax = (Math.PI / 2) - angle;
                    }
                    
                    //Compute angle for rotation with given angle
                    if (Math.Abs(angleMax) < Angle)
                    {
                        // When the drain is flatter than the requested slope, no rotation can
                        // reach it, so both outputs keep the drain direction.
                        L_vector1.Add(lst_DrainDirection[i]);
                        L_vector2.Add(lst_DrainDirection[i]);
                    }
                    else
                    {
                        
                        double angleSlope;
                        // A zero angleMax means the drain has no Z component, which would divide
                        // by zero below; a quarter turn is used instead.
                        if (Math.Abs(angleMax) < Double.Epsilon)
                        {
                            angleSlope = Math.PI / 2;
                        }
                        else
                        {
                            Vector3d vect = lst_DrainDirection[i];
                            vect.Unitize();
                            // For 0 <= Angle <= angleMax the ratio is at most 1, because |vect.Z|
                            // equals sin(angleMax). Take a drain 30 degrees below horizontal (Z =
                            // -0.5) and Angle = 20 degrees: acos(0.342 / 0.5) gives about 46.8
                            // degrees. Angle = 0 gives acos(0), a quarter turn, which points along
                            // the level direction.
                            angleSlope = Math.Acos(Math.Abs(Math.Sin(Angle) / vect.Z));
                        }


                        Vector3d vector1 = lst_DrainDirection[i];
                        // Rotating around the vertex normal by +angleSlope gives the first output;
                        // the same drain rotated by -angleSlope gives the second.
                        vector1.Rotate(angleSlope, (Vector3d)mesh.Normals[i]);
                        
                        L_vector1.Add(vector1);
                        
                        Vector3d vector2 = lst_DrainDirection[i];
                        vector2.Rotate(-angleSlope, (Vector3d)mesh.Normals[i]);
                        L_vector2.Add(vector2);
                    }
                    
                }

                
                //output
                DA.SetDataList(0, L_vector1);
                // Output 1 holds the negative rotations and output 0 the positive ones, each with
                // one vector per vertex.
                DA.SetDataList(1, L_vector2);
                

        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.MeshToVectorWithGivenSlopeComponent;

        public override Guid ComponentGuid => new Guid("{46417AED-83AD-4C5F-81BE-5DB9C298E624}");
    }

}

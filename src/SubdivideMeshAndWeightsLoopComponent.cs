/*
 * Grasshopper component that applies Loop subdivision to a mesh a chosen number of times, carrying
 * one weight per vertex through each level. Missing weights default to 1 per vertex, a list
 * shorter than the vertex count stops the solve, and the level is clamped to 0..4. Each pass hands
 * the current mesh and weight array to MeshTools.LoopSubdivideWeights and keeps the result for the
 * next pass. The last result is colored in greyscale only when weights were supplied and the
 * counts match.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using System.Linq;

namespace Nautilus
{
    public class SubdivideMeshAndWeightsLoopComponent : GH_Component
    {
        public SubdivideMeshAndWeightsLoopComponent() :
            base("Subdivide (Loop)", "Subdivide", "Subdivide with triangles a mesh and weights on each vertex using Loop Subdivision, don't forget to weld vertices",
                "Nautilus", "xTest")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, weld vertices otherwise ther will be problems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the mesh, if not 1 will be set", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddIntegerParameter("Level", "L", "Number of subdivisions [0 4]", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("Interpolation", "I", "If true linear interpolation", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Subdivided Mesh", "M", "Colored Subdivided Mesh in  black and white", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the subdivided mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            var weights = new List<double>();
            var colored = true;
            // Uniform weights clear colored, so an uncolored mesh is output.
            if (!DA.GetDataList(1, weights)) //weight in input is optional if not we generate full uniform weights
            {
                colored = false;
                foreach (Point3f a in mesh.Vertices)
                {
                    Point3d aa = a;
                    weights.Add(1);
                }
            }
            if (weights.Count < mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Not enough weights compared to the number of vertices {weights.Count} vs {mesh.Vertices.Count}");
                return;
            }
            var l = 1;
            DA.GetData(2, ref l);
            // For example, 9 becomes 4 and -1 becomes 0; at 0 the loop is skipped and the input
            // mesh and weights are returned.
            l = Math.Min(4, Math.Max(0, l));
            var interpolation = true;
            DA.GetData(3, ref interpolation);
            Mesh temp_mesh = mesh;
            // The weights move to an array because LoopSubdivideWeights takes and returns
            // double[]. They go back to a list only for coloring.
            double[] temp_weights = weights.ToArray();
            for (int i = 0; i < l; i++)
            {
                // The single interpolation flag is passed for both of the last two arguments.
                var result = MeshTools.LoopSubdivideWeights(temp_mesh, temp_weights, interpolation, interpolation);
                temp_mesh = result.Item1;
                temp_weights = result.Item2;
            }
            // Both checks guard only the coloring call; the weights are output in either case.
            if ((temp_weights != null) && (temp_weights.Length == temp_mesh.Vertices.Count) && colored) //we only color based on weights if sizes are corrected and colored
            {
                DA.SetData(0, MeshTools.ColorMeshListGreyScale(temp_mesh, temp_weights.ToList()));
            }
            else //we output the mesh without any color
            {
                DA.SetData(0, temp_mesh);
            }
            DA.SetDataList(1, temp_weights);
        }
        protected override System.Drawing.Bitmap Icon => null;
        public override Guid ComponentGuid => new Guid("3E6B777A-5DE5-4879-940F-D3B2C7A1FCF9");
    }
}

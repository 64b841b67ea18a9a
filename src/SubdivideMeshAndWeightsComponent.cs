/*
 * Grasshopper component that subdivides a mesh a chosen number of times while carrying a weight
 * and a fixed flag for every vertex through each step. SolveInstance fills in uniform weights or
 * all-free flags when those optional inputs are missing and rejects lists shorter than the vertex
 * count. It can also mark boundary vertices as fixed, then calls MeshTools.SubdivideMesh once per
 * level, feeding each result into the next. The final mesh is colored in greyscale from the
 * weights only when the user supplied weights and the counts still agree.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using System.Linq;

namespace Nautilus
{
    public class SubdivideMeshAndWeightsComponent : GH_Component
    {
        public SubdivideMeshAndWeightsComponent() :
            base("Subdivide (Catmull-Clark)", "Subdivide", "Subdivide with quads a mesh and weights on each vertex using Catmull - Clark Subdivision, don't forget to weld vertices",
                "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, weld vertices otherwise there will be problems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the mesh, if not 1 will be set", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddBooleanParameter("Fixed", "Fv", "For each vertex tell if fixed. If true vertex and weight  will not change, by default not fixed", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddBooleanParameter("Boundary", "B", "If true, weights and vertice will not change on boundary", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Level", "L", "Number of subdivisions [0 4]", GH_ParamAccess.item, 1);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Subdivided Mesh", "M", "Colored Subdivided Mesh in  black and white", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the subdivided mesh", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Fixed", "F", "Is vertex fixed", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            // The licence check only adds an error message, and the rest of the method still runs.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results for the weights");
            }
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            var weights = new List<double>();
            var colored = true;
            // Without weights, every vertex gets 1, and colored is cleared so the greyscale step
            // is skipped.
            if (!DA.GetDataList(1, weights)) //weight in input is optional if not we generate full uniform weights
            {
                colored = false;
                foreach (Point3f a in mesh.Vertices)
                {
                    Point3d aa = a;
                    weights.Add(1);
                }
            }
            // Longer lists are accepted; only a shortfall stops the solve, for example 10 weights
            // for 12 vertices.
            if (weights.Count < mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Not enough weights compared to the number of vertices {weights.Count} vs {mesh.Vertices.Count}");
                return;
            }
            var fixed_ = new List<bool>();
            // Missing flags default to false for every vertex, so nothing is fixed unless the
            // boundary option adds it.
            if (!DA.GetDataList(2, fixed_)) //fixed condition in input is optional if not we generate full uniform no fixed condition
            {
                foreach (Point3f aa in mesh.Vertices)
                {
                    Point3d aaa = aa;
                    fixed_.Add(false);
                }
            }
            if (fixed_.Count < mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Not enough fixed condition compared to the number of vertices {fixed_.Count} vs {mesh.Vertices.Count}");
                return;
            }
            var boundary = true;
            DA.GetData(3, ref boundary);
            // This runs before the loop, so the flags returned by MeshFixBoundary are the ones
            // passed to the first subdivision.
            if (boundary) //if we set weights and fixed condition on the border vertices
            {
                fixed_ = MeshTools.MeshFixBoundary(mesh, fixed_);
            }
            var l = 1;
            DA.GetData(4, ref l);
            // Clamps the level to 0..4: 7 becomes 4 and -2 becomes 0. At 0 the loop is skipped and
            // the input mesh and weights pass through unchanged.
            l = Math.Min(4, Math.Max(0, l));
            Mesh temp_mesh = mesh;
            List<double> temp_weights = weights;
            // Mesh, flags and weights are replaced together on each pass, so the three stay in
            // step for the next level.
            for (int i = 0; i < l; i++)
            {
                var result = MeshTools.SubdivideMesh(temp_mesh, fixed_, temp_weights);
                temp_mesh = result.Item1;
                fixed_ = result.Item2;
                temp_weights = result.Item3;
            }
            // The null and count checks guard only the coloring call; the weights and flags are
            // output whether or not coloring happens.
            if ((temp_weights != null) && (temp_weights.Count== temp_mesh.Vertices.Count) && colored) //we only color based on weights if sizes are corrected and colored
            {
                DA.SetData(0, MeshTools.ColorMeshListGreyScale(temp_mesh, temp_weights));
            }
           else //we output the mesh without any color
            {
                DA.SetData(0, temp_mesh);
            }
            DA.SetDataList(1, temp_weights);
            DA.SetDataList(2, fixed_);
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SubdivideMeshAndWeightsComponent;
        public override Guid ComponentGuid => new Guid("8CBDFD9A-4F4E-4711-976C-8496E839A544");
    }
}

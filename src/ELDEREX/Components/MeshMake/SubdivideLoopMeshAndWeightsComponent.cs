/*
 * Applies Loop subdivision to a mesh while carrying a per-vertex weight list along, then outputs
 * the subdivided mesh coloured in greyscale by the new weights. Inputs that are left unconnected
 * get interface controls through InputTools before they are read. The subdivision level is clamped
 * to 0..4. Missing weights default to 1 per vertex, and a list shorter than the vertex count stops
 * the run. The option integers are cast directly to ELDEREX's subdivision and weight-option enums.
 */
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nautilus.MeshMake
{
    public class SubdivideLoopMeshAndWeightsComponent : GH_Component
    {
        public SubdivideLoopMeshAndWeightsComponent() : base("Subdivide (Loop)", "Subdivide", "Subdivide with triangles a mesh using Loop subdivision, don't forget to weld vertices", "Nautilus", "Mesh") { }

        public override GH_Exposure Exposure => GH_Exposure.senary;

        /// <summary>
        /// These fields are set again at the start of every solve and passed by ref to the
        /// InputTools calls. They must therefore be assigned before any of those calls runs.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh, weld vertices otherwise there will be problems, also use disjoin mesh before", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Level", "L", "Number of subdivisions [0 4]", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Options", "Opt", "Subdivision options,         FullLoop =0, No Move=1, NoMove on Naked Edges=2, Just along Normals =3, Just along Normal for Naked vertex=4", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the mesh, if not 1 will be set", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddIntegerParameter("WeightOptions", "Wo", "Weight options,  Linear=0, Loop Coefficient=1, Inverse Distance Weigthing, use Power=2", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Power", "P", "Power for inverse distance weighting [0.2, 5]", GH_ParamAccess.item, 2);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Subdivided Mesh", "M", "Colored Subdivided Mesh in  black and white", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "Wv", "Weight for each vertex of the subdivided mesh", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A licence level below 1 only adds a warning; the subdivision still runs.
            if(ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results for the weights");
            }

            // Component has to point to this instance before the InputTools calls below, which
            // take it by ref together with the document.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int index;
            Mesh mesh = null;
            if(!DA.GetData(0, ref mesh))
            {
                return;
            }
            int level = 1;
            index = 1;
            // Controls are requested only when the input has no source, so an input that is
            // already wired is never replaced.
            if(Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 4, 0, 1);
            }
            DA.GetData(index, ref level);
            // The level is clamped whatever its source: 7 becomes 4 and -2 becomes 0.
            level = Math.Min(4, Math.Max(0, level));

            int options = 0;
            index = 2;
            if(Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, index, 11, new List<string> { "FullLoop", "No Move", "No Move On Naked Vertex", "Just Along Normal", "Just Along Normal for Naked Vertex" });
            }
            DA.GetData(index, ref options);

            List<double> weights = new List<double>();
            // When nothing is connected to the optional weights input, every vertex gets a weight
            // of 1, so the list length always equals the vertex count.
            if(!DA.GetDataList(3, weights))
            {
                foreach(Point3f v in mesh.Vertices)
                {
                    weights.Add(1);
                }
            }

            // A supplied list shorter than the vertex count ends the solve with a warning and no
            // outputs. Extra values beyond the vertex count are accepted.
            if(weights.Count < mesh.Vertices.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Not enough weights compared to the number of vertices " + weights.Count.ToString() + " vs " + mesh.Vertices.Count.ToString());
                return;
            }

            int weightoptions = 0;
            index = 4;
            if(Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, index, 11, new List<string>() { "Linear", "Loop", "Inverse Distance Weighting" });
            }
            DA.GetData(index, ref weightoptions);

            double power = 2;
            index = 5;
            if(Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0.5,  5 , 1, 2);
            }
            DA.GetData(index, ref power);

            // The option and weight-option integers are cast to enums without range checks,
            // because a C# enum cast does not validate the value. The power value is passed even
            // when the weight option does not use it.
            var (mesh2, mesh2Weights) = ELDEREX.MeshTools.LoopSubdivide(mesh, weights, (ELDEREX.SubdivideLoopWeightOption)weightoptions, power, level, (ELDEREX.SubdivideLoopOption)options);

            // The returned weights are used twice: once to colour the subdivided mesh in
            // greyscale, and once as the raw weights output.
            DA.SetData(0, ELDEREX.MeshTools.ColorMeshListGreyScale(mesh2, mesh2Weights));
            DA.SetDataList(1, mesh2Weights);
        }

        protected override System.Drawing.Bitmap Icon => Resources.SubdivideLoopMeshAndWeightsComponent;

        public override Guid ComponentGuid => new Guid("358A9D4A-6FB6-47CF-9189-B47042D37F60");
    }
}

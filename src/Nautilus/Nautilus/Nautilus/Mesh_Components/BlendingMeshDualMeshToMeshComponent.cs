/*
 * Blends a mesh toward its dual in one Grasshopper component. It reads the mesh and the per-vertex
 * weight and height lists, then three options and a tolerance, and passes all of them to
 * MeshTools.DualMesh, whose result is the single output. The weight and height lists are first
 * stretched to the vertex count, so DualMesh receives one value per vertex. The option inputs may
 * be handed to InputTools before their values are read, which is why the component and its
 * document are stored in fields on each solve.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Linq;
using ELDEREX;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus
{
    public class BlendingMeshDualMeshToMeshComponent : GH_Component
    {
        /// <summary>
        /// Refreshed at the start of every solve and passed by reference to InputTools together
        /// with Component.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public BlendingMeshDualMeshToMeshComponent() : base("Blending Delaunay and Voronoi : Mesh", "CrochetMesh", 
            "Crochet-blending-between-delaunay-and-voronoi, Idea from Entagma https://entagma.com/crochet-blending-between-delaunay-and-voronoi/ and https://discourse.mcneel.com/t/blending-between-mesh-and-dualmesh/110138", "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.senary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertex Weight", "Wv", "Vertex weight, if 0 Delaunay, if 1 Voronoi (dual mesh), could be a no value (0.5 by default) a single value for all vertex, or a value for each vertex", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Extrusion Height", "H", "Vertex extrusion height, could be a no value (0.0 by default) a single value for all vertex, or a value for each vertex", GH_ParamAccess.list);
            pManager[2].Optional = true;
            pManager.AddBooleanParameter("Around Edge", "E", "Around Edge if true", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Middle Point", "M", "Add Middle Point if true", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Center Type", "C", "If 0 circumcenter, if 1 centroid, if 2 Incenter", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Blended mesh", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Below level 1 only an error message is added; the solve carries on and still sets
            // the output.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            Component = this;
            GrasshopperDocument = OnPingDocument();
            Mesh mesh = null;
            // Without a mesh nothing is output; from here on the mesh is not null.
            if (!DA.GetData(0, ref mesh)) return;

            int nbVertex = mesh.Vertices.Count, input;

            List<double> weights = new List<double>();
            // Empty lists are accepted because both inputs are optional; the defaults are applied
            // when the lists are expanded below.
            DA.GetDataList(1, weights);
            List<double> heights = new List<double>();
            DA.GetDataList(2, heights);
            input = 3;
            bool integrateEdges = true;
            // InputTools is called only while nothing is wired into this input, so a user's own
            // source is left alone; the value is read afterwards either way.
            if (Params.Input[input].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, input, 11, integrateEdges);

            DA.GetData(input, ref integrateEdges);
            input = 4;
            bool addMiddlePoints = true;
            if (Params.Input[input].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, input, 11, addMiddlePoints);
            DA.GetData(input, ref addMiddlePoints);
            input = 5;
            int averageType = 0;
            if (Params.Input[input].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, input, 11, 0, 3, 0, 0);
            // The input text gives 0, 1 and 2 as circumcenter, centroid and incenter; the value is
            // passed on without a range check.
            DA.GetData(input, ref averageType);

            double vertexTolerance = 0.01;
            DA.GetData(6, ref vertexTolerance);

            // Weights are expanded to nbVertex with 0.5 as the default, and heights with 0. For a
            // 4-vertex mesh given weights {0.2}, the input text promises {0.2, 0.2, 0.2, 0.2},
            // where 0 keeps the Delaunay side and 1 gives the dual.
            Mesh blendedMesh = MeshTools.DualMesh(mesh, weights.FillListRepeatLast(nbVertex, 0.5).ToList(), addMiddlePoints, averageType, integrateEdges, heights.FillListRepeatLast(nbVertex, 0).ToList(), vertexTolerance);

            DA.SetData(0, blendedMesh);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.BlendingMeshDualMeshToMeshComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7EE749D5-EC8C-4391-BA45-2BDC3A4BDF08");
    }
}

/*
 * Computes a fractal OpenSimplex noise value at every vertex of an input mesh and outputs a
 * colored copy of the mesh along with the list of per-vertex values. SolveInstance first reads the
 * mesh, then scale, time, details and roughness. For inputs 1, 3 and 4 it calls InputTools helpers
 * only while nothing is wired into them. It then picks a gradient, builds a noise generator from
 * the seed and evaluates all vertices in parallel. The Component and GrasshopperDocument fields
 * are refreshed on every solve, so the helper calls and the gradient lookup receive this component
 * and its current document.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Threading.Tasks;

using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;


namespace Nautilus
{
    public class NoiseOnMeshComponent : GH_Component
    {

        /// <summary>
        /// Both fields are assigned at the start of each SolveInstance and passed by ref to
        /// InputTools; the document is also used to find the gradient source. Before the first
        /// solve they hold nothing useful.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Holds the index returned when the gradient input is registered. With five inputs before
        /// it, the value is 5, which is why the seed is read from the hard-coded index 6.
        /// </summary>
        int inputGradient;


        public NoiseOnMeshComponent()
          : base("Noise on Mesh", "MeshNoise",
              "Noise like the one in blender applied on each vertex of a mesh ",
              "Nautilus", "MeshCalc")
        {
        }


        public override GH_Exposure Exposure => GH_Exposure.tertiary;


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registration order fixes the indices SolveInstance reads: mesh 0, scale 1, time 2,
            // details 3, roughness 4, gradient 5, seed 6.
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            
            pManager.AddNumberParameter("Scale", "S", "Scale coefficient, it is like a frequency, 1 is like Sinus(x), 0.1 is like Sinus(x*0.1) ", GH_ParamAccess.item, 0.1);
            pManager.AddNumberParameter("Time", "T", "Time", GH_ParamAccess.item, 0);

            pManager.AddNumberParameter("Details", "D", "Number of octave (scale multiplied by 2 each time)", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Roughness", "R", "Roughness factor between 0 and 1.0", GH_ParamAccess.item, 0.5);

            // The gradient input has no default value, so it is marked optional; otherwise the
            // component would not solve while the input is unwired.
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;
            
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Grey mesh", GH_ParamAccess.list);
            pManager.AddNumberParameter("Output Noise", "Wv", "Output values (Veights) of noise [0, 1] on each mesh Vertex", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            
            // Without a mesh, neither output is set.
            if (!DA.GetData(0, ref mesh)) { return; }

            double scale = 0.1;

            // Must run before the InputTools calls, which take these fields by ref.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            int inputNumber = 1;
            // The helper is called only while input 1 has no source. The following GetData reads
            // the input either way, and the local 0.1 remains if it returns nothing.
            if (Component.Params.Input[inputNumber].SourceCount == 0)
                InputTools.Scroller(ref Component, ref GrasshopperDocument, inputNumber, 11, 6, 6, scale);
            DA.GetData(1, ref scale);


            double time = 0f;
            DA.GetData(2, ref time);


            double details = 1;
            inputNumber = 3;
            // Same pattern for details at index 3: the helper runs only while the input is
            // unwired, and the value is then read.
            if (Component.Params.Input[inputNumber].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, inputNumber, 11, 0, 5, 0, details);
              DA.GetData(inputNumber, ref details);

            double roughness = 0.5;
            inputNumber = 4;
            // Same pattern for roughness at index 4.
            if (Component.Params.Input[inputNumber].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, inputNumber, 11, 0, 1.0, 2, roughness);
           

            DA.GetData(inputNumber, ref roughness);
            
            

            // Grey scale is kept unless something is wired into the gradient input.
            Grasshopper.GUI.Gradient.GH_Gradient GrassGradient = Grasshopper.GUI.Gradient.GH_Gradient.GreyScale();

            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                // Looks past the wired parameter to its top-level document object. This way a
                // Gradient Control feeding this input is found directly, and its gradient is taken
                // as is.
                Guid GradId = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject obj = GrasshopperDocument.FindObject(GradId, true);
                Grasshopper.Kernel.Special.GH_GradientControl slider;
                bool gradientFound = false;

                if (obj != null)
                {
                    slider = obj as Grasshopper.Kernel.Special.GH_GradientControl;
                    if (slider != null)
                    {
                        if (slider.Gradient != null)
                        {
                            GrassGradient = slider.Gradient;
                            gradientFound = true;
                        }
                    }
                }

                // Fallback for when the source is not a gradient control holding a gradient: the
                // wired data is read as a wrapped object and cast to a gradient. If the input
                // yields no data, the solve stops with no outputs; if the cast fails, the
                // EarthlyBrown preset is used.
                if (!gradientFound)
                {
                    Grasshopper.Kernel.Types.GH_ObjectWrapper gh_pop = null;
                    if (!DA.GetData(inputGradient, ref gh_pop)) return;

                    if (!gh_pop.CastTo(ref GrassGradient))
                        GrassGradient = Grasshopper.GUI.Gradient.GH_Gradient.EarthlyBrown();

                }
            }
           
          
           

            int Seed = 1;
            DA.GetData(6, ref Seed);

            OpenSimplexNoise OpenSimplex_Noise = new OpenSimplexNoise(Seed);

            // Has one slot per vertex, so index i of the result and of output 1 matches
            // mesh.Vertices[i].
            double[] tab_BlenderNoises = new double[mesh.Vertices.Count];
            
             // Each iteration writes only its own array slot, so the array needs no locking. The
             // loop body reads the mesh and parameters and shares one noise generator across
             // threads.
             Parallel.For(0, mesh.Vertices.Count, index =>
             {
                 tab_BlenderNoises[index] = OpenSimplex_Noise.EvaluateFractalNoiseBlender(mesh.Vertices[index], scale, time, details, roughness);
                     });


            
            // ToList gives the coloring call its own copy, so output 1 receives the computed noise
            // values exactly as stored in the array.
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(mesh, tab_BlenderNoises.ToList<double>(), GrassGradient));
            DA.SetDataList(1, tab_BlenderNoises.ToList<double>());
          
            
        }

        protected override Bitmap Icon => Nautilus.Properties.Resources.NoiseOnMeshComponent;

        public override Guid ComponentGuid => new Guid("FB84441B-3A3C-4232-B8EF-62C78F0F6DE7");
    }
}

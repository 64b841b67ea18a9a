using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Gray-Scott reaction diffusion on a mesh with one set of coefficients for all vertices (time step 1).</summary>
    public class ReactionDiffusion
    {
        private readonly ReactionDiffusionExtended reaction;

        // The vectors are repeated (last one) up to the number of vertices.
        public ReactionDiffusion(double diffusionA, double diffusionB, List<Vector3d> vectors, double directionalFactor, Mesh mesh, double feed, double kill)
        {
            var n = mesh.Vertices.Count;
            double[] Same(double value) => Enumerable.Repeat(value, n).ToArray();
            reaction = new ReactionDiffusionExtended(mesh, Same(diffusionA), Same(diffusionB), Same(feed), Same(kill),
                Tools.FillListRepeatLastToArray(vectors, n, Vector3d.XAxis), Same(directionalFactor), 1, 1);
        }

        public List<GH_Number> ListA => reaction.ListA.Select(v => new GH_Number(v)).ToList();

        public List<GH_Number> ListB => reaction.ListB.Select(v => new GH_Number(v)).ToList();

        public void Run(int iterations) => reaction.Run(iterations, gated: false);
    }
}

using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>The extended reaction diffusion keeping the concentrations of A and B at a number of evenly spaced
    /// iterations (the last one always), one branch per record.</summary>
    public class ReactionDiffusionRecord : ReactionDiffusionExtended
    {
        private readonly int records;

        public ReactionDiffusionRecord(Mesh mesh, double[] diffusionA, double[] diffusionB, double[] feed, double[] kill, Vector3d[] vectors, double[] directionalFactors, double step, double factorLaplacian, int records)
            : base(mesh, diffusionA, diffusionB, feed, kill, vectors, directionalFactors, step, factorLaplacian)
        {
            this.records = System.Math.Max(1, records);
        }

        public DataTree<double> dt_A { get; } = new DataTree<double>();

        public DataTree<double> dt_B { get; } = new DataTree<double>();

        protected override void Recorded(int iteration, int iterations)
        {
            var every = System.Math.Max(1, (iterations + records - 1) / records);
            if (iteration % every != 0 && iteration != iterations) return;
            var path = new GH_Path(dt_A.BranchCount);
            dt_A.AddRange(a, path);
            dt_B.AddRange(b, path);
        }
    }
}

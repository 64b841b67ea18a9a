using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>Settings of a differential growth step (as Blender's Differential Growth addon names them).</summary>
    public class DifferentialGrowthSettings
    {
        public double dt = 0.1;
        public double split_radius = 0.5;
        public double repulsion_radius = 1.0;
        public Vector3d scale = new Vector3d(1, 1, 1);
        public double fac_attr = 0.0;
        public double fac_rep = 1.0;
        public double fac_noise = 1.0;
        public double fac_growth_dir = 0.0;
        public Point3d growth_dir_obj = new Point3d(0, 0, 100);
        public double inhibit_base = 1.0;
        public double inhibit_shell = 0.0;
    }
}

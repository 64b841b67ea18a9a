/*
 * Produces a seeded set of random direction vectors within a cone around a main direction, with
 * the half-angle given in degrees. Inputs are clamped and converted here, and the sampling itself
 * is done by Tools.RandomVectorsSun.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
namespace Nautilus.Various
{
    public class RandomVectorDirectionalComponent : GH_Component
    {
        public RandomVectorDirectionalComponent() : base("Random Vector Directional", "RndVect", "Generate radom vector along vector", "Nautilus", "Various") { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddVectorParameter("Direction", "D", "Main direction", GH_ParamAccess.item, Vector3d.ZAxis);
            pManager.AddNumberParameter("Angle°", "A", "Half angle in degree [0.001, 180] ", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Number", "N", "Number of Vectors", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors", "V", "Random Vectors", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Vector3d direction = Vector3d.ZAxis;
            DA.GetData(0, ref direction);
            double halfAngle_Degree = 10;
            DA.GetData(1, ref halfAngle_Degree);
            // Out-of-range angles are pulled back to the nearest bound, so 0 becomes 0.001 and 200
            // becomes 180 before conversion.
            halfAngle_Degree = Tools.Clamp(halfAngle_Degree, 0.001, 180);
            // Degrees to radians: for example, 10 degrees gives about 0.1745.
            double halfAngle = halfAngle_Degree * Math.PI / 180;
            int number = 100;
            DA.GetData(2, ref number);
            int seed = 0;
            DA.GetData(3, ref seed);
            // A fresh Random seeded from the input on every solution makes the output repeat
            // exactly for the same inputs; a different seed gives a different set.
            Random rnd = new Random(seed);
            DA.SetDataList(0, Tools.RandomVectorsSun(direction, halfAngle, number, rnd));
        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.RandomVectorsComponents;

        public override Guid ComponentGuid => new Guid("4AC22BBD-BD87-421B-AD6F-517D84B52145");
    }
}

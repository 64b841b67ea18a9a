using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace ELDEREX
{
    /// <summary>
    /// Sheets of an egg crate: each planar closed curve slit where the others' sheets go through it (see
    /// MakeSlits.MakeSlitsOnCurve1), with its thickness and plane, one branch per curve. Planes closer to parallel than
    /// the angle tolerance (sine of the angle) do not cross.
    /// </summary>
    public class MakeSlitsV2
    {
        private readonly DataTree<Curve> sheets = new DataTree<Curve>();
        private readonly DataTree<double> thicknessTree = new DataTree<double>();
        private readonly DataTree<Plane> planes = new DataTree<Plane>();

        public MakeSlitsV2(List<Curve> curves, List<double> thicknesses, double tolerance, double angleTolerance)
        {
            for (var i = 0; i < curves.Count; i++)
            {
                var path = new GH_Path(i);
                sheets.AddRange(MakeSlits.SlitCurve(curves, thicknesses, i, tolerance, angleTolerance), path);
                thicknessTree.Add(thicknesses[i], path);
                curves[i].TryGetPlane(out var plane, 1e-6);
                planes.Add(plane, path);
            }
        }

        public DataTree<Curve> GetCuttedSheets() => sheets;

        public DataTree<double> GetThicknesses() => thicknessTree;

        public DataTree<Plane> GetPlanes() => planes;
    }
}

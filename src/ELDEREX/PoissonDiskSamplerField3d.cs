using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ELDEREX.Cloud
{
    /// <summary>Points in a box, no two closer than the larger of their radii, the radius following a scalar field.</summary>
    public class PoissonDiskSamplerField3d
    {
        private readonly Box box;
        private readonly FieldDiskSampler sampler;

        public PoissonDiskSamplerField3d(Box box, Func<Point3d, double> field, Interval fieldInterval, Interval radiusInterval)
        {
            this.box = box;
            sampler = new FieldDiskSampler(field, fieldInterval, radiusInterval);
        }

        public List<Point3d> Generate(int nMax, int nPerTest)
        {
            return sampler.Generate(random => (box.PointAt(random.NextDouble(), random.NextDouble(), random.NextDouble()), 0), nMax, nPerTest)
                .Select(k => k.Point).ToList();
        }
    }
}

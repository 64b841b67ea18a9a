/*
 * Computes an oriented bounding box of input geometry from a point cloud. Geometry is sampled into
 * points using the tolerance, PCATools.ComputeOBBFromPoints builds the box, and the box and its
 * plane are output.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;

using Grasshopper.Kernel.Data;
using System.Drawing;
using System.Linq;
using ELDEREX;
using Rhino;
using Grasshopper.Kernel.Types;

namespace Nautilus.Various
{
    public class OrientedBoundingBoxComponent1 : GH_Component
    {
        public OrientedBoundingBoxComponent1()
          : base("Oriented Bounding Box PCA", "OBB PCA",
              "Create an Oriented Bounding Box using PCA (Principal Component Analysis) of points",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used", GH_ParamAccess.list);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to extract points from geometry, Mesh Points are used, Curves are divided using Tolerance", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "Box", "Bounding Box", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "Pln", "Plane", GH_ParamAccess.item);
            // The plane output is hidden so that, by default, only the box is drawn in the
            // viewport.
            pManager.HideParameter(1);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            List<IGH_GeometricGoo> reference = new List<IGH_GeometricGoo>();

            if (!DA.GetDataList(0, reference))
            {
                // With no geometry on the input, the solve ends and both outputs stay empty.
                return;
            }

            double value = 0.1;

            DA.GetData(1, ref value);

            // The tolerance goes straight into point extraction without a range check.
            var referencePointCloud = GrasshopperTools.GetPointsFromIGH_geometry(reference, value);
            var obb = PCATools.ComputeOBBFromPoints(referencePointCloud);

            DA.SetData(0, obb);
            // The plane comes from the box itself, so it always matches output 0.
            DA.SetData(1, obb.Plane);

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.OrientedBoundingBoxPCA;

        public override Guid ComponentGuid => new Guid("D887357B-BD90-445B-A11D-04F904EECD12");
    }
}

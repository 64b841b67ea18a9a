/*
 * Builds a hexagonal grid of points on a mesh within a plane whose normal is the V input. The
 * plane passes through the centre of the mesh's bounding box measured along V, at the relative
 * height R. GridTools.GenerateHexagonalGridOnMesh produces the points, and a circle of radius S is
 * drawn in that plane around each point.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using Vector3d = Rhino.Geometry.Vector3d;

namespace Nautilus.Populate
{
    public class PopulateHexagonaGridComponent1 : GH_Component
    {
        public PopulateHexagonaGridComponent1() : base("Populate Hexagona Grid",
            "HexGrid",
            "Description",
            "Nautilus", "Populate")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.primary;
            }
        }
        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "G", "Geometry that can be converted to a mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vector", "V", "Z vector of plane", GH_ParamAccess.item, Vector3d.ZAxis);
            pManager.AddNumberParameter("RelativePosition", "R", "Relative height of plane [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("HexagonSize", "S", "Size of hexagon", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Jitter", "J", "Jitter coefficient [0, 1]", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points of hexagonal grid", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "C", "Circles of hexagonal grid", GH_ParamAccess.list);
        }

        #endregion

        #region Algorithm
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            #region Inputs
            IGH_GeometricGoo geometry = null;
            // The return value is not checked, so a missing geometry reaches the mesh conversion
            // below.
            DA.GetData(0, ref geometry);
            Mesh M = null;
            if (!GH_Convert.ToMesh(geometry, ref M, GH_Conversion.Both))
            {
                // A failed conversion throws instead of adding a runtime message.
                throw new Exception("Input geometry could not be converted to a mesh.");
            }
            Vector3d n = Vector3d.ZAxis;
            DA.GetData(1, ref n);
            double pc = 0.5;
            DA.GetData(2, ref pc);
            #endregion

            // The bounding box is taken in the coordinates of a plane whose normal is n, so the
            // box's third direction runs along n.
            Plane globalPlan = new Plane(Point3d.Origin, n);
            BoundingBox bBox = M.GetBoundingBox(globalPlan);
            Box boundingBox = new Box(globalPlan, bBox);
            // The box is sampled at its centre in the two plane directions and at fraction pc
            // along n. For example, if the box spans 0 to 10 along n, pc = 0.5 puts the plane
            // origin at height 5, and pc = 0 at the box's lower face.
            Plane plane = new Plane(boundingBox.PointAt(0.5, 0.5, pc), n);
            double d = 1;
            DA.GetData(3, ref d);
            double jitter = 0.0;
            DA.GetData(4, ref jitter);

            // d * 2 is passed to the grid generator, so S = 1 gives 2, while the circles below use
            // radius d, half that value.
            List<Point3d> pointGrid = GridTools.GenerateHexagonalGridOnMesh(M, plane, d * 2, jitter, 42, false);

            List<Circle> cGrid = new List<Circle>();
            foreach (var p in pointGrid)
            {
                // Each circle lies in the sampling plane's orientation, centred on its grid point.
                cGrid.Add(new Circle(plane, p, d));
            }

            DA.SetDataList(0, pointGrid);
            DA.SetDataList(1, cGrid);
        }
        #endregion

        #region Icon and Guid
        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Resources.NewComponent;
            }
        }

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("73CFF766-695C-4C38-9DCD-EC32DE3F1FC3"); }
        }
        #endregion
    }
}

/*
 * Grasshopper component that builds a spiral whose points are spread over a circle, a sphere or a
 * four-dimensional hypersphere, depending on the Dimension input. SolveInstance validates radius
 * and distance and clamps the dimension to 2, 3 or 4. It then configures an ND_mesh with
 * set_HyperSpiral before requesting points with the matching GetPoints2D, GetPoints3D or
 * GetPoints4D call. The points are interpolated into a degree 3 curve that is moved from WorldXY
 * onto the input plane. Their raw coordinates are also sent out as separate number lists.
 */
using System;
using ELDEREX;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using GH = Grasshopper;
/// <summary>
/// Implementation from StackOverFlow question :
/// How to distribute points evenly on the surface of hyperspheres in higher dimensions?
/// https://stackoverflow.com/questions/57123194/how-to-distribute-points-evenly-on-the-surface-of-hyperspheres-in-higher-dimensi
/// </summary>

namespace Nautilus
{
    public class Spiral4DComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the Spiral4DComponent class.
        /// </summary>
        public Spiral4DComponent() : base("Hyper Spiral", "4dSpiral",
          "Implementation of SampleAuthor from StackOverFlow question : " +
          "How to distribute points evenly on the surface of hyperspheres in higher dimensions? " +
          "https://stackoverflow.com/questions/57123194/how-to-distribute-points-evenly-" +
          "on-the-surface-of-hyperspheres-in-higher-dimensi", "Nautilus", "Spiral")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("External Radius", "Rext", "External radius, strictly positive", GH_ParamAccess.item, 10.0);
            pManager.AddNumberParameter("Distance", "D", "Distance between the arm", GH_ParamAccess.item, 3.0);
            pManager.AddIntegerParameter("Dimension", "N", "Dimension, if 2 2D flat spiral, in 3 3D spiral on a sphere, if 4 4D spiral", GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
            
        }
        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "C", "Spiral or part of it with 3 first coordinates", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dim1", "D1", "Coordinate in dimension 1, X", GH_ParamAccess.list);
            pManager.AddNumberParameter("Dim2", "D2", "Coordinate in dimension 2, Y", GH_ParamAccess.list);
            pManager.AddNumberParameter("Dim3", "D3", "Coordinate in dimension 3, Z", GH_ParamAccess.list);
            pManager.AddNumberParameter("Dim4", "D4", "Coordinate in dimension 4, T", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane plane_orientation = Plane.WorldXY;
            DA.GetData(0, ref plane_orientation);
            double external_radius = 10.0;
            DA.GetData(1, ref external_radius);
            // A zero or negative radius stops the solution with a warning and leaves every output
            // empty; distance is handled the same way below.
            if (external_radius <= 0) 
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "ExternalRadius must be > 0 ");
                return;
            }
            double distance = 3.0;
            DA.GetData(2, ref distance);
            if (distance <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Distance must be > 0 ");
                return;
            }
            // Distance is floored at one hundredth of the radius. With radius 10, a distance of
            // 0.05 is raised to 0.1 and a remark reports the new value.
            if (distance < external_radius / 100)
            {
                distance = external_radius / 100;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Distance ist too small, distance set to " + distance.ToString());
            }
            int N = 2;
            DA.GetData(3, ref N);
            // Dimension is clamped to 2..4 rather than rejected, so 1 becomes 2 and 7 becomes 4,
            // each with a remark.
            if (N < 2) 
            {
                N = 2;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Dimension too small, set to 2");
            }
            if(N > 4) 
            {
                N = 4;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Dimension too big, set to 4");
            }
            double tolerance = 0.01;
            // The tolerance is passed to point extraction as read, without a range check.
            DA.GetData(4, ref tolerance);
            ND_mesh mesh = new ND_mesh();
            mesh.set_HyperSpiral(N, external_radius, distance);
            var PtList = new System.Collections.Generic.List<Point3d>();
            var X = new System.Collections.Generic.List<double>(); 
            var Y = new System.Collections.Generic.List<double>();
            var Z = new System.Collections.Generic.List<double>();
            var T = new System.Collections.Generic.List<double>();
            // Exactly one of these three branches runs because N is already within 2..4. For 2 and
            // 3 the T list stays empty.
            if (N == 2) { PtList = mesh.GetPoints2D(tolerance); }
            if (N == 3) { PtList = mesh.GetPoints3D(tolerance); }
            if (N == 4) 
            {
                // In four dimensions the first three coordinates come back as Point3d values in
                // Item1 and the fourth as a separate list of doubles in Item2.
                var PtCoordList = mesh.GetPoints4D(tolerance);
                PtList = PtCoordList.Item1; 
                T = PtCoordList.Item2;
            }
            // The X, Y and Z lists are taken from the points before the plane transform below.
            // They are therefore coordinates relative to WorldXY, not to the input plane.
            for (int i = 0; i < PtList.Count; i++) 
            {
                X.Add(PtList[i].X);
                Y.Add(PtList[i].Y);
                Z.Add(PtList[i].Z);
            }
            // A degree 3 interpolated curve passes through every point. It is built in WorldXY and
            // then mapped so that the input plane's origin and axes take the place of the world
            // ones.
            Curve H = Curve.CreateInterpolatedCurve(PtList, 3);
            H.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane_orientation));
            DA.SetData(0, H);
            DA.SetDataList(1, X);
            DA.SetDataList(2, Y);
            DA.SetDataList(3, Z);
            DA.SetDataList(4, T);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.Spiral4DComponent;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("BEF1A6E6-4C70-44EE-8781-C61D295026D7"); }
        }
    }
}

/*
 * Produces agate-like rings by repeatedly offsetting a closed planar curve, with optional
 * inclusion points that each join in once a given offset distance is reached. The curve and points
 * are mapped into the world XY plane, the rings are computed there by Polyline3D.OffsetAgate, and
 * each resulting polyline is mapped back onto the curve's own plane. The branch paths of the
 * result are kept unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper;
using ELDEREX;
using Grasshopper.Kernel.Data;
using Nautilus.Properties;


namespace Nautilus
{
  public class AgateMakerComponent : GH_Component
  {
    public AgateMakerComponent() : base("Agate Maker", "Agate", "Offset a curve and a set of points inclusion in order to generate a sort of Agate, Agate (Nervous System style) see the https://discourse.mcneel.com/t/agate-nervous-style/99549 https://n-e-r-v-o-u-s.com/blog/?p=7821", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddCurveParameter("Curve", "C", "Planar closed curve", GH_ParamAccess.item);
      pManager.AddNumberParameter("Offset", "O", "Offset distance between curves", GH_ParamAccess.item, 0.1);
      pManager[1].Optional = true;
      pManager.AddPointParameter("Points", "P", "Points that will act as inclusion", GH_ParamAccess.list);
      pManager[2].Optional = true;
      pManager.AddNumberParameter("Distances", "D", "Each distance will tell the tool when to activate the inclusion during the offset, if not enough values, the last value will be used", GH_ParamAccess.list, 1);
      pManager[3].Optional = true;
      pManager.AddIntegerParameter("Max Rings", "M", "Maximum number of rings", GH_ParamAccess.item, 100);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance, can't be less than 1/100 000 of the curve size", GH_ParamAccess.item, 0.01);

    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Polylines", "Pl", "Various rings", GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A licence level below 1 only adds an error message. The computation still runs, and the
      // message describes its results as partial.
      int licence = SingletonLicence.Instance.GetLicenceLevel();
      if (licence < 1)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
      }


      Rhino.Geometry.Curve curve = null;

      if (!DA.GetData(0, ref curve))
        return;

      double offset = 0.1;
      DA.GetData(1, ref offset);
      var pts = new List<Point3d>();
      DA.GetDataList(2, pts);
      var dists = new List<double>();
      DA.GetDataList(3, dists);
      // An empty distance list is given a single 1 so that there is a last value to repeat.
      if (dists.Count == 0)
      {
        dists.Add(1);
      }
      // This makes one distance per point. Following the input's rule, three points with D = {0.5,
      // 2} become {0.5, 2, 2}.
      dists = Tools.FillListRepeatLast<double>(dists, pts.Count, 1).ToList();
      int max = 100;
      DA.GetData(4, ref max);
      // Zero or negative ring counts are raised to 1.
      if (max <= 1) { max = 1; }
      double tol = 0.01;
      DA.GetData(5, ref tol);

      var bb = curve.GetBoundingBox(false);

      // Tolerance has a floor of 1/100000 of the bounding-box diagonal. For a diagonal of 200 the
      // floor is 0.002, so a requested 0.001 becomes 0.002.
      if (tol <= bb.Diagonal.Length / 100000)
        tol = bb.Diagonal.Length / 100000;

      // The plane test comes before the closed test, so a non-planar curve reports the plane error
      // even if it is also open.
      if (curve.TryGetPlane(out var plane))
      {
        if (curve.IsClosed)
        {
          // OffsetAgate works on geometry in world XY, so the curve is copied and moved there
          // rather than transformed in place.
          var plToXY = Transform.PlaneToPlane(plane, Plane.WorldXY);
          var curveLoc = curve.DuplicateCurve();
          curveLoc.Transform(plToXY);

          var pt3DListTransformed = new List<Point3d>();
          foreach (var pt in pts)
          {
            var ptl = pt;
            ptl.Transform(plToXY);
            // A point lying off the curve's plane keeps its distance from that plane as Z after
            // the transform. Zeroing Z projects it onto the plane of the rings.
            ptl.Z = 0;
            pt3DListTransformed.Add(ptl);
          }

          var output = Polyline3D.OffsetAgate(curveLoc, offset, pt3DListTransformed, dists, max, tol);

          var ptree = new DataTree<Polyline>();
          // This inverse mapping returns each polyline copy to the original curve plane.
          var XYToPl = Transform.PlaneToPlane(Plane.WorldXY, plane);

          for (int i = 0; i < output.BranchCount; i++)
          {
            var temp = new List<Polyline>();

            foreach (var p in output.Branch(i))
            {
              var pt = p.Duplicate();
              pt.Transform(XYToPl);
              temp.Add(pt);
            }
            // Each branch path from OffsetAgate is reused, so the tree structure of the output
            // matches the computed rings.
            ptree.AddRange(temp, output.Path(i));
          }
          DA.SetDataTree(0, ptree);
          // Returning here stops the error messages below from being added after a successful run.
          return;
        }

        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve must be closed");
        return;
      }
      AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Can't get a plane form this curve");
    }

    protected override System.Drawing.Bitmap Icon => Resources.AgateComponent;

    public override Guid ComponentGuid
    {
      get { return new Guid("99BC3551-1775-4555-A89B-621D7249C880"); }
    }
  }
}

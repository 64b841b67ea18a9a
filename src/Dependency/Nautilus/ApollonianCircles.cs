/*
 * Four Grasshopper components that each build an Apollonian gasket by delegating to CircleTools.
 * They differ only in how the starting configuration is given: three radii, a circle with a count
 * of inner circles, a circle with a radius ratio, or a closed planar curve. Every one also reads a
 * recursion count, minimum radius, tolerance and parallel flag, and passes them on in that order.
 * Each copies the two trees of the returned tuple to its Circles and Curves outputs unchanged.
 */
using System;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Nautilus;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus
{
  /// <summary>
  /// Starts the gasket from three mutually tangent circles given only by their radii, built in the
  /// world XY plane.
  /// </summary>
  public class ApollonianGasket3radiusesComponent : GH_Component
  {
    public ApollonianGasket3radiusesComponent() : base("Apollonian Gasket 3 Circles", "Apollonian3", "Make an Appolonian Gasket in XY plane using 3 circles radiuses", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddNumberParameter("Radius A", "rA", "Radius of first tangent circle", GH_ParamAccess.item, 1);
      pManager.AddNumberParameter("Radius B", "rB", "Radius of second tangent circle", GH_ParamAccess.item, 1);
      pManager.AddNumberParameter("Radius C", "rC", "Radius of third tangent circle", GH_ParamAccess.item, 1);
      pManager.AddIntegerParameter("Recursions", "nR", "Number of recursions [1, 10]", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Min Radius", "minR", "Minimal radius", GH_ParamAccess.item, 0.1);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.001);
      pManager.AddBooleanParameter("Parallel", "P", "If true, parallel calculation", GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCircleParameter("Circles", "C", "Circles", GH_ParamAccess.tree);
      pManager.AddCurveParameter("Curves", "Cuts", "Curves", GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      double radiusA = 1;
      DA.GetData(0, ref radiusA);
      double radiusB = 1;
      DA.GetData(1, ref radiusB);
      double radiusC = 1;
      DA.GetData(2, ref radiusC);
      // The local initial values apply only if GetData fails. An unconnected input still delivers
      // its registered default, which for recursions is 3, not this 2.
      int rc = 2;
      DA.GetData(3, ref rc);
      double minr = 0.1;
      DA.GetData(4, ref minr);
      double tol = 0.001;
      DA.GetData(5, ref tol);
      bool parallel = true;
      DA.GetData(6, ref parallel);
      // This three-radius overload is picked by its three leading doubles. The recursion range [1,
      // 10] from the input description is not enforced here.
      var output = CircleTools.ApollonianGasket(radiusA, radiusB, radiusC, rc, minr, tol, parallel);

      // Item1 is the circle tree and Item2 the curve tree. Both keep whatever branch paths
      // CircleTools produced.
      DA.SetDataTree(0, output.Item1);
      DA.SetDataTree(1, output.Item2);

    }

    protected override System.Drawing.Bitmap Icon => Resources.Apollonian3Radiuses;

    public override Guid ComponentGuid
    {
      get { return new Guid("6C72D27D-8E17-465D-AE11-B3BF5346E0A1"); }
    }
  }

  /// <summary>
  /// Starts the gasket from an outer circle with a number of inner circles arranged in a polar
  /// array inside it.
  /// </summary>
  public class ApollonianGasketArrayOfCirclesComponent : GH_Component
  {
    public ApollonianGasketArrayOfCirclesComponent() : base("Apollonian Gasket Array of Circles", "ApollonianN", "Make an Appolonian Gasket using a circle and a polar array of inner circles", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Circle(10) is a radius-10 circle centred on the world origin in the XY plane. This is the
      // value used when nothing is connected.
      pManager.AddCircleParameter("Circle", "C", "circle", GH_ParamAccess.item, new Circle(10));
      pManager.AddIntegerParameter("Number of Circles", "N", "Number of inner circles", GH_ParamAccess.item, 2);
      pManager.AddIntegerParameter("Recursions", "nR", "Number of recursions [1, 10]", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Min Radius", "minR", "Minimal radius", GH_ParamAccess.item, 0.1);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.001);
      pManager.AddBooleanParameter("Parallel", "P", "If true, parallel calculation", GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCircleParameter("Circles", "Cs", "Circles", GH_ParamAccess.tree);
      pManager.AddCurveParameter("Curves", "Cuts", "Curves", GH_ParamAccess.tree);
    }


    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Circle circle = new Circle(10);
      DA.GetData(0, ref circle);
      int nbC = 2;
      DA.GetData(1, ref nbC);
      int rc = 2;
      DA.GetData(2, ref rc);
      double minr = 0.1;
      DA.GetData(3, ref minr);
      double tol = 0.001;
      DA.GetData(4, ref tol);
      bool parallel = true;
      DA.GetData(5, ref parallel);

      // Overload resolution depends on nbC being an int. If it became a double, this call would
      // bind to the ratio overload used by the two-circle component instead.
      var output = CircleTools.ApollonianGasket(circle, nbC, rc, minr, tol, parallel);



      DA.SetDataTree(0, output.Item1);
      DA.SetDataTree(1, output.Item2);

    }

    protected override System.Drawing.Bitmap Icon => Resources.ApollonianArray;

    public override Guid ComponentGuid
    {
      get { return new Guid("2E17C2EE-C04C-4E4F-8B1D-F602333FEA4E"); }
    }
  }

  /// <summary>
  /// Starts the gasket from an outer circle and two inner circles whose radii are split from the
  /// outer radius by a ratio.
  /// </summary>
  public class ApollonianGasketOnInCircleComponent : GH_Component
  {
    public ApollonianGasketOnInCircleComponent() : base("Apollonian Gasket 2 Circles", "Apollonian2", "Make an Appolonian Gasket using a circle and an 2 inner circles defined by a ratio of the outer circle radius", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddCircleParameter("Circle", "C", "circle", GH_ParamAccess.item, new Circle(10));
      // Per this description, with the default circle of radius 10 and ratio 0.6, the inner radii
      // are 6 and 4, which sum to the outer radius of 10.
      pManager.AddNumberParameter("Ratio", "R", "Ratio of radius for one of the inner circle, the other radius is (1-ration)*radius", GH_ParamAccess.item, 0.6);
      pManager.AddIntegerParameter("Recursion", "nR", "Number of recursions [1, 10]", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Min Radius", "minR", "Minimal radius", GH_ParamAccess.item, 0.1);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.001);
      pManager.AddBooleanParameter("Parallel", "P", "If true, parallel calculation", GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCircleParameter("Circles", "Cs", "Circles", GH_ParamAccess.tree);
      pManager.AddCurveParameter("Curves", "Cuts", "Curves", GH_ParamAccess.tree);
    }


    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Circle circle = new Circle(10);
      DA.GetData(0, ref circle);
      double ratio = 0.6;
      DA.GetData(1, ref ratio);
      int rc = 2;
      DA.GetData(2, ref rc);
      double minr = 0.1;
      DA.GetData(3, ref minr);
      double tol = 0.001;
      DA.GetData(4, ref tol);
      bool parallel = true;
      DA.GetData(5, ref parallel);

      // The ratio is passed as a double, which selects the ratio overload rather than the
      // circle-count overload that takes an int.
      var output = CircleTools.ApollonianGasket(circle, ratio, rc, minr, tol, parallel);

      DA.SetDataTree(0, output.Item1);
      DA.SetDataTree(1, output.Item2);
    }

    protected override System.Drawing.Bitmap Icon => Resources.Apollonian2Circles;

    public override Guid ComponentGuid
    {
      get { return new Guid("5B06A609-F76E-4C74-A94F-0A26E57A8352"); }
    }
  }




  /// <summary>
  /// Starts the gasket from a closed planar curve made of three or more segments.
  /// </summary>
  public class ApollonianGasketPolyCurveComponent : GH_Component
  {
    public ApollonianGasketPolyCurveComponent() : base("Apollonian Gasket from PolyCurve", "ApollonianN", "Make an Appolonian Gasket using a PolyCurve (3 or more segments)", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddCurveParameter("Curve", "C", "Curve", GH_ParamAccess.item);
      pManager.AddIntegerParameter("Recursions", "nR", "Number of recursions [1, 10]", GH_ParamAccess.item, 3);
      pManager.AddNumberParameter("Min Radius", "minR", "Minimal radius", GH_ParamAccess.item, 0.1);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.001);
      pManager.AddBooleanParameter("Parallel", "P", "If true parallel calculation", GH_ParamAccess.item, true);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCircleParameter("Circles", "Cs", "Circles", GH_ParamAccess.tree);
      pManager.AddCurveParameter("Curves", "Cuts", "Curves", GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Curve curve = null;
      // The curve input has no default value, so an unconnected or empty input returns here and
      // leaves both outputs unset.
      if (!DA.GetData(0, ref curve))
        return;

      int rc = 2;
      DA.GetData(1, ref rc);
      double minr = 0.1;
      DA.GetData(2, ref minr);
      double tol = 0.001;
      DA.GetData(3, ref tol);
      bool parallel = true;
      DA.GetData(4, ref parallel);

      // The curve is passed untouched. Any check that it is closed, planar or has enough segments
      // happens inside CircleTools.
      var output = CircleTools.ApollonianCircleFromClosedPlanarCurve(curve, rc, minr, tol, parallel);



      DA.SetDataTree(0, output.Item1);
      DA.SetDataTree(1, output.Item2);

    }

    protected override System.Drawing.Bitmap Icon => Resources.apollonianPolyCurve;

    public override Guid ComponentGuid
    {
      get { return new Guid("BD286A42-2389-435A-8E4F-85087DDD9F81"); }
    }
  }
}

/*
 * Runs DelaunayUtils.MedialAxisFromCurve on one curve, using a point count the user gives directly
 * rather than one derived from the curve length, and publishes its five results. The count,
 * tolerance and method flag reach DelaunayUtils exactly as supplied.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using VoronoiLib;
using ELDEREX;

namespace Nautilus
{
  public class MedialAxisFromOneCurveComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the MedialAxisFromOneCurveComponent class.
    /// </summary>
    public MedialAxisFromOneCurveComponent()
      : base("Medial Axis From One Curve", "MedialAxis",
        "Extract the medial axis from a planar curve",
        "Nautilus", "Curve")
    {
    }

    /// <summary>
    /// Hidden exposure keeps the component off the toolbar while it still loads in existing
    /// definitions.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Item access makes Grasshopper call SolveInstance once for each incoming curve.
      pManager.AddCurveParameter("Curve", "C", "Planar curve", GH_ParamAccess.item);
      // The count is not clamped here, so values of any size are passed through unchanged.
      pManager.AddIntegerParameter("Number of Points", "N", "Number of points on curve used to make the Voronoi diagram that will be used to make the calculation", GH_ParamAccess.item, 100);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
      pManager.AddBooleanParameter("GrasshopperMethod", "G", "if true Grasshopper Voronoi or other library", GH_ParamAccess.item, true);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Polyline", "Pl", "Polyline used", GH_ParamAccess.item);
      pManager.AddCurveParameter("Voronoi Cells", "Ce", "Voronoi cells generated and cutted", GH_ParamAccess.list);
      pManager.AddLineParameter("Lines", "Li", "Lines linking the curve to the medial axis, sort of ribs", GH_ParamAccess.list);
      pManager.AddCircleParameter("Circles", "Ci", "Circles inscribed", GH_ParamAccess.list);
      pManager.AddCurveParameter("Medial Axis", "Ma", "Polylines representing Medial Axis", GH_ParamAccess.list);
    }

    /// <summary>
    /// Solve instance
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Curve curve = null;
      // If no curve arrives, the method returns before any output is set.
      if (!DA.GetData("Curve", ref curve))
        return;

      var number = 100; DA.GetData("Number of Points", ref number);
      var tolerance = 0.01; DA.GetData("Tolerance", ref tolerance);
      bool grasshopper = true; DA.GetData("GrasshopperMethod", ref grasshopper);

      // The out parameters come back in the order polyline, lines, cells, medial axis, circles.
      // The SetData calls below map them to the registered output order, putting cells at 1 and
      // lines at 2.
      DelaunayUtils.MedialAxisFromCurve(curve, number, tolerance, grasshopper, out var polyline_out, out var lst_lines, out var lst_cells, out var lst_medialAxis, out var lst_circles);
      DA.SetData(0, polyline_out);
      DA.SetDataList(1, lst_cells);
      DA.SetDataList(2, lst_lines);
      DA.SetDataList(3, lst_circles);
      DA.SetDataList(4, lst_medialAxis);
    }

    /// <summary>
    /// Gets the icon
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.MedialAxisFromCurveComponent;

    /// <summary>
    /// Gets the Guid.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{E8F5A7FF-E7A0-413E-8648-0487591AF236}");
  }
}

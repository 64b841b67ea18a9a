/*
 * Computes medial-axis data for one flat list of planar curves per call. Each curve's sample count
 * is its length divided by Distance, clamped to the range 4 to 10000.
 * DelaunayUtils.MedialAxisFromCurve then runs on the curves in parallel, filling arrays indexed by
 * curve position so that the output order matches the input order. The sampled polylines are
 * output as a list. GrasshopperTools.ConvertToGHDataStructure turns the four per-curve result
 * collections into trees.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using GH_IO;
using GH_IO.Serialization;
using VoronoiLib;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System.Threading.Tasks;
using Grasshopper;
using ELDEREX;

namespace Nautilus
{
  public class MedialAxisFromCurvesComponent_DEPRECATED : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the MedialAxisFromCurvesComponent_DEPRECATED class.
    /// </summary>
    public MedialAxisFromCurvesComponent_DEPRECATED()
      : base("Medial Axis From Curves", "MedialAxis",
        "Extract the medial axis from planar curves",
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
      // List access makes Grasshopper call SolveInstance once for each incoming list of curves.
      pManager.AddCurveParameter("Curves", "Cs", "Planar curves", GH_ParamAccess.list);
      pManager.AddNumberParameter("Distance", "Di", "Distance between points on Curve to generate the Voronoi, limit of 20 000 points per curve", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
      pManager.AddBooleanParameter("GrasshopperMethod", "G", "if true Grasshopper method or other library", GH_ParamAccess.item, true);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      // The polylines are output as a flat list, one per input curve, at index 0, and the output
      // is hidden from preview.
      pManager.AddCurveParameter("Polyline", "Pl", "Polyline used (hidden)", GH_ParamAccess.list);
      pManager.HideParameter(0);
      pManager.AddCurveParameter("Voronoi Cells", "Ce", "Voronoi cells generated and cutted (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(1);
      pManager.AddLineParameter("Lines", "Li", "Lines linking the curve to the medial axis (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(2);
      pManager.AddCircleParameter("Circles", "Ci", "Circles inscribed (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(3);
      pManager.AddCurveParameter("Medial Axis", "Ma", "Polylines representing Medial Axis", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Solve instance
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      var lst_curves = new List<Curve>();
      // If no curves arrive, the method returns before any output is set.
      if (!DA.GetDataList("Curves", lst_curves))
        return;

      // Flooring at 1e-10 stops a zero or negative distance from making the division below
      // infinite or negative; the huge count that results is capped at 10000.
      var distance = 1.0; DA.GetData("Distance", ref distance); if (distance <= 1e-10) distance = 1e-10;
      var tolerance = 0.01; DA.GetData("Tolerance", ref tolerance);
      bool grasshopper = true; DA.GetData("GrasshopperMethod", ref grasshopper);

      // The arrays are presized so that each parallel iteration writes only its own index and the
      // results stay in input order.
      Polyline[] lst_curveAsPolyline_out = new Polyline[lst_curves.Count];
      List<Polyline>[] lst_lst_cells = new List<Polyline>[lst_curves.Count];
      List<Polyline>[] lst_lst_medialAxis_out = new List<Polyline>[lst_curves.Count];
      List<Line>[] lst_lst_lines = new List<Line>[lst_curves.Count];
      List<Circle>[] lst_lst_circles = new List<Circle>[lst_curves.Count];

      // Calls to DelaunayUtils.MedialAxisFromCurve run at the same time on different curves, so it
      // must not rely on shared mutable state.
      Parallel.For(0, lst_curves.Count, i =>
      {
        var curve = lst_curves[i];

        // For example, a length of 37.5 with distance 2 gives 18.75, which truncates to 18 points.
        // Anything below 4 is raised to 4.
        var number = (int)(curve.GetLength() / distance);
        number = Math.Max(4, Math.Min(number, 10000));

        DelaunayUtils.MedialAxisFromCurve(curve, number, tolerance, grasshopper, out Polyline curveAsPolyline_out, out List<Line> lst_lines, out List<Polyline> lst_cells, out List<Polyline> lst_medialAxis_out, out List<Circle> lst_circles);
        lst_curveAsPolyline_out[i] = curveAsPolyline_out;
        lst_lst_cells[i] = lst_cells;
        lst_lst_lines[i] = lst_lines;
        lst_lst_circles[i] = lst_circles;
        lst_lst_medialAxis_out[i] = lst_medialAxis_out;
      });
      
      // Index 0 is the list output, and indices 1 to 4 are the tree outputs, in registration
      // order.
      DA.SetDataList(0, lst_curveAsPolyline_out.ToList());
      DA.SetDataTree(1, GrasshopperTools.ConvertToGHDataStructure(lst_lst_cells.ToList()));
      DA.SetDataTree(2, GrasshopperTools.ConvertToGHDataStructure(lst_lst_lines.ToList()));
      DA.SetDataTree(3, GrasshopperTools.ConvertToGHDataStructure(lst_lst_circles.ToList()));
      DA.SetDataTree(4, GrasshopperTools.ConvertToGHDataStructure(lst_lst_medialAxis_out.ToList()));
    }

    /// <summary>
    /// Gets the icon
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.MedialAxisFromCurveComponent;

    /// <summary>
    /// Gets the Guid.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{B1715160-0EA2-4171-A3CC-2531E2D461FF}");
  }
}

/*
 * Computes medial-axis data for every curve in every branch of a curve tree. Within each branch,
 * curves are processed in parallel. Each curve's sample count is its length divided by Distance,
 * clamped to the range 4 to 10000. DelaunayUtils.MedialAxisFromCurve then returns a sampled
 * polyline, Voronoi cells, linking lines, inscribed circles and medial-axis polylines. Results go
 * into arrays indexed by curve position, so each parallel iteration writes only its own slot and
 * the output order follows the input order. Each array is then appended under path {b}, where b is
 * the branch index, and the five trees are set in registration order.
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
  public class MedialAxisFromCurvesComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the MedialAxisFromCurvesComponent class.
    /// </summary>
    public MedialAxisFromCurvesComponent()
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
      pManager.AddCurveParameter("Curves", "Cs", "Planar curves", GH_ParamAccess.tree);
      // SolveInstance turns this spacing into a point count for each curve by dividing the curve
      // length by it.
      pManager.AddNumberParameter("Distance", "Di", "Distance between points on Curve to generate the Voronoi, limit of 20 000 points per curve", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
      // The flag is passed unchanged to DelaunayUtils.MedialAxisFromCurve as its method selector.
      pManager.AddBooleanParameter("GrasshopperMethod", "G", "if true Grasshopper method or other library", GH_ParamAccess.item, true);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      // HideParameter takes the index in registration order, so outputs 0 to 3 are hidden from
      // preview and the Medial Axis output at index 4 stays visible.
      pManager.AddCurveParameter("Polyline", "Pl", "Polyline used (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(0);
      pManager.AddCurveParameter("Voronoi Cells", "Ce", "Voronoi cells generated and cutted (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(1);
      pManager.AddLineParameter("Lines", "Li", "Lines linking the curve to the medial axis (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(2);
      pManager.AddCircleParameter("Circles", "Ci", "Circles inscribed (hidden)", GH_ParamAccess.tree);
      pManager.HideParameter(3);
      // Index 4 is the only output left visible in the viewport preview.
      pManager.AddCurveParameter("Medial Axis", "Ma", "Polylines representing Medial Axis", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Solve instance
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!DA.GetDataTree("Curves", out GH_Structure<GH_Curve> curves))
        return;

      // The conversion lets each branch be read as a List<Curve> for indexing inside the parallel
      // loop.
      DataTree<Curve> curvesTree = GrasshopperTools.GH_Structure_Curve_to_DataTree(curves);

      // A zero or negative distance would make the division below infinite or negative. Flooring
      // it at 1e-10 keeps it positive, and the resulting huge count is then capped at 10000.
      var distance = 1.0; DA.GetData("Distance", ref distance); if (distance <= 1e-10) distance = 1e-10;
      var tolerance = 0.01; DA.GetData("Tolerance", ref tolerance);
      bool grasshopper = true; DA.GetData("GrasshopperMethod", ref grasshopper);
      
      // The structures hold IGH_Goo so that the casts below can append converted results of any
      // type.
      GH_Structure<IGH_Goo> outCurveAsPolyline = new GH_Structure<IGH_Goo>();
      GH_Structure<IGH_Goo> outCells = new GH_Structure<IGH_Goo>();
      GH_Structure<IGH_Goo> outLines = new GH_Structure<IGH_Goo>();
      GH_Structure<IGH_Goo> outCircles = new GH_Structure<IGH_Goo>();
      GH_Structure<IGH_Goo> outMedialAxis = new GH_Structure<IGH_Goo>();

      // Branches run one after another; only the curves inside a branch are processed in parallel.
      for (int b = 0; b < curvesTree.BranchCount; b++)
      {
        List<Curve> lst_curves = curvesTree.Branch(b);

        // The arrays are sized to the curve count before the parallel loop, so iteration i writes
        // only index i and no collection is shared between threads.
        Polyline[] lst_curveAsPolyline_out = new Polyline[lst_curves.Count];
        List<Polyline>[] lst_lst_cells = new List<Polyline>[lst_curves.Count];
        List<Polyline>[] lst_lst_medialAxis_out = new List<Polyline>[lst_curves.Count];
        List<Line>[] lst_lst_lines = new List<Line>[lst_curves.Count];
        List<Circle>[] lst_lst_circles = new List<Circle>[lst_curves.Count];

        // Calls to DelaunayUtils.MedialAxisFromCurve run at the same time on different curves, so
        // it must not rely on shared mutable state.
        Parallel.For(0, lst_curves.Count, i =>
        {
          var curve = lst_curves[i];

          // For example, a curve of length 250 with distance 1 gives 250 points. A length of 2
          // gives 2, which is raised to 4, and a length of 50000 is capped at 10000.
          var number = (int)(curve.GetLength() / distance);
          number = Math.Max(4, Math.Min(number, 10000));

          DelaunayUtils.MedialAxisFromCurve(curve, number, tolerance, grasshopper, out Polyline curveAsPolyline_out, out List<Line> lst_lines, out List<Polyline> lst_cells, out List<Polyline> lst_medialAxis_out, out List<Circle> lst_circles);
          lst_curveAsPolyline_out[i] = curveAsPolyline_out;
          lst_lst_cells[i] = lst_cells;
          lst_lst_lines[i] = lst_lines;
          lst_lst_circles[i] = lst_circles;
          lst_lst_medialAxis_out[i] = lst_medialAxis_out;
        });

        // Results are appended under a new path {b} built from the branch index, not under the
        // source path. For example, input branches {0;0} and {0;1} come out as {0} and {1}.
        outCurveAsPolyline.AppendRange((IEnumerable<IGH_Goo>)GrasshopperTools.ConvertTOGHCurveList(lst_curveAsPolyline_out.ToList()), new GH_Path(b));
        outCells.AppendRange((IEnumerable<IGH_Goo>)GrasshopperTools.ConvertToGHDataStructure(lst_lst_cells.ToList()), new GH_Path(b));
        outLines.AppendRange((IEnumerable<IGH_Goo>)GrasshopperTools.ConvertToGHDataStructure(lst_lst_lines.ToList()), new GH_Path(b));
        outCircles.AppendRange((IEnumerable<IGH_Goo>)GrasshopperTools.ConvertToGHDataStructure(lst_lst_circles.ToList()), new GH_Path(b));
        outMedialAxis.AppendRange((IEnumerable<IGH_Goo>)GrasshopperTools.ConvertToGHDataStructure(lst_lst_medialAxis_out.ToList()), new GH_Path(b));
      }

      // The output indices 0 to 4 match the registration order: polyline, cells, lines, circles,
      // medial axis.
      DA.SetDataTree(0, outCurveAsPolyline);
      DA.SetDataTree(1, outCells);
      DA.SetDataTree(2, outLines);
      DA.SetDataTree(3, outCircles);
      DA.SetDataTree(4, outMedialAxis);
    }

    /// <summary>
    /// Gets the icon
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.MedialAxisFromCurveComponent;

    /// <summary>
    /// Gets the Guid.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{4707B25D-3E3F-4905-9C7D-00459DC0258C}");
  }
}

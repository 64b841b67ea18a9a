/*
 * Turns each branch of a tree of rib lines into cell outlines, with the number of cells derived
 * from a target cell area. SolveInstance reads the scalar inputs once and then handles each branch
 * in turn. It divides the branch area from CurveTools.AreaFromLines by the target area and clamps
 * the result to the range 2 to 1000. It then passes that count, with the shared start, end, shift
 * and width values, to CurveTools.LinesToCellsOfEqualArea. The returned curves go under the source
 * branch's own path, so the output tree mirrors the input tree.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper;


namespace Nautilus
{
  public class LineToCellsAreaComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the LineToCellsAreaComponent class.
    /// </summary>
    public LineToCellsAreaComponent()
      : base("Lines To Cells : Area", "LinesToCells",
        "Genertate cells from lines forming a closed path. The number of cells is determined by a target area and is limited between [0 1000]",
        "Nautilus", "Curve")
    {
    }

    /// <summary>
    /// Secondary exposure places the component in the second group of its panel section.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.secondary;

    /// <summary>
    /// Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      // Tree access lets the component handle every branch in one call, with each branch treated
      // as its own set of ribs.
      pManager.AddLineParameter("Lines", "Li", "List of lines that are oriented and are sort of ribs", GH_ParamAccess.tree);
      pManager.AddNumberParameter("Relative position Start", "tStart", "Relative position on the ribs line generally [0, 1] but could be extended", GH_ParamAccess.item, 0.0);
      pManager.AddNumberParameter("Relative position End", "tEnd", "Relative position on the ribs line generally [0, 1] but could be extended", GH_ParamAccess.item, 1.0);
      // SolveInstance uses this value as a divisor of the branch area from
      // CurveTools.AreaFromLines, after raising it to at least 1e-6.
      pManager.AddNumberParameter("Area", "A", "Area of a single cell going from 0 to 1", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Width", "W", "Relative width of cell, 0 no width, 1 full width [0, 1]", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Shift", "S", "Relative shift of the beginning of the cells", GH_ParamAccess.item, 0.0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Cells", "C", "Cells as polyline", GH_ParamAccess.tree);
    }

    /// <summary>
    /// Solve instance
    /// </summary>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A licence level below 1 only posts an error message: execution goes on and the output is
      // still set.
      if (SingletonLicence.Instance.GetLicenceLevel() < 1)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");

      if (!DA.GetDataTree("Lines", out GH_Structure<GH_Line> lines))
        return;

      // Converting to DataTree<Line> lets each branch be read as a List<Line>, with its path kept
      // beside it.
      DataTree<Line> linesTree = GrasshopperTools.GH_Structure_Line_to_DataTree(lines);

      var tstart = 0.0; DA.GetData("Relative position Start", ref tstart);
      var tend = 1.0; DA.GetData("Relative position End", ref tend);
      // Flooring at 1e-6 keeps the division below finite and positive; an area of 0 or a negative
      // area becomes 1e-6.
      var area = 1.0; DA.GetData("Area", ref area); if (area <= 1e-6) area = 1e-6;
      var width = 1.0; DA.GetData("Width", ref width);
      var shift = 0.0; DA.GetData("Shift", ref shift);

      GH_Structure<GH_Curve> cells = new GH_Structure<GH_Curve>();
      for (int l = 0; l < linesTree.BranchCount; l++)
      {
        List<Line> li = linesTree.Branch(l);
        // The cast truncates toward zero. For example, a branch area of 10.7 with a target of 2.5
        // gives 4.28, so 4 cells.
        var numberOfLines = (int)(CurveTools.AreaFromLines(li) / area);
        // At least 2 and at most 1000 cells are made. A target larger than the branch area gives 0
        // here, which becomes 2, and a tiny target gives a huge count, which becomes 1000.
        if (numberOfLines < 2) numberOfLines = 2; if (numberOfLines > 1000) numberOfLines = 1000;
        // The mode argument is fixed at 0, which the Mode input description of
        // LinesToNumberOfCellsComponent calls equal area. Width is the last argument, after mode.
        var curvesCell = CurveTools.LinesToCellsOfEqualArea(li, tstart, tend, numberOfLines, shift, 0, width);

        // The source branch's path is reused so that the cells stay matched to the ribs they came
        // from.
        GH_Path path = linesTree.Path(l);
        foreach (Curve curve in curvesCell)
          cells.Append(new GH_Curve(curve), path);
      }
      // Index 0 is the Cells output, the only output this component registers.
      DA.SetDataTree(0, cells);
    }

    /// <summary>
    /// Gets the icon
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.EqualAreaCellsComponent;

    /// <summary>
    /// Gets the Guid.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{7711D617-A54F-48AE-918A-D33B54B25E95}");
  }
}

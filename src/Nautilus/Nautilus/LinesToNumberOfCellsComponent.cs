/*
 * Builds a chosen number of cells from one flat list of rib lines. SolveInstance reads the lines
 * and settings and raises the cell count to at least 2. It passes everything, including the Mode
 * integer, straight to CurveTools.LinesToCellsOfEqualArea, and the returned curves become the
 * Cells output. The count comes directly from the input, not from an area, and no upper limit is
 * applied here. Because the lines input uses list access, Grasshopper calls SolveInstance once for
 * each list it receives.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Collections.Generic;
using ELDEREX;

namespace Nautilus
{
  /// <summary>
  /// LinesToNumberOfCellsComponent
  /// </summary>
  public class LinesToNumberOfCellsComponent : GH_Component
  {
    /// <summary>
    /// Initializes a new instance of the LinesToNumberOfCellsComponent class.
    /// </summary>
    public LinesToNumberOfCellsComponent()
      : base("Lines To Cells : Number", "EqualAreaCells",
        "generate a given number of equal area cells along a tween curve that is generated using the ribs (quasi parallel lines)",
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
      // List access means a tree input is processed one branch per SolveInstance call, and each
      // call produces its own list of cells.
      pManager.AddLineParameter("Lines", "Li", "List of lines that are oriented and are sort of ribs", GH_ParamAccess.list);
      pManager.AddNumberParameter("Relative position Start", "tStart", "Relative position on the ribs line generally [0, 1] but could be extended", GH_ParamAccess.item, 0.0);
      pManager.AddNumberParameter("Relative position End", "tEnd", "Relative position on the ribs line generally [0, 1] but could be extended", GH_ParamAccess.item, 1.0);
      // The default of 10 cells applies when nothing is connected; SolveInstance raises any count
      // below 2.
      pManager.AddIntegerParameter("Number of cells", "n", "Number of cells", GH_ParamAccess.item, 10);
      pManager.AddNumberParameter("Width", "W", "Relative width of cell, 0 no width, 1 full width [0, 1]", GH_ParamAccess.item, 1.0);
      pManager.AddNumberParameter("Shift", "S", "Relative shift of the beginning of the cells", GH_ParamAccess.item, 0.0);
      // The integer is passed unchanged as the mode argument of
      // CurveTools.LinesToCellsOfEqualArea, and no range check is made in this component.
      pManager.AddIntegerParameter("Mode", "n", "0=> Equal Area, 1=>Equal border length, 2=> Equal mean border length, 3 => , 4 =>Equal shape cell", GH_ParamAccess.item, 0);
    }

    /// <summary>
    /// Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Cells", "C", "Cells as polyline", GH_ParamAccess.item);
    }

    /// <summary>
    /// Solve instance
    /// </summary>
    /// <param name="DA"></param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // A licence level below 1 only posts an error message: execution goes on and the cells are
      // still computed.
      if (SingletonLicence.Instance.GetLicenceLevel() < 1)
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");

      var li = new List<Line>();
      // If no lines arrive, the method returns before any output is set.
      if (!DA.GetDataList<Line>("Lines", li))
        return;

      var tstart = 0.0; DA.GetData("Relative position Start", ref tstart);
      var tend = 1.0; DA.GetData("Relative position End", ref tend);
      // Counts below 2, including 0 and negative values, become 2. Large counts are passed through
      // unchanged.
      var numberOfLines = 10; DA.GetData("Number of cells", ref numberOfLines); if (numberOfLines < 2) numberOfLines = 2;
      var width = 1.0; DA.GetData("Width", ref width);
      var shift = 0.0; DA.GetData("Shift", ref shift);
      var mode = 0; DA.GetData("Mode", ref mode);

      // The argument order is start, end, count, shift, mode, width, the same slots
      // LineToCellsAreaComponent fills with mode fixed at 0.
      var curvesCell = CurveTools.LinesToCellsOfEqualArea(li, tstart, tend, numberOfLines, shift, mode, width);
      // The output is set by its name rather than by its index.
      DA.SetDataList("Cells", curvesCell);
    }

    /// <summary>
    /// Gets the icon
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Properties.Resources.EqualAreaCellsComponent;

    /// <summary>
    /// Gets the Guid.
    /// </summary>
    public override Guid ComponentGuid => new Guid("{5B13BFD1-1DF6-4CBB-A52F-62F969002B67}");
  }
}

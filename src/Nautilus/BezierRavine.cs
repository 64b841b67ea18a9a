/*
 * Turns a list of lines into bent, randomly blurred polylines by passing them to
 * CurveTools.BlurLines with two coefficients, a division count and a seeded random generator.
 * Inputs 1–3 get InputTools.Slider called while they have no wire, then are read. The division
 * count is clamped before use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ELDEREX;
using Grasshopper.Kernel.Geometry;
using Grasshopper.Kernel.Geometry.SpatialTrees;
using Nautilus;
using Nautilus.Properties;

namespace Nautilus
{
  public class BendBlurLinesComponent : GH_Component
  {
    /// <summary>
    /// Refreshed on every solve and passed by reference to InputTools.Slider.
    /// </summary>
    private GH_Document GrasshopperDocument;
    private IGH_Component Component;
    public BendBlurLinesComponent() : base("Bend and blur lines", "BendLines", "Bend and blur lines and transform them to polylines, see https://discourse.mcneel.com/t/blending-between-mesh-and-dualmesh/110138", "Nautilus", "Curve")
    {
    }
    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddLineParameter("Lines", "L", "Lines that will be blurred", GH_ParamAccess.list);
      pManager.AddNumberParameter("Coeff1", "C1", "C1 (0.5)", GH_ParamAccess.item, 0.5);
      pManager.AddNumberParameter("Coeff2", "C2", "C2 (0.25)", GH_ParamAccess.item, 0.25);
      pManager.AddIntegerParameter("Number of Division", "N", "Maximum mumber of division (for the longuest line) [2, 1000] (5)", GH_ParamAccess.item, 5);
      pManager.AddIntegerParameter("Seed", "S", "Seed", GH_ParamAccess.item, 123);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Polyline", "P", "Polyline blurred", GH_ParamAccess.list);
    }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Component = this;
      GrasshopperDocument = OnPingDocument();

      List<Line> lines = new List<Line>();
      // GetDataList returns false when the line input holds no data, so the component then exits
      // with its output unset.
      if (!DA.GetDataList(0, lines))
        return;

      if (Params.Input[1].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 1, 11, 0, 1, 2, 0.5);
      double C1 = 0.5;
      DA.GetData(1, ref C1);


      if (Params.Input[2].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 0, 1, 2, 0.25);
      double C2 = 0.25;
      DA.GetData(2, ref C2);

      if (Params.Input[3].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 3, 11, 2, 1000, 2, 5);
      int N = 5;
      DA.GetData(3, ref N);
      // This clamps N to [2, 1000]. For example, 0 becomes 2 and 5000 becomes 1000.
      N = Math.Min(1000, Math.Max(2, N));

      // The registered default of 123 replaces this 111 whenever the input is unconnected.
      int seed = 111;
      DA.GetData(4, ref seed);
      // A new generator is built from the seed on every solve, so each recompute restarts the same
      // random sequence instead of continuing the previous one.
      Random rand = new Random(seed);


      DA.SetDataList(0, CurveTools.BlurLines(lines, C1, C2, N, rand));

    }

    protected override System.Drawing.Bitmap Icon => Resources.BendBlurLineComponent;
    public override Guid ComponentGuid
    {
      get { return new Guid("6EACD2D7-1490-4628-83E2-B3C808A24C56"); }
    }
  }
}

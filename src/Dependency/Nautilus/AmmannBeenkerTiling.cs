/*
 * Builds one of four starting tilings from TileAbstract, chosen by Pattern, at size 1. It outputs
 * the outlines of the starting tiles, the outlines after Subdivide to the requested depth, and a
 * mesh of the subdivided tiles. Each integer input that has no wire first gets InputTools.Slider
 * called for its index, and only then is its value read. N is used only by the square tiling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper;
using GH_IO.Serialization;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus
{
  public class AmmannBeenkerTilingComponent : GH_Component
  {
    /// <summary>
    /// This field and the next are refreshed at the start of every solve, because InputTools.Slider
    /// takes both by reference.
    /// </summary>
    private GH_Document GrasshopperDocument;
    private IGH_Component Component;


    public AmmannBeenkerTilingComponent() : base("Ammann Beenker Tiling", "AmmannBeenker", "Generate Amman's A and B tiles in his pair A5 a 45-135-degree rhombus and a 45-45-90 degree triangle https://en.wikipedia.org/wiki/Ammann–Beenker_tiling, https://discourse.mcneel.com/t/most-fiendishly-difficult-maze/188692", "Nautilus", "Curve")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddIntegerParameter("Pattern", "P", "0=Octogon, 1=4 Squares, 2= 4 Rhombus 2 Squares, 3=8 Rhombus ", GH_ParamAccess.item, 0);
      pManager.AddIntegerParameter("Subdivision", "S", "Subdivision depth [0, 4]", GH_ParamAccess.item, 0);
      pManager.AddIntegerParameter("N", "N", "N", GH_ParamAccess.item, 0);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddCurveParameter("Polygons", "Pi", "Initial Polygons as Rhombus and Squares", GH_ParamAccess.list);
      pManager.AddCurveParameter("Polygons", "Ps", "Subdivided Polygons as Rhombus and Squares", GH_ParamAccess.list);
      pManager.AddMeshParameter("Mesh", "M", "Mes", GH_ParamAccess.item);

    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      Component = this;
      GrasshopperDocument = OnPingDocument();
      int Pattern = 0;
      // The slider is only requested while the input has no source, so a wired input is left
      // alone. The values passed for Pattern and Subdivision match their documented ranges, 0–3
      // and 0–4.
      if (Params.Input[0].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 0, 11, 0, 3, 0, Pattern);
      DA.GetData(0, ref Pattern);

      int Subdivision = 0;
      if (Params.Input[1].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 1, 11, 0, 4, 0, Subdivision);
      // Subdivision goes to Subdivide as it is, with no clamping in this method.
      DA.GetData(1, ref Subdivision);

      int N = 0;
      if (Params.Input[2].SourceCount == 0)
        InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 0, 5, 0, N);
      DA.GetData(2, ref N);



      // These start as null. If Pattern falls outside 0–3, no branch below matches and the three
      // outputs are set from null, leaving them empty.
      List<Curve> crvs1 = null;
      List<Curve> crvs2 = null;
      Mesh mesh = null;
      if (Pattern == 0)
      {
        // Each output calls the tiling factory again, so the starting curves and the subdivided
        // curves and mesh come from separate tiling instances.
        crvs1 = TileAbstract.ABtiling(1).ToCurve();
        crvs2 = TileAbstract.ABtiling(1).Subdivide(Subdivision).ToCurve();
        mesh = TileAbstract.ABtiling(1).Subdivide(Subdivision).ToMesh();
    
      }
      if (Pattern == 1)
      {

        // This is the only pattern that takes N, passed as the second argument after the size 1.
        crvs1 = TileAbstract.SquareTiling(1, N).ToCurve();
        crvs2 = TileAbstract.SquareTiling(1, N).Subdivide(Subdivision).ToCurve();
        mesh = TileAbstract.SquareTiling(1, N).Subdivide(Subdivision).ToMesh();
      }
      if (Pattern == 2)
      {
        crvs1 = TileAbstract.TwoSquaresFourRhombusTiling(1).ToCurve();
        crvs2 = TileAbstract.TwoSquaresFourRhombusTiling(1).Subdivide(Subdivision).ToCurve();
        mesh = TileAbstract.TwoSquaresFourRhombusTiling(1).Subdivide(Subdivision).ToMesh();
      }
      if (Pattern == 3)
      {
        crvs1 = TileAbstract.EightRhombusTiling(1).ToCurve();
        crvs2 = TileAbstract.EightRhombusTiling(1).Subdivide(Subdivision).ToCurve();
        mesh = TileAbstract.EightRhombusTiling(1).Subdivide(Subdivision).ToMesh();
      }

      // Output 0 holds the starting tiles and output 1 the subdivided ones. Both have the same
      // name, "Polygons", and differ only in their nicknames Pi and Ps.
      DA.SetDataList(0, crvs1);
      DA.SetDataList(1, crvs2);
      DA.SetData(2, mesh);






    }

    protected override System.Drawing.Bitmap Icon => Resources.AmmannBeenkerTilingComponent;

    public override Guid ComponentGuid
    {
      get { return new Guid("3B47E8CC-6982-40D9-B74A-8737460FD64E"); }
    }
  }
}

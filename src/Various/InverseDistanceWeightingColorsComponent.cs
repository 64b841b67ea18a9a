/*
 * Interpolates colours at query points from coloured sample points by inverse distance weighting,
 * one branch of the query tree at a time. SolveInstance reads the samples and their colours,
 * requires equal counts, and clamps the power. It then converts the query structure into a
 * DataTree and passes each branch to InverseDistanceWeighting_Colors, storing the result under the
 * same path.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Nautilus.Various
{
    public class InverseDistanceWeightingColorsComponent1 : GH_Component
    {
        public InverseDistanceWeightingColorsComponent1()
          : base("Inverse Distance Weighting Colors", "InvDistColors",
              "Using colors at specific location, calculate colors at other locations using Inverse Distance Weighting https://en.wikipedia.org/wiki/Inverse_distance_weighting", "Nautilus", "Various")
        { }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pr", "List of points", GH_ParamAccess.list);
            pManager.AddColourParameter("Colors", "Cr", "List of colors (one for each point)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Power", "Pw", "Power [0.01, 100]", GH_ParamAccess.item, 1);
            pManager.AddPointParameter("Points", "Pp", "List of points on wich an interpolated color is searched", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddColourParameter("Colors", "Cp", "Color for each point", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var inputPoints = new List<Point3d>();
            if (!DA.GetDataList(0, inputPoints)) return;

            var inputColors = new List<Color>();
            if (!DA.GetDataList(1, inputColors)) return;

            // Points and colours are paired by index, so a count mismatch stops the solve with an
            // error and no output.
            if (inputPoints.Count != inputColors.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "There must be the same number of points and colors");
                return;
            }

            double inputPower = 1;
            DA.GetData(2, ref inputPower);
            // Clamps power to [0.01, 100]; for example, 0 becomes 0.01 and 250 becomes 100.
            inputPower = Math.Min(100, Math.Max(0.01, inputPower));

            var inputTreePts = new Grasshopper.Kernel.Data.GH_Structure<Grasshopper.Kernel.Types.GH_Point>();
            if (!DA.GetDataTree(3, out inputTreePts)) return;
            // Converted so that branches can be walked by index together with their paths.
            var dtPoints = GrasshopperTools.GH_Structure_Point_to_DataTree(inputTreePts);

            Grasshopper.DataTree<Color> result = new Grasshopper.DataTree<Color>();
            // Each query branch is interpolated against the full sample set, and its result keeps
            // the branch's path, so the output tree has the same structure as the query tree.
            for (int i = 0; i < dtPoints.BranchCount; i++)
            {
                result.AddRange(
                    InverseDistanceWeighting.InverseDistanceWeighting_Colors(inputPoints, inputColors, inputPower, dtPoints.Branch(i)),
                    new Grasshopper.Kernel.Data.GH_Path(dtPoints.Path(i))
                    );
            }

            DA.SetDataTree(0, result);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.InverseDistanceWeightingColors;
        public override Guid ComponentGuid => new Guid("E5CA19E3-7689-44F0-8F02-E1D40566172B");
    }
}

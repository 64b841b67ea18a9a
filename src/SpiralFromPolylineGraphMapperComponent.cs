/*
 * Turns a curve into a segmented spiral whose shape is controlled by a Grasshopper graph mapper
 * wired into the last input. SolveInstance reads the curve, the optional centre, a clamped turn
 * count and the end position. It calls InputTools.Slider for unconnected numeric inputs and
 * InputTools.GraphMapper for an unconnected mapper input. The mapper is then taken from the
 * input's first source rather than through GetData, and passed to the SpiralFromCurve overload
 * that accepts a GH_GraphMapper.
 */
using System;
using Nautilus.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;

namespace Nautilus
{
    public class SpiralFromPolylineGraphMapperComponent : GH_Component
    {
        #region Constructor

        public SpiralFromPolylineGraphMapperComponent()
          : base("Spiral From Polyline GraphMapper", "Spiral",
              "Generate a sort of segmented spiral from a polyline or curve", "Nautilus", "Spiral")
        {
        }

        #endregion Constructor

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        #endregion Properties

        #region Component API
        /// <summary>
        /// These registration indices are reused below for the source checks and the reads.
        /// </summary>
        private int inputGM;
        private int inputNturns;
        private int inputEndPoints;

        GH_Document GrasshopperDocument;
        IGH_Component Component;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P", "Closed and Convex Polyline, if it is a closed curve, control points will be used", GH_ParamAccess.item);
            int inputcenter = pManager.AddPointParameter("Center", "C", "Center of the spiral, if no element it will be the center of points", GH_ParamAccess.item, Point3d.Unset);
            this.inputNturns = pManager.AddNumberParameter("nTurns", "N", "Number of turns > 0", GH_ParamAccess.item, 5.0);
            this.inputEndPoints = pManager.AddNumberParameter("End Position", "E", "If value is between [0, 1] spiral will be inside the polyline, if 0 spiral will end at center point.", GH_ParamAccess.item, 0);
            // This is a generic parameter because the mapper object itself is looked up through
            // Sources, not read as data.
            this.inputGM = pManager.AddGenericParameter("Graph Mapper", "GM", "Graph mapper used to control the type of spiral", GH_ParamAccess.item);

            pManager[inputcenter].Optional = true;
            pManager[this.inputGM].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Spiral", "S", "Spiral as a polyline", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These fields are set before the curve read, so they are refreshed even when the
            // solve stops for lack of a curve.
            this.Component = this;
            this.GrasshopperDocument = this.OnPingDocument();

            Curve crv = null;
            if (!DA.GetData(0, ref crv)) return;

            Point3d center = Point3d.Unset;
            _ = DA.GetData(1, ref center);

            if (Params.Input[this.inputNturns].SourceCount == 0)
            {
                InputTools.Slider(ref this.Component, ref this.GrasshopperDocument, this.inputNturns, 11, 0, 100, 2, 5);
            }
            double nTurns = 5.0;
            // Index 2 is the same input as inputNturns, since it is the third one registered.
            _ = DA.GetData(2, ref nTurns);
            // For example, nTurns = 0 is raised to 0.1.
            if (nTurns < 0.1) nTurns = 0.1;

            if (Params.Input[this.inputEndPoints].SourceCount == 0)
            {
                InputTools.Slider(ref this.Component, ref this.GrasshopperDocument, this.inputEndPoints, 11, 0, 10, 2, 0);
            }
            double endPosition = 0;
            _ = DA.GetData(this.inputEndPoints, ref endPosition);
            
            if (Params.Input[this.inputGM].SourceCount == 0)
            {
                InputTools.GraphMapper(ref this.Component, ref this.GrasshopperDocument, this.inputGM, 11);
            }

            // Sources is checked again after the InputTools call. If the input still has no
            // source, no output is set.
            if (Params.Input[this.inputGM].Sources.Count > 0)
            {
                // Only the first source counts. The as cast yields null when that source is not a
                // GH_GraphMapper, for example a number slider.
                GH_GraphMapper gM = Params.Input[this.inputGM].Sources[0] as GH_GraphMapper;
                if (gM != null && gM.Graph != null)
                {
                    DA.SetData(0, ELDEREX.CurveTools.SpiralFromCurve(crv, center, nTurns, endPosition, gM));
                    return;
                }
                // This line is reached when the source is not a graph mapper or has no graph; a
                // power of 1.0 is then passed to the overload that takes a number.
                DA.SetData(0, ELDEREX.CurveTools.SpiralFromCurve(crv, center, nTurns, endPosition, 1.0));
            }
        }

        protected override System.Drawing.Bitmap Icon => Resources.SpiralFromPolylineGraphMapperComponent;

        public override Guid ComponentGuid => new Guid("A30AD479-DAE1-49BD-AF07-FB3934C5CB03");
        #endregion Component
    }
}

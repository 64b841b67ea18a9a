/*
 * Grasshopper component that colours a mesh from one weight per vertex through a gradient.
 * SolveInstance first demands exactly as many weights as vertices. It then picks the gradient in a
 * fixed order: greyscale when nothing is wired; the gradient of a connected Gradient control, read
 * straight from that object; otherwise the wired data cast to a gradient, falling back to
 * EarthlyBrown. Mesh, weights and chosen gradient then go to
 * MeshTools.ColorMeshListGradientAutoScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI.Gradient;
using Rhino.Geometry;
using ELDEREX;


namespace Nautilus
{
    public class ColorMeshVertexWeightWithGradientComponent : GH_Component
    {
        /// <summary>
        /// Refreshed with OnPingDocument on each solve and used to look up the object wired into
        /// the gradient input.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        /// <summary>
        /// Holds the index returned when the gradient input was registered. SolveInstance uses it
        /// both as a Params.Input index and as a DA index, so RegisterInputParams must have run
        /// first.
        /// </summary>
        private int inputGradient;

        public ColorMeshVertexWeightWithGradientComponent()
          : base("Color Mesh Vertex Weight With Gradient", "ColorMeshGradient",
              "Description",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ColorMeshWeigthsWItGradient;

        public override Guid ComponentGuid => new Guid("CFB38402-C82F-42FC-B9B3-9BC1DBEF8448");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager iManager)
        {
            iManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            iManager.AddNumberParameter("Weight", "Wv", "Weight for each vertex", GH_ParamAccess.list);
            // Generic access so either a gradient control or arbitrary wrapped data can be
            // connected.
            inputGradient = iManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default GreyScale", GH_ParamAccess.item);
            iManager[inputGradient].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager oManager)
        {
            oManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh im = null;
            if (!DA.GetData(0, ref im)) return;
            List<double> cols = new List<double>();
            // An unwired or empty weight list stops the solve with no output.
            if (!DA.GetDataList(1, cols)) return;
            // The match must be exact: a 100-vertex mesh with 99 or 101 weights gives a warning
            // and no output, with no padding or trimming.
            if (cols.Count != im.Vertices.Count) { this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Not the same number of vertices and weight"); return; }
            
            Component = this; GrasshopperDocument = OnPingDocument();
            // Stays the result when the gradient input has no sources.
            GH_Gradient gradient = GH_Gradient.GreyScale();
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                // Only the first source counts. GetTopLevel climbs to the owning object, so a wire
                // from a parameter inside a larger object resolves to that whole object.
                Guid objID = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject NumberSlider = GrasshopperDocument.FindObject(objID, true);
                // When the source is a GH_GradientControl with a gradient, that gradient object is
                // used directly rather than reading data through the wire.
                if (NumberSlider != null && (NumberSlider as GH_GradientControl) != null && (NumberSlider as GH_GradientControl).Gradient != null) gradient = (NumberSlider as GH_GradientControl).Gradient;
                else
                {
                    GH_ObjectWrapper wrapper = null;
                    // Any other source goes through normal data access; if no item arrives, the
                    // solve stops without output.
                    if (!DA.GetData(inputGradient, ref wrapper)) return;
                    // A value that cannot be cast gives EarthlyBrown, not the greyscale default,
                    // so an unusable input still shows as a visible colour change.
                    if (!wrapper.CastTo(ref gradient)) gradient = GH_Gradient.EarthlyBrown();
                }
            }
            DA.SetData(0, ELDEREX.MeshTools.ColorMeshListGradientAutoScale(im, cols, gradient));
        }
    }
}

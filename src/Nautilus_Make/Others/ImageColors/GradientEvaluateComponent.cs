/*
 * Evaluates a color gradient at each weight in a list. The gradient comes from the first wire into
 * input 0. If that wire's top-level source is a gradient control, its gradient object is read
 * directly; otherwise the wire data is cast to a gradient. A grey-scale gradient is used when
 * nothing is connected. Each weight is then turned into a color, in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;

using Grasshopper.GUI.Gradient;
using System.Windows.Forms;
using System.Drawing;

namespace Nautilus.ImageColors
{
    public class GradientEvaluateComponent : GH_Component
    {

        /// <summary>
        /// The document and the self-reference are refreshed at the start of every solve. The
        /// document is needed to look up the object that feeds the gradient input.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// This is the index of the gradient input, set to 0 during parameter registration.
        /// </summary>
        int inputGradient;

        public GradientEvaluateComponent()
          : base("GradientEvaluate", "GradientEvaluate",
              "Evaluate Gradient Color from a list of weights",
              "Nautilus", "ImageColors")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            inputGradient = 0;
            
            pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);

            pManager.AddNumberParameter("Weights", "Wv", "List of weights [0, 1], if inputs are outside they are clamped ", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddColourParameter("Colours", "C", "List of Colours", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            GH_Gradient gradient = GH_Gradient.GreyScale();

            // Only the first source is inspected; any further wires into the gradient input are
            // ignored.
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                // Walking up to the top-level object finds the owning object even when the wire
                // starts at one of its parameters.
                Guid topGUID = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                var obj = GrasshopperDocument.FindObject(topGUID, true);
                var gradCon = obj as GH_GradientControl;
                if (gradCon != null && gradCon.Gradient != null)
                {
                    gradient = gradCon.Gradient;
                }
                else
                {
                    GH_ObjectWrapper ow = null;

                    if (!DA.GetData(inputGradient, ref ow))
                        return;

                    // If the wire data cannot be cast to a gradient, the EarthlyBrown preset is
                    // used instead of failing.
                    if (!ow.CastTo(ref gradient))
                        gradient = GH_Gradient.EarthlyBrown();
                }

            }

            
            List<double> vDouble = new List<double> ();
            if(!DA.GetDataList(1, vDouble)) { return; };


            Color [] vColor = new Color[vDouble.Count];
            // Output index i holds the color at weight i, so the output's order and length match
            // the weights.
            for(int i=0; i<vDouble.Count; i++) { vColor[i]= gradient.ColourAt( vDouble[i]); } ;
            DA.SetDataList(0, vColor);
         
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.ColorFromGradient;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("11D0A86B-C88A-4694-BE88-AB983F0022A5"); }
        }
    }
}

/*
 * Builds a simple Rhino render material from a diffuse color, a reflection value and a smoothness
 * value. Unconnected inputs get a Swatch or Slider helper with the local default, and read values
 * are clamped to [0, 1]. The other material colors and transparency are fixed before
 * RenderMaterial.CreateBasicMaterial wraps the result for the GH_Material output.
 */
using System;
using System.Drawing;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

using Grasshopper.Kernel.Data;
using Rhino.Render;
using Rhino.DocObjects;
using static Nautilus.InputTools;
using Nautilus.Properties;


namespace Nautilus.Various
{
    public class MaterialSimpleComponent : GH_Component
    {
        public MaterialSimpleComponent()
          : base("Material Simple", "Material",
              "Simple material with one color, reflection and smoothness",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.senary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("Diffuse Color", "DiffuseColor", "Double values", GH_ParamAccess.item, Color.Red);
            pManager.AddNumberParameter("Reflection", "Reflection", "[0 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Smoothness", "Smoothness", "[0 1]", GH_ParamAccess.item, 0.3);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Held in a field so it can be passed by ref to the InputTools helpers, since this
            // cannot be passed by ref.
            Component = this;

            GrasshopperDocument = OnPingDocument();

            float inputHeight = 11;
            System.Drawing.Color diffuseColor = Color.Red;
            {
                const int index = 0;
                // The helper is attached only while no wire feeds the input.
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, inputHeight, diffuseColor);
                }
                DA.GetData(index, ref diffuseColor);
            }

            double reflection = 0.5;
            {
                const int index = 1;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, inputHeight, 0, 1, 1, reflection);
                }
                DA.GetData(index, ref reflection);
                // Keeps reflection in [0, 1]: -0.3 becomes 0 and 1.2 becomes 1.
                reflection = Math.Min(Math.Max(reflection, 0), 1);
            }
            double smooth = 0.3;

            {
                const int index = 2;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, inputHeight, 0, 1, 1, smooth);
                }
                DA.GetData(index, ref smooth);
                // Smoothness is clamped the same way and later becomes ReflectionGlossiness.
                smooth = Math.Min(Math.Max(smooth, 0), 1);
            }

            // These are fixed values with no matching inputs: white reflection and ambient, black
            // emission, specular and transparent, and no transparency.
            System.Drawing.Color reflectionColor = Color.White;
            System.Drawing.Color ambientColor = Color.White;
            System.Drawing.Color emissionColor = Color.Black;
            System.Drawing.Color specularColor = Color.Black;
            System.Drawing.Color transparentColor = Color.Black;
            double transparency = 0.0;


            Rhino.DocObjects.Material material = new Rhino.DocObjects.Material();
            material.DiffuseColor = diffuseColor;
            material.ReflectionColor = reflectionColor;
            material.Reflectivity = reflection;
            material.SpecularColor = specularColor;
            material.AmbientColor = ambientColor;
            material.EmissionColor = emissionColor;
            material.ReflectionGlossiness = smooth;
            material.TransparentColor = transparentColor;
            material.Transparency = transparency;
            // Fresnel reflections are always on for this material.
            material.FresnelReflections = true;

            // The basic render material is created against Rhino.RhinoDoc.ActiveDoc, so it depends
            // on the document that is active at solve time.
            var renderMaterial = Rhino.Render.RenderMaterial.CreateBasicMaterial(material, Rhino.RhinoDoc.ActiveDoc);
            // GH_Material wraps it for the generic output.
            DA.SetData(0, new GH_Material(renderMaterial));

        }

        protected override System.Drawing.Bitmap Icon => Resources.MaterialSimpleComponent;

        public override Guid ComponentGuid => new Guid("6B85C7EB-EF36-40C7-ADEA-7B8FF691DA58");

        /// <summary>
        /// Refreshed at the start of each solve, before any helper call.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
    }
}

/*
 * Builds a Rhino render material from thirteen inputs covering colors, reflection, smoothness,
 * transparency, glossiness and refraction, and outputs it wrapped as GH_Material. Each input is
 * read in its own block: when nothing is connected, an InputTools Swatch or Slider helper is
 * called with the local default, then DA.GetData may replace that default and numbers are clamped.
 * The values fill a Rhino.DocObjects.Material whose alpha transparency, Fresnel reflections and
 * lighting flags are fixed. RenderMaterial.CreateBasicMaterial then turns it into a render
 * material against the active Rhino document.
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
    public class MaterialComplexComponent : GH_Component
    {
        public MaterialComplexComponent()
          : base("Material Options", "Material",
              "Material with more options",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.senary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("Diffuse Color", "DiffuseColor", "Color", GH_ParamAccess.item, Color.Red);
            pManager.AddColourParameter("Reflection Color", "ReflectionColor", "Color", GH_ParamAccess.item, Color.Red);
            pManager.AddNumberParameter("Reflectivity", "Reflectivity", "[0 1]", GH_ParamAccess.item, 0.8);
            pManager.AddNumberParameter("Smoothness", "Smoothness", "[0 1]", GH_ParamAccess.item, 0.2);
            pManager.AddColourParameter("Specular Color", "SpecularColor", "Color", GH_ParamAccess.item, Color.Red);
            pManager.AddColourParameter("Ambient Color", "AmbientColor", "Color", GH_ParamAccess.item, Color.Red);
            pManager.AddColourParameter("Emission Color", "EmissionColor", "Color", GH_ParamAccess.item, Color.Red);

            pManager.AddNumberParameter("Reflection Glossiness", "ReflectionGlossiness", "[0 1]", GH_ParamAccess.item, 0.3);
            pManager.AddColourParameter("Transparent Color", "TransparentColor", "Color", GH_ParamAccess.item,Color.Red);
            pManager.AddNumberParameter("Transparency", "Transparency", "[0 1]", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Refraction Glossiness", "RefractionGlossiness", "[0 1]", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Index Of Refraction", "IndexOfRefraction", "[0.5 3]", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Fresnel Index Of Refraction", "FresnelIndexOfRefraction", "[1 3]", GH_ParamAccess.item, 1.56);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // This is passed as the same float argument to every Swatch and Slider call below. The
            // simple and texture material components pass 11 in that position.
            const float h = 77;
            // These are copied into fields because the helpers take the component and document by
            // ref, which this cannot be.
            Component = this;
            GrasshopperDocument = OnPingDocument();

            System.Drawing.Color diffuseColor = Color.Red;
            {
                const int index = 0;
                // SourceCount is zero only when no wire feeds the input, so a helper is attached
                // only to unconnected inputs and connected inputs are left as wired.
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, diffuseColor);
                }
                // If no value arrives, the local default set above stays in place.
                DA.GetData(index, ref diffuseColor);
            }

            System.Drawing.Color reflectionColor = Color.White;
            {
                const int index = 1;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, reflectionColor);
                }
                DA.GetData(index, ref reflectionColor);
            }

            double reflectivity = 0.8;
            {
                const int index = 2;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    // The 0 and 1 passed here are the same limits the clamp below uses.
                    Slider(ref Component, ref GrasshopperDocument, index, h, 0, 1, 1, reflectivity);
                }
                DA.GetData(index, ref reflectivity);
                // Clamps to [0, 1]: 1.4 becomes 1 and -0.2 becomes 0.
                reflectivity = Math.Min(Math.Max(reflectivity, 0), 1);
            }
            double smoothness = 0.2;
            {
                const int index = 3;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, h, 0, 1, 1, smoothness);
                }
                DA.GetData(index, ref smoothness);
                // Smoothness is clamped to [0, 1] because it is later scaled by MaxShine.
                smoothness = Math.Min(Math.Max(smoothness, 0), 1);
            }
            System.Drawing.Color specularColor = Color.White;
            {
                const int index = 4;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, specularColor);
                }
                DA.GetData(index, ref specularColor);
            }

            System.Drawing.Color ambientColor = Color.White;
            {
                const int index = 5;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, ambientColor);
                }
                DA.GetData(index, ref ambientColor);
            }

            System.Drawing.Color emissionColor = Color.Black;
            {
                const int index = 6;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, emissionColor);
                }
                DA.GetData(index, ref emissionColor);
            }

            double reflectionGlossines = 0.5;
            {
                const int index = 7;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, h, 0, 1, 1, reflectionGlossines);
                }
                DA.GetData(index, ref reflectionGlossines);
                // Reflection glossiness is clamped to [0, 1] like the other fractional inputs.
                reflectionGlossines = Math.Min(Math.Max(reflectionGlossines, 0), 1);
            }


            System.Drawing.Color transparentColor = Color.Black;
            {
                const int index = 8;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, h, transparentColor);
                }
                DA.GetData(index, ref transparentColor);
            }

            double transparency = 0.0;
            {
                const int index = 9;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, h, 0, 1, 1, transparency);
                }
                DA.GetData(index, ref transparency);
                // Transparency is held in [0, 1] before it reaches the material.
                transparency = Math.Min(Math.Max(transparency, 0), 1);
            }
            double refractionGlossiness = 0.0;
            {
                const int index = 10;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, h, 0, 1, 1, refractionGlossiness);
                }
                DA.GetData(index, ref refractionGlossiness);
                // Refraction glossiness gets the same [0, 1] clamp, and its default of 0 already
                // sits at the lower limit.
                refractionGlossiness = Math.Min(Math.Max(refractionGlossiness, 0), 1);
            }
            double indexOfRefraction = 1.0;
            {
                const int index = 11;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    // Here the helper gets 1 and 3, the same limits as the clamp that follows.
                    Slider(ref Component, ref GrasshopperDocument, index, h, 1, 3, 2, indexOfRefraction);
                }
                DA.GetData(index, ref indexOfRefraction);
                // Values below 1 are raised to 1, so an entered 0.8 becomes 1, and 3.5 becomes 3.
                indexOfRefraction = Math.Min(Math.Max(indexOfRefraction, 1), 3);
            }

            double fresnelIndexOfRefraction = 1.56;
            {
                const int index = 12;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Slider(ref Component, ref GrasshopperDocument, index, h, 1, 3, 2, fresnelIndexOfRefraction);
                }
                DA.GetData(index, ref fresnelIndexOfRefraction);
                // The range is [1, 3], and the default of 1.56 lies inside it, so it passes
                // unchanged.
                fresnelIndexOfRefraction = Math.Min(Math.Max(fresnelIndexOfRefraction, 1), 3);
            }

            // Colors and clamped numbers map straight onto Material properties, except smoothness,
            // which becomes Shine: a smoothness of 0.5 gives half of Material.MaxShine. The last
            // three flags are fixed and have no input.
            Rhino.DocObjects.Material material = new Rhino.DocObjects.Material()
            {
                DiffuseColor = diffuseColor,
                ReflectionColor = reflectionColor,
                Reflectivity = reflectivity,
                Shine = smoothness * Rhino.DocObjects.Material.MaxShine,
                SpecularColor = specularColor,
                AmbientColor = ambientColor,
                EmissionColor = emissionColor,
                ReflectionGlossiness = reflectionGlossines,
                TransparentColor = transparentColor,
                Transparency = transparency,
                RefractionGlossiness = refractionGlossiness,
                IndexOfRefraction = indexOfRefraction,
                FresnelIndexOfRefraction = fresnelIndexOfRefraction,
                AlphaTransparency = false,
                FresnelReflections = true,
                DisableLighting = false,
            };

            // CreateBasicMaterial uses Rhino.RhinoDoc.ActiveDoc, so the result is tied to
            // whichever document is active when the solve runs.
            var renderMaterial = Rhino.Render.RenderMaterial.CreateBasicMaterial(material, Rhino.RhinoDoc.ActiveDoc);
            // Wrapped in GH_Material so the generic output carries a Grasshopper material type.
            DA.SetData(0, new GH_Material(renderMaterial));

        }

        protected override System.Drawing.Bitmap Icon => Resources.MaterialComplexComponent;

        public override Guid ComponentGuid => new Guid("45E81BCC-FE82-44C8-AECB-4EDB3CFB2AAA");

        /// <summary>
        /// Set at the start of each solve and passed by ref to the InputTools helpers.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
    }
}

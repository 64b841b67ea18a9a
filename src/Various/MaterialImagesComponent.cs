/*
 * Builds a simple Rhino render material from a diffuse color, a reflection value and a smoothness
 * value, and attaches up to four image textures. The first three inputs get Swatch or Slider
 * helpers when unconnected and are clamped after reading, while the four path inputs are optional
 * strings. The remaining colors and transparency are fixed, and each path that names an existing
 * file becomes a texture of its kind. CreateBasicMaterial then wraps the result against the active
 * Rhino document for the GH_Material output.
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
    public class MaterialImagesComponent : GH_Component
    {
        public MaterialImagesComponent()
          : base("Material Textures", "MaterialTextures",
              "Simple material with one color, reflection, smoothness and if provided texture for the diffuse, bump, opacity and emap",
              "Nautilus", "Various")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.senary; }
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddColourParameter("D", "DiffuseColor", "Double values", GH_ParamAccess.item, Color.Red);
            pManager.AddNumberParameter("R", "Reflection", "[0 1]", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("S", "Smoothness", "[0 1]", GH_ParamAccess.item, 0.3);


            pManager.AddTextParameter("Diffuse Path", "fD", "File name for Diffuse texture", GH_ParamAccess.item);
            // The paths are optional so the material still builds with no textures. Indices 3 to 6
            // follow the order in which the text parameters were added.
            pManager[3].Optional = true;

            pManager.AddTextParameter("Bump Path", "fB", "File name for Bump texture", GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddTextParameter("Opacity Path", "fO", "File name for Opacity texture", GH_ParamAccess.item);
            pManager[5].Optional = true;

            pManager.AddTextParameter("Emap Path", "fE", "File name for Emap texture", GH_ParamAccess.item);
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Material", "M", "Material", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();
            // This is passed as the float argument of each Swatch and Slider call, in the same
            // position as the 77 used by the options component.
            float inputHeight = 11;
            System.Drawing.Color diffuseColor = Color.Red;
            {
                const int index = 0;
                if (Component.Params.Input[index].SourceCount == 0)
                {
                    Swatch(ref Component, ref GrasshopperDocument, index, inputHeight, diffuseColor);
                }
                // DA.GetData replaces the default Red only when a value arrives.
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
                // Clamped to [0, 1], so an input of 2 becomes 1.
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
                smooth = Math.Min(Math.Max(smooth, 0), 1);
            }
            string fD = string.Empty;
            // An unset optional path leaves the empty string, which File.Exists reports as
            // missing, so no texture is added for it.
            DA.GetData(3, ref fD);

            string fB = string.Empty;
            DA.GetData(4, ref fB);

            string fO = string.Empty;
            DA.GetData(5, ref fO);

            string fE = string.Empty;
            DA.GetData(6, ref fE);


            // These have no inputs and are fixed values written into the material.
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
            // Here smoothness drives ReflectionGlossiness, not Shine.
            material.ReflectionGlossiness = smooth;
            material.TransparentColor = transparentColor;
            material.Transparency = transparency;
            material.FresnelReflections = true;

            // Each texture is added only when File.Exists is true for its path. A wrong or missing
            // path is skipped without a message, and the material is still output.
            if (System.IO.File.Exists(fD))
            {
                var texture = new Rhino.DocObjects.Texture();
                texture.FileName = fD;
                material.SetTexture(texture, TextureType.Diffuse);
            }

            if (System.IO.File.Exists(fB))
            {
                var texture = new Rhino.DocObjects.Texture();
                texture.FileName = fB;
                material.SetTexture(texture, TextureType.Bump);
            }

            if (System.IO.File.Exists(fO))
            {
                var texture = new Rhino.DocObjects.Texture();
                texture.FileName = fO;
                // The Opacity path is stored in the Transparency texture slot.
                material.SetTexture(texture, TextureType.Transparency);
            }

            if (System.IO.File.Exists(fE))
            {
                var texture = new Rhino.DocObjects.Texture();
                texture.FileName = fE;
                material.SetTexture(texture, TextureType.Emap);
            }

            // CreateBasicMaterial ties the render material to Rhino.RhinoDoc.ActiveDoc at solve
            // time.
            var renderMaterial = RenderMaterial.CreateBasicMaterial(material, Rhino.RhinoDoc.ActiveDoc);
            DA.SetData(0, new GH_Material(renderMaterial));
        }

        protected override System.Drawing.Bitmap Icon => Resources.MaterialTexturesComponent;

        public override Guid ComponentGuid => new Guid("2C0443C9-FD7D-46FB-91BD-179A1B48DAE1");

        /// <summary>
        /// Set on each solve so they can be passed by ref to the InputTools helpers.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
    }
}

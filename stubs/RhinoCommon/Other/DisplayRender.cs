// Stand-in for RhinoCommon's display and rendering, simplified: materials are plain values and
// viewport drawing does nothing.
using System;
using System.Drawing;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    /// <summary>
    /// Display materials hold plain color and transparency values, drawing in the display pipeline
    /// does nothing, and a render material keeps the given Material and writes its properties and
    /// textures as text.
    /// </summary>
    public class DisplayMaterial
    {
        public DisplayMaterial()
        {
        }

        public DisplayMaterial(Color diffuse)
        {
            Diffuse = diffuse;
        }

        public DisplayMaterial(Color diffuse, double transparency) : this(diffuse)
        {
            Transparency = transparency;
        }

        public Color Diffuse { get; set; } = Color.White;
        public Color Specular { get; set; } = Color.White;
        public Color Emission { get; set; } = Color.Black;
        public double Transparency { get; set; }
        public double Shine { get; set; }
    }

    public class DisplayPipeline
    {
        /// <summary>
        /// RhinoCommon draws the mesh shaded in the viewport with the material, but this stub has
        /// an empty body, so nothing is drawn.
        /// </summary>
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material)
        {
        }
    }
}

namespace Rhino.Render
{
    public class RenderMaterial
    {
        private Material m_material;

        public static RenderMaterial CreateBasicMaterial(Material material, RhinoDoc doc)
        {
            return material == null ? null : new RenderMaterial { Name = material.Name, m_material = material };
        }

        public string Name { get; set; }

        public override string ToString()
        {
            var m = m_material;
            string N(double x) => x.ToString("G6", System.Globalization.CultureInfo.InvariantCulture);
            string C(Color c) => c.R + "," + c.G + "," + c.B;
            var textures = m.GetTextures().Select(t => (t.TextureType == TextureType.Diffuse ? "Diffuse" : t.TextureType == TextureType.Bump ? "Bump" : t.TextureType == TextureType.Transparency ? "Opacity" : "Emap") + "=" + t.FileName);
            return "Basic material (diffuse " + C(m.DiffuseColor) + ", reflection " + C(m.ReflectionColor) + " x" + N(m.Reflectivity) + ", glossiness " + N(m.ReflectionGlossiness)
                + ", shine " + N(m.Shine) + ", specular " + C(m.SpecularColor) + ", ambient " + C(m.AmbientColor) + ", emission " + C(m.EmissionColor) + ", transparency " + N(m.Transparency)
                + " " + C(m.TransparentColor) + ", refraction glossiness " + N(m.RefractionGlossiness) + ", IOR " + N(m.IndexOfRefraction) + ", Fresnel IOR " + N(m.FresnelIndexOfRefraction)
                + (textures.Any() ? ", textures " + string.Join(" ", textures) : "") + ")";
        }
    }

    public class TextureGraphInfo
    {
    }
}

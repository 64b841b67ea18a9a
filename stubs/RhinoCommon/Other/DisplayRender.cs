// Stand-in for RhinoCommon's display and rendering, simplified: materials are plain values and
// viewport drawing does nothing.
using System;
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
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
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material)
        {
        }
    }
}

namespace Rhino.Render
{
    public class RenderMaterial
    {
        public static RenderMaterial CreateBasicMaterial(Material material, RhinoDoc doc)
        {
            return material == null ? null : new RenderMaterial { Name = material.Name };
        }

        public string Name { get; set; }
    }

    public class TextureGraphInfo
    {
    }
}

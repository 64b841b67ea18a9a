/*
 * Hidden Grasshopper component that turns a file path, an image or a colored mesh into a mesh
 * colored per face. Tools.ObjectToImage resolves the input to an image, and
 * MeshTools.ImageToMeshColorOnFace builds the mesh from it. That mesh is the only output.
 */
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace Nautilus
{
    public class ImportImageColorOnFaceComponentObsolete : GH_Component
    {
        public ImportImageColorOnFaceComponentObsolete()
            : base("Image From Object Color On Face", "IMGf",
                "Import image data from bmp, jpg or png files and transform it to a mesh with colored faces. If image too big it will be resized",
                "Nautilus", "Mesh")
        {
        }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while definitions that already use
        /// it still load.
        /// </summary>
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("I", "Image", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

            pManager.AddMeshParameter("Mesh", "M", "Mesh with Colored Faces", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //initializing the input variables
            Grasshopper.Kernel.Types.IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            Image image = null;
            string error = "";
            // When the input cannot become an image, the helper's error text is shown and no mesh
            // is produced.
            if (!ELDEREX.Tools.ObjectToImage(goo, ref image, ref error))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                return;
            }

            //Output
            DA.SetData(0, ELDEREX.MeshTools.ImageToMeshColorOnFace(image));
        }


        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.ImportImageColorOnFaceComponent; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("5B34328B-2011-4802-B0BB-602DD4A576FD"); }
        }
    }
}

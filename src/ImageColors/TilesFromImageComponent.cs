using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Drawing;
using System.Linq;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// GH_Component - TilesFromImageComponent1
    /// </summary>
    public class TilesFromImageComponent1 : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the TilesFromImageComponent1 class.
        /// </summary>
        public TilesFromImageComponent1()
          : base("Tiles Image", "TilesImg",
              "Generate tiles (multiple crops) from an image",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.senary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("TileW", "W", "Size of tile in Width > 1", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("TileH", "H", "Size of tile in Height > 1", GH_ParamAccess.item, 100);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Tiles as Image", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo param0 = null;
            if (!DA.GetData(0, ref param0)) return;
            System.Drawing.Image img = null;
            string message = null;
            // ObjectToImage accepts a path, an image or a mesh; on failure its message is shown as
            // an error and no tiles are output.
            if (!Tools.ObjectToImage(param0, ref img, ref message))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
                return;
            }
            int param1 = 100;
            DA.GetData(1, ref param1);
            // The tile width is at least 2, matching "> 1" in the input description; 0, 1 or
            // negative values become 2.
            param1 = Math.Max(2, param1);

            int param2 = 100;
            DA.GetData(2, ref param2);
            // The tile height has the same lower bound of 2.
            param2 = Math.Max(2, param2);

            // CropImage receives the tile width and height; its result is output as a list of tile
            // images.
            DA.SetDataList(0,ImageTools.CropImage(img,param1, param2 ));
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.TilesFromImage;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D6FAB6BF-4E3E-4624-93F4-148D46FBF8E3");
    }
}

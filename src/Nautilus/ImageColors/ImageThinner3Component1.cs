using System;
using System.Drawing;

using Grasshopper.Kernel;
using ELDEREX;
using _Types = Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// Finds the skeleton of an image and traces it into polylines. The boolean mask that was
    /// traced is also returned as an image.
    /// </summary>
    public class ImageThinner3Component1 : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public ImageThinner3Component1()
          : base("Image Thinner 3", "ImgThinner3",
              "Skeleton of an image, https://code.example/skeleton-tracing?tab=readme-ov-file MIT License Copyright (c) 2020 Alex Sample",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Hidden exposure keeps this component off the toolbar. Documents that already contain it
        /// still load it.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Threshold", "T", "Threshold for the brightness [0, 1]", GH_ParamAccess.item, 0.5);
            pManager.AddBooleanParameter("Reverse", "R", "If true reverse image, this tools works on the white", GH_ParamAccess.item, false);
            // ChunkSize is passed through without clamping, so values outside the described 5–20
            // reach the tracer as they are.
            pManager.AddIntegerParameter("ChunkSize", "Chunk", "chunkSize [5 -20]", GH_ParamAccess.item, 10);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Img", "I", "Image", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "C", "Polylines", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object o = null;
            // The image is read before any slider or toggle is created, so a missing image adds
            // nothing to the canvas.
            if (!DA.GetData(0, ref o))
                return;

            Image _image = null;
            string errorResponse;
            // Accepts a file path, an image or a mesh. On failure the converter's own message is
            // shown and nothing is output.
            if (!Tools.ObjectToImage(o, out _image, out errorResponse))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, errorResponse);
                return;
            }

            ELDEREX.ImageGreyScale imgGrey = new ELDEREX.ImageGreyScale(_image);

            // InputTools takes the component and the document by ref, so both must be assigned
            // before the first InputTools call.
            Component = this;
            //Here we will set our worksheet
            GrasshopperDocument = OnPingDocument();

            int index = 1;
            // The slider is only created when nothing is wired into this input, so a connected
            // source is never replaced.
            if (Component.Params.Input[index].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, 0, 1, 3, 0.5);
            double threshold = 0.5;
            DA.GetData(index, ref threshold);
            // Keeps the threshold strictly inside (0, 1). For example, 1.0 becomes 0.999 and 0
            // becomes 0.001.
            threshold = Math.Max(0.001, Math.Min(0.999, threshold));

            bool reverse = false;
            index = 2;
            if (Component.Params.Input[index].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11, reverse);
            DA.GetData(index, ref reverse);
            // Inversion happens before ToImage, so the tracer and the threshold see the inverted
            // brightness.
            if (reverse) 
                imgGrey.Invert();

            int chunkSize = 10;
            DA.GetData(3, ref chunkSize);

            bool[] map = null;
            var ret = new TraceSkeleton().GetPolylinesFromImage(imgGrey.ToImage(), threshold, chunkSize, out map);

            // The mask is rebuilt at the source image's width and height.
            DA.SetData(0, Tools.BoolsUnityToBitmap(map, _image.Width, _image.Height));

            DA.SetDataList(1, ret);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ImageThinner3Component;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("709d2263-ea05-44e4-907f-2b07ef4d7149"); }
        }
    }
}

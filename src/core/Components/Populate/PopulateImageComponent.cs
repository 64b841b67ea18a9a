/*
 * Turns an image into circles whose radii follow its grey levels, and also outputs the same list
 * in a chosen sort order. The input goes through Tools.ObjectToImage and ImageGreyScale, with
 * optional contrast maximising. The normalised black and white radii are multiplied by the image
 * width before OverPopulateGradiant builds the circles. The shuffled list and the sort index go to
 * CloudCircles2D, whose GetAllCircles feeds the second circle output. The component stores itself
 * and its document in fields so InputTools can attach a sort selector to input 5 when it is
 * unwired.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Nautilus.Properties;
using ELDEREX;

namespace Nautilus
{
    public class PopulateImageComponent : GH_Component
    {
        /// <summary>
        /// Assigned at the start of every solve and passed by ref to InputTools.
        /// </summary>
        private GH_Document GrasshopperDocument;
        private IGH_Component Component;
        public PopulateImageComponent()
            : base("Populate an Image", "PopImg",
                "Populate an image with points depending on a radius for the black and a radius for the white",
                "Nautilus", "Populate")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddNumberParameter("nRadiusBlack", "nRb", "Normalized radius for the black, if 1 it equals the width of the image [1e-4, 1]", GH_ParamAccess.item, 0.001);
            pManager.AddNumberParameter("nRadiusWhite", "nRw", "Normalized radius for the white, if 1 it equals the width of the image [1e-4, 1]", GH_ParamAccess.item, 0.01);
            pManager.AddBooleanParameter("MaxContrast", "mC", "If true maximalise the contrast", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Division", "D", "Circles overpopulation factor [1, 20]", GH_ParamAccess.item, 5);
            // Index 5 in registration order, which is the nParam that SolveInstance checks before
            // requesting a selector.
            pManager.AddIntegerParameter("SortCircles", "S", "Sort the list of overlapping circles, 0 no change in the list, -1 sort radius descending,  1 sort radius ascending, , 2 sort X of the center ascending, 3 sort Y of the center ascending", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Max", "Max", "Maximum number of points per pixel", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the random ", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Image", "I", "Image as mesh", GH_ParamAccess.item);
            pManager.AddCircleParameter("Circles", "C", "Circles", GH_ParamAccess.list);
            pManager.AddCircleParameter("CirclesSorted", "Cs", "Circles", GH_ParamAccess.list);
            pManager.AddNumberParameter("Radius B", "Rb", "Radius for the black in real size", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius W", "Rw", "Radius for the white in real radius", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();
            //Select sort circles
            int nParam = 5;
            // Runs before any input is read, so the selector is requested even if the image input
            // later turns out to be missing; it is only requested while input 5 has no source.
            if (Component.Params.Input[nParam].SourceCount == 0)
                InputTools.SelectSortType(ref Component, ref GrasshopperDocument, nParam, 11);

            //Sort circles
            int sortCircles = 0;

            //Images
            IGH_Goo Input = null;

            // Get Image
            if (!DA.GetData(0, ref Input))
                return;

            // Convert input to an image with error message
            Image I = null;
            string message = null;
            // On failure, the message filled in by ObjectToImage becomes the component's error and
            // no output is set.
            if (!Tools.ObjectToImage(Input, ref I, ref message))
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
                return;
            }

            //The radius of the black
            double eb = 0.001;
            DA.GetData(1, ref eb);
            // Clamps to [1e-4, 1]; for example 0.00005 becomes 1e-4 and 3 becomes 1.
            if (eb < 1e-4)
                eb = 1e-4;
            if (eb > 1)
                eb = 1;

            //The radius of the white
            double ew = 0.01;
            DA.GetData(2, ref ew);
            if (ew < 1e-4)
                ew = 1e-4;
            if (ew > 1)
                ew = 1;

            //Max contrast
            bool MaxContrast = false;
            DA.GetData(3, ref MaxContrast);

            //Division factor
            double division = 5;
            DA.GetData(4, ref division);
            // Keeps the overpopulation factor in [1, 20]: 0.5 becomes 1 and 25 becomes 20.
            if (division < 1)
                division = 1;
            if (division > 20)
                division = 20;

            //Get index of sorted circles
            DA.GetData(5, ref sortCircles);

            //Maximum number of iteration per pixel
            int max = 100;
            DA.GetData(6, ref max);

            //Random
            int seed = 1;
            DA.GetData(7, ref seed);

            //Greyscale image 
            ImageGreyScale imgGS = new ImageGreyScale(I);

            // Maximize contrast
            if (MaxContrast)
                imgGS.MaximizeContrast();

            // Get the radiusW in pixels radius*width of image
            double radiusB = eb * imgGS.GetWidth();
            // Worked example: for an image 800 pixels wide, the default eb of 0.001 gives radiusB
            // 0.8 and the default ew of 0.01 gives radiusW 8.
            double radiusW = ew * imgGS.GetWidth();

            //Circles
            List<Circle>  circles = imgGS.OverPopulateGradiant(radiusB, radiusW, division, max, seed);

            //Shuffle circle list
            circles.Shuffle();

            // Cloud to get sorted list of circles
            CloudCircles2D testCloudCirclesMulti = new CloudCircles2D(circles, sortCircles);
            
            // Outputs
            DA.SetData(0, imgGS.GetMesh());
            // Circles leave in the order produced by the Shuffle call above, which is also the
            // order the cloud was built from.
            DA.SetDataList(1, circles);
            // Cs is what CloudCircles2D returns for the shuffled list and sortCircles, so with the
            // default 0 the input description calls for no change from that shuffled order.
            DA.SetDataList(2, testCloudCirclesMulti.GetAllCircles());
            // Radii are output after scaling by the image width, not as the normalised inputs.
            DA.SetData(3, radiusB);
            DA.SetData(4, radiusW);
        }

        protected override Bitmap Icon => Resources.PopulateImageComponent;
        public override Guid ComponentGuid => new Guid("{4BFDD0CA-C35F-4B8D-BEC2-B95A03FA32C7}");
    }
}

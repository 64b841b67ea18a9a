/*
 * Turns an image input into a set of stippling points and a colored mesh of that image. The input
 * is converted to an image, then shrunk if its width exceeds the pixel limit. The image is passed
 * to a capacity-constrained point placement, driven by the point count, seed, iteration cap and
 * time cap. The placement's point array is filtered down to valid points. The same image that was
 * used for the points is meshed for the first output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System.Drawing;
using Grasshopper.GUI.Canvas;
using ELDEREX;

namespace Nautilus.ImageColors

{ 
    public class ImageStipplingComponent1 : GH_Component
    {
      
        public ImageStipplingComponent1()
          : base("Image Stippling", "Stippling",
              "Image Stippling ",
              "Nautilus", "xTest")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("nPoints", "N", "Number of points", GH_ParamAccess.item, 10000);
            pManager.AddIntegerParameter("maxPixels", "M", "Maximum number of pixels in Width", GH_ParamAccess.item, 300);
            pManager.AddIntegerParameter("maxTime", "mT", "Maximum time of calculation (s)", GH_ParamAccess.item, 30);
            pManager.AddIntegerParameter("maxItt", "mI", "Maximum number of itterations (s)", GH_ParamAccess.item, 1000);
            pManager.AddIntegerParameter("Seed", "S", "Random Seed", GH_ParamAccess.item, 1);
            pManager.AddBooleanParameter("maxContrast", "mC", "if true contrast is maximized", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Image", "I", "Resized image as mesh", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "Pts", "Points", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo objectIn = null ;
            // Without an image input the component stops and leaves both outputs empty; the
            // remaining inputs all have default values.
            if(! DA.GetData(0, ref objectIn)) { return; };

            int nPoints=10000;
            DA.GetData(1, ref nPoints);


            int maxPixels = 300;
            DA.GetData(2, ref maxPixels);

            int maxTime = 30;
            DA.GetData(3, ref maxTime);

            int maxItt = 1000;
            DA.GetData(4, ref maxItt);

            int seed = 1;
            DA.GetData(5, ref seed);


            bool maxContrast = false;
            DA.GetData(6, ref maxContrast);

       

            Image im = null;
            string err = null;
            // If the conversion fails, the helper's error text becomes the component's error
            // message and nothing is output.
            if (! ELDEREX.Tools.ObjectToImage(objectIn, ref im, ref err))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, err);
                return; 
            }
            // Only images wider than the limit are scaled, and narrower ones keep their size. For
            // a 1200-pixel-wide image with maxPixels 300, the ratio is 300/1200 = 0.25, and that
            // single ratio is passed to the resize.
            if(im.Width >maxPixels)
            {
                float ratio = (float)maxPixels / im.Width;
                im=(Bitmap) ELDEREX.ImageTools.ResizeImage(im, ratio);
            }
        

      
            // The loop below keeps only the entries of seedPoints whose IsValid is true, so the
            // output can hold fewer than nPoints points.
            Point3d[] outputPoints= new ELDEREX.CapacityConstrainedFromImage(im, nPoints, seed, maxItt, maxTime).seedPoints;
            List<Point3d> points = new List<Point3d>();
            foreach(Point3d point in outputPoints)
            {
                if (point.IsValid) { points.Add(point);}
                
            }

            // The mesh is built from the same image the points were computed on, so both outputs
            // are based on the resized dimensions.
            DA.SetData(0, ELDEREX.MeshTools.ImageToMesh(im));
            DA.SetDataList(1, points);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.PoissonDiskSampling;
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("C5E9E395-F6EB-4901-8815-5B0AAE9CB635"); }
        }
    }
}

using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ELDEREX;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// GH_Component - SquareImageFromMeshComponent
    /// </summary>
    public class SquareImageFromMeshComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SquareImageFromMeshComponent class.
        /// </summary>
        public SquareImageFromMeshComponent()
          : base("Colors From Mesh To Square Image", "SqMeshImg",
              "Transform a list of colors contained in a support Mesh to a square PNG image written in temp file,"
              + " Mesh number of colors must be a square value ( n*n=> 4, 9, 16 ...)",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh with colors", "mC", "Mesh containing Colors, number of colors is square of an integer Colors Count = n * n, replace PointCloud that is not supported in Rh7", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("FilePath", "F", "FilePath of the image in temp folder", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh support = null;

            // Without a mesh the solve stops with no output.
            if (!DA.GetData(0, ref support)) return;
            // The 0.001 keeps a square count from truncating one short. A count that is not a
            // square, for example 10 vertex colors, gives no image and no message.
            int dim = (int)Math.Sqrt(support.VertexColors.Count + 0.001);
            if (dim * dim == support.VertexColors.Count)
            {
                Bitmap bmp = new Bitmap(dim, dim, PixelFormat.Format32bppArgb);
                int count = 0;
                for (int i = 0; i < dim; i++)
                {
                    for (int j = 0; j < dim; j++)
                    {
                        // Vertex colors are read in vertex order, row by row; with dim 3, color 5
                        // goes to column 2, row 1.
                        bmp.SetPixel(j, i, support.VertexColors[count]);
                        count++;
                    }
                }
                // The image is written to the system temp folder under a name built from this
                // component, with the extension forced to .png.
                string filename = Path.ChangeExtension(Path.Combine(Path.GetTempPath(),
                    Tools.NautilusComponentFilename(this, 16) + ".png"), ".png");
                bmp.Save(filename);
                DA.SetData(0, filename);
                // The bitmap is disposed only after it is saved and the path is output.
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.ColoredMeshToSquareImageComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4346F40B-5AFF-4181-AD99-45E30377FA15");
    }
}

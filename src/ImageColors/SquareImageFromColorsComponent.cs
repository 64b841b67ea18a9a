using Grasshopper;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Render.DataSources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Nautilus.ImageColors
{
    /// <summary>
    /// GH_Component - SquareImageFromColorsComponent
    /// </summary>
    public class SquareImageFromColorsComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the SquareImageFromColorsComponent class.
        /// </summary>
        public SquareImageFromColorsComponent()
          : base("Colors to Square Image ", "ColImg",
              "Transform a list of colors to a square PNG image written in temp file,"
              + " number of colors must be a square (1, 4, 9, 16 ...)",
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
            pManager.AddColourParameter("Colors", "C", "List of colors, , number of values is square f an integer Count = n * n", GH_ParamAccess.list);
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
            List<Color> colors = new List<Color>();
            DA.GetDataList(0, colors);
            // The 0.001 keeps a square count from truncating one short when Sqrt rounds just below
            // an integer. For example, 16 colors give dim 4, while 17 colors fail the check below
            // and no file is written.
            int dim = (int)Math.Sqrt(colors.Count + 0.001);
            if (dim * dim == colors.Count)
            {
                Bitmap bmp = new Bitmap(dim, dim, PixelFormat.Format32bppArgb);
                int count = 0;
                for (int i = 0; i < dim; i++)
                {
                    for (int j = 0; j < dim; j++)
                    {
                        // Colors fill the image row by row: color index i*dim+j goes to column j,
                        // row i.
                        bmp.SetPixel(j, i, colors[count]);
                        count = (count + 1) % colors.Count;
                    }
                }
                // The file goes in the system temp folder, named from this component, and
                // ChangeExtension guarantees a .png extension.
                string filename = Path.ChangeExtension(Path.Combine(Path.GetTempPath(),
                    Tools.NautilusComponentFilename(this, 16) + ".png"), ".png");
                bmp.Save(filename);
                DA.SetData(0, filename);
                // The bitmap is disposed only after Save and SetData; the written file stays on
                // disk.
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ColorsToSquareImageComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("811B3982-0DF9-4F53-8D8D-979CD11269E5");
    }
}

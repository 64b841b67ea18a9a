/*
 * Lays out images in a grid of rows and columns over A4 pages and writes them to a PDF through
 * Rhino's FilePdf, each with an optional caption. Each input item is converted with
 * Tools.ObjectToImage, and items that fail or give null are dropped. srcIndex remembers each
 * surviving image's original position so that it still picks its own caption. The layout numbers
 * are clamped, and the file is built only when Calc is true. Success is set to true after writing,
 * or to false when any exception is raised; when Calc is false, no output is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using ELDEREX;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Nautilus.Various
{
    public class ImagesToPdfComponent1 : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ImagesToPdfComponent class.
        /// </summary>
        public ImagesToPdfComponent1()
          : base("Export Images to PDF", "ImgsToPdf",
              "Combines multiple images with captions into a multi-page grid PDF using Rhino.FileIO.FilePdf.",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon
        {
            get
            {
                return Resources.ImagesToPdf;
            }
        }

        /// <summary>
        /// Places the component in the fifth group of its ribbon panel.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quinary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A generic list input, because items may be file paths, images or meshes; converting
            // them is left to Tools.ObjectToImage.
            pManager.AddGenericParameter("Image", "I", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF)" +
                "\nImage\nMesh (from image)", GH_ParamAccess.list);
            // Captions are matched by the position of the original input item, not by position
            // among the images that converted successfully.
            pManager.AddTextParameter("Captions", "C", "List of text labels corresponding to each image", GH_ParamAccess.list);
            pManager.AddTextParameter("FilePath", "F", "Target local path to save the generated PDF file", GH_ParamAccess.item);
            pManager.AddIntegerParameter("nColumns", "nC", "Number of columns per page [1, 10]", GH_ParamAccess.item, 2);
            pManager.AddIntegerParameter("nRows", "nR", "Number of rows per page [1, 10]", GH_ParamAccess.item, 2);
            pManager.AddIntegerParameter("margin", "mrgn", "Margin in dot [1, 100]", GH_ParamAccess.item, 10);
            // Defaults to false, so the file is written only on request.
            pManager.AddBooleanParameter("Calc", "Calc", "Make the pdf if true", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Success", "S", "True if the PDF was created successfully", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Image> imgInput = new List<Image>();
            List<string> captions = new List<string>();
            string imgPath = string.Empty;
            List<IGH_Goo> imgGooList = new List<IGH_Goo>();
            List<int> srcIndex = new List<int>();
            int gooIndex = -1;

            // Collect raw inputs (Images, Meshes, Paths)

            if (!DA.GetDataList(0, imgGooList)) return;

            // Unified conversion loop handling both System.Drawing and Rhino.Geometry.Mesh inputs via ObjectToImage
            foreach (IGH_Goo inputGoo in imgGooList)
            {
                // The index starts at -1 and is incremented before the null check, so the first
                // item gets 0 and skipped items still use up a position, keeping positions aligned
                // with captions.
                gooIndex++;
                if (inputGoo is null) continue;

                Image tempImg = null;
                string tempErrMsg = "";

                // Conversion failures are silent: the error message is collected but never shown,
                // and the item is skipped.
                if (Tools.ObjectToImage(inputGoo, ref tempImg, ref tempErrMsg))
                {
                    if (tempImg != null)
                    {
                        imgInput.Add(tempImg);
                        // Example: inputs [A, null, B] give imgInput [A, B] and srcIndex [0, 2],
                        // so B later takes captions[2].
                        srcIndex.Add(gooIndex);
                    }
                }
            }

            // Missing captions or a missing file path ends the solve with no output, even when
            // images were converted.
            if (!DA.GetDataList(1, captions)) return;
            if (!DA.GetData(2, ref imgPath)) return;

            // Resolve layout metrics and application thresholds
            int col = 2;
            DA.GetData(3, ref col);
            // Columns and rows are clamped to [1, 10] and margin to [1, 100]; a column count of 0
            // becomes 1 and 25 becomes 10.
            col = Math.Min(10, Math.Max(1, col));

            int row = 2;
            DA.GetData(4, ref row);
            row = Math.Min(10, Math.Max(1, row));

            int margin = 10;
            DA.GetData(5, ref margin);
            margin = Math.Min(100, Math.Max(1, margin));

            bool calc = false;
            DA.GetData(6, ref calc);

            // This check runs before Calc is examined, so the warning appears even while Calc is
            // false.
            if (imgInput.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No valid images could be processed.");
                return;
            }

            // Execute standard multi-cell PDF grid generation
            if (calc)
            {
                try
                {
                    Rhino.DocObjects.Font font = new Rhino.DocObjects.Font("Arial");
                    var pdfFile = FilePdf.Create();
                    // Images per page; a new page starts whenever the running image index is a
                    // multiple of this number.
                    int picsPerPage = row * col;

                    // Standard A4 Page Dimensions in points (72 DPI per inch)
                    int pageWidth = 595;
                    int pageHeight = 842;

                    // Example with margin 10 on A4: the usable area is 575 by 822 points, and with
                    // 2 columns and 2 rows integer division gives cells of 287 by 411.
                    int usableWidth = pageWidth - (margin * 2);
                    int usableHeight = pageHeight - (margin * 2);

                    int cellWidth = usableWidth / col;
                    int cellHeight = usableHeight / row;
                    int pageIndex = -1;

                    for (int i = 0; i < imgInput.Count; i++)
                    {
                        // Add a new blank page when current page cells are full
                        if (i % picsPerPage == 0)
                        {
                            pageIndex = pdfFile.AddPage(pageWidth, pageHeight, 72);
                        }

                        // Cells fill left to right, then row by row: with four per page and two
                        // columns, image 5 (i = 5) lands on the second page at column 1, row 0.
                        int posInPage = i % picsPerPage;
                        int curCol = posInPage % col;
                        int curRow = posInPage / col;

                        // Calculate cell origin offsets
                        int cellX = margin + (curCol * cellWidth);
                        int cellY = margin + (curRow * cellHeight);

                        // Calculate aspect-fit image size inside cell bounds
                        int drawPadding = 15;
                        int availW = cellWidth - (drawPadding * 2);
                        // Example for a 287 by 411 cell: 257 by 361 remain after 15 points of
                        // padding on each side and 20 reserved for the caption.
                        int availH = cellHeight - (drawPadding * 2) - 20; // reserve space for text label

                        // Taking the smaller ratio keeps the aspect ratio: a 1000 by 500 image
                        // scales by 0.257 to 257 by 128.
                        double scale = Math.Min((double)availW / imgInput[i].Width, (double)availH / imgInput[i].Height);
                        int drawWidth = (int)(imgInput[i].Width * scale);
                        int drawHeight = (int)(imgInput[i].Height * scale);

                        // Center image horizontally and vertically inside its assigned cell
                        int drawX = cellX + (cellWidth - drawWidth) / 2;
                        // Continuing the example, the image is offset 15 and 153 from the cell
                        // origin; the extra 12 moves it off centre to leave space next to the
                        // caption.
                        int drawY = cellY + (cellHeight - drawHeight) / 2 + 12;

                        // Draw the bitmap asset matching the SDK signature layout
                        using (Bitmap safeBmp = new Bitmap(imgInput[i]))
                        {
                            // DrawBitmap receives a new Bitmap copy, which is disposed right after
                            // the call; the input image itself is not disposed here.
                            pdfFile.DrawBitmap(pageIndex, safeBmp, drawX, drawY, drawWidth, drawHeight, 0.0f);
                        }

                        // Draw text caption centered horizontally in the allocated cell
                        int capIdx = srcIndex[i];
                        // Images beyond the end of the caption list get an empty caption, and no
                        // text is drawn for them.
                        string safeCaption = capIdx < captions.Count ? captions[capIdx] : "";
                        if (!string.IsNullOrEmpty(safeCaption))
                        {
                            double textX = cellX + (cellWidth / 2.0);
                            // The caption is anchored 16 points from the image's drawY, at the
                            // horizontal middle of the cell, and is aligned top and centre.
                            double textY = drawY - 16;

                            pdfFile.DrawText(
                                pageIndex,
                                safeCaption,
                                textX,
                                textY,
                                11.0f,
                                font,
                                Color.Black,
                                Color.Transparent,
                                0.0f,
                                0.0f,
                                TextHorizontalAlignment.Center,
                                TextVerticalAlignment.Top
                            );
                        }
                    }

                    // The file is written once, after all pages are drawn; an exception anywhere
                    // above skips the write and sets Success to false.
                    pdfFile.Write(imgPath);
                    DA.SetData(0, true);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                    DA.SetData(0, false);
                }
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper stores this identifier in saved definitions, so it must stay fixed.
            get { return new Guid("19851728-16BE-4C90-8AC9-F25E7291C23F"); }
        }
    }
}

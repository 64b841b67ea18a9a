/*
 * Grasshopper component that samples colors along a curve over a colored mesh and builds a
 * Grasshopper gradient from them. A mesh input is used directly. Any other input goes through
 * Tools.ObjectToImage and is then converted by MeshTools.ImageToMesh. Evenly spaced points along
 * the curve are matched to the nearest mesh points, and the colors there are read. The same
 * parameter and color arrays feed the GH_Gradient and the list outputs.
 */
using System;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Linq;
using System.Drawing;
using ELDEREX;

namespace Nautilus
{
    public class GradientFromObjectComponent : GH_Component
    {
        public GradientFromObjectComponent()
                  : base("Gradient From Object", "GradientObject",
          "Generate a Gradient based on an object like an image, a filepath of an image or a colored mesh",
          "Nautilus", "ImageColors")
        { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Image", "Img", "Location/Path of image file (BMP, GIF, EXIF, JPG, PNG and TIFF), or Image, or Mesh (from image)", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curve", "C", "Gradient will be calculated along the curve using the curve, by default a line joining the extreme points of the bounding box", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddIntegerParameter("Number", "N", "Number of grips in the gradient [2, 5000]", GH_ParamAccess.item, 100);
            pManager[2].Optional = true;
            pManager.AddBooleanParameter("Linear", "L", "If true linear interpolation, if false ...", GH_ParamAccess.item, true);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Colored Mesh", "M", "Mesh object", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gradient", "Gr", "Gradient along the curve", GH_ParamAccess.item);
            pManager.AddNumberParameter("Parameters", "P", "Grips parameters", GH_ParamAccess.list);
            pManager.AddColourParameter("Colors", "C", "Colors", GH_ParamAccess.list);
        }




        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //input
            IGH_Goo goo = null;
            if (!DA.GetData(0, ref goo)) return;
            Mesh mesh = null;
            // A mesh input must carry exactly one color per vertex, because ColorAt reads vertex
            // colors. A mesh without colors stops here with an error.
            if (goo.CastTo(out mesh))
            {
                if (mesh.VertexColors.Count != mesh.Vertices.Count)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No color on mesh");
                    return;
                }
            }
            else
            {
                string error = "";
                Image image = null;
                // Any input that is not a mesh must resolve to an image. When it cannot, the
                // helper fills error with the message shown on the component.
                if (!Tools.ObjectToImage(goo, ref image, ref error))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                    return;
                }
                mesh = MeshTools.ImageToMesh(image);
            }

            Curve curve = null;
            // The bounding box serves twice: it gives the default curve, and its diagonal gives
            // the search distance used by ClosestMeshPoint below.
            BoundingBox boox = mesh.GetBoundingBox(true);
            double diag = boox.Diagonal.Length;
            // With no curve supplied, the default is a straight line from the box's minimum corner
            // to its maximum corner.
            if (!DA.GetData(1, ref curve))
                curve = new LineCurve(boox.Min, boox.Max);

            int number = 100;
            DA.GetData(2, ref number);
            // Clamp to [2, 5000]. At least two grips keep the divisor number - 1 above zero in the
            // loop.
            number = Math.Max(2, Math.Min(5000, number));

            bool linear = true;
            DA.GetData(3, ref linear);


            double[] parameters = new double[number];
            Color[] colors = new Color[number];

            for (int i = 0; i < number; i++)
            {
                // The normalized parameter runs from 0 to 1 inclusive. With number 5 the grips sit
                // at 0, 0.25, 0.5, 0.75 and 1, placed by arc length through
                // PointAtNormalizedLength.
                double param = i / ((double)number - 1);
                Rhino.Geometry.Point3d point = curve.PointAtNormalizedLength(param);
                // ClosestMeshPoint ignores mesh points farther than diag from the sample. Samples
                // on a user curve lying far from the mesh therefore get no hit.
                MeshPoint prox = mesh.ClosestMeshPoint(point, diag);
                parameters[i] = param;
                // A sample with no hit gets Transparent instead of being dropped. This keeps
                // parameters and colors the same length, with index i in one matching index i in
                // the other.
                if (prox != null)
                    colors[i] = mesh.ColorAt(prox);
                else
                    colors[i] = Color.Transparent;
            }



            // Each grip pairs parameters[i] with colors[i]. The Linear flag sets how the gradient
            // blends between neighbouring grips.
            GH_Gradient grad = new GH_Gradient(parameters, colors);
            grad.Linear = linear;

            //output
            DA.SetData(0, mesh);
            DA.SetData(1, grad);
            DA.SetDataList(2, parameters);
            DA.SetDataList(3, colors);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.GradientFromObject; }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("2E0AA6B7-C6C7-447B-A77D-9EB85965B8D1"); }
        }
    }
}

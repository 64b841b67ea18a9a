/*
 * Colors a mesh from per-vertex deformation values, which describe compression or elongation
 * either as ratios or as percents. The component reads the mesh and the value list and requires
 * exactly one value per vertex. It then collects the scheme choice and the four thresholds and
 * passes everything to the coloring helper. The mesh that helper returns is the single output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Nautilus.ImageColors
{
    public class ColorMeshVertexDeformationComponent : GH_Component
    {

        public ColorMeshVertexDeformationComponent()
          : base("Color Mesh Vertex Deformation", "ColorMeshDeformation",
              "Color mesh using deformation value (ration or percent) with a scheme Blue(compression)/Green/Red(elongation) or a scheme Blue(compression)/White/Red(elongation)",
              "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strech", "Sv", "Strech values for each vertex, could be value between ]0 inf[ or percent", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Scheme", "Sch", "Scheme for coloring, if 0: Blue(compression) Green Red (elongation), 1: Blue(compression) White Red (elongation), 1", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Ratio", "R", "If true, ratio of deformation, 1 means no deformation, < 1 compression, >1 elongation, if false percent of deformation", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Max Compression", "maxC", "maxCompression =0.6 (>0.1)", GH_ParamAccess.item,0.6);
            pManager.AddNumberParameter("Neutral Min", "nMin", "neutralMin = 0.95 ", GH_ParamAccess.item,0.95);
            pManager.AddNumberParameter("Neutral Max", "nMax", "neutralMax =1.05 ", GH_ParamAccess.item,1.05);
            pManager.AddNumberParameter("Max Elongation", "maxE", "maxElongation =1.6 (<3)", GH_ParamAccess.item,1.6);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Read input
            Rhino.Geometry.Mesh m = null;
            if (!DA.GetData(0, ref m)) { return; }
            List<double> weights= new  List<double> ();
            if (!DA.GetDataList(1, weights)) { return; }
            // Values are matched to vertices by index. A list of 100 values for a mesh with 99
            // vertices is rejected with an error rather than partially applied.
            if(weights.Count != m.Vertices.Count) { AddRuntimeMessage (GH_RuntimeMessageLevel.Error, "Not the same number of vertices and weight"); return ; };
            // Scheme 0 and 1 select the two palettes named in the component text; any other
            // integer is passed through unchanged.
            int scheme = 0;
            DA.GetData(2, ref scheme);
            bool ratio = true;
            DA.GetData(3, ref ratio);
            // The thresholds are not checked against each other here. With the defaults they run
            // maxC 0.6 < neutralMin 0.95 < neutralMax 1.05 < maxE, which places the neutral band
            // around a ratio of 1.
            double maxC = 0.6;
            DA.GetData(4, ref maxC);
            double neutralMin = 0.95;
            DA.GetData(5, ref neutralMin);
            double neutralMax = 1.05;
            DA.GetData(6, ref neutralMax);
            double maxE = 1.5;
            DA.GetData(7, ref maxE);

            // execute 
            DA.SetData(0, ELDEREX.MeshToolsColor.ColorMeshDeformation(m,  weights,  scheme,  ratio, neutralMin,  neutralMax,  maxC,  maxE));


        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {

                return Properties.Resources.ColorMeshDeformation;
            }

        }
        public override Guid ComponentGuid
        {
            get { return new Guid("E846A804-E0D2-494B-B83F-AD03DC195B62"); }
        }
    }
}

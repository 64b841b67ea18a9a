using System;
using System.Collections.Generic;
using Rhino;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper;
using ELDEREX;
using System.Linq;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;

namespace Nautilus
{
    /// <summary>
    /// Colours a mesh by each vertex's normalised distance along the closest guide curve.
    /// </summary>
    public class ColorMeshWithCurvesNormalizedLength : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        int inputGradient;
        /// <summary>
        /// Initializes a new instance of the ColorMeshWithCurvesNormalizedLength class.
        /// </summary>
        public ColorMeshWithCurvesNormalizedLength()
          : base("Gradient on mesh from curves", "GradMesh", "Put a gradient on a mesh depending on curves, the normalized length of the closest curve will be used to get the color from Gradient", "Nautilus", "MeshCalc")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "C", "Guide curves, if no curve a line joining extreme of bounding box will be used", GH_ParamAccess.list);
            pManager[1].Optional = true;
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring", GH_ParamAccess.item);
            pManager[inputGradient].Optional = true;


        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Output Weights", "Wv", "Weight for each mesh Vertex", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            this.Component = this;
            this.GrasshopperDocument = this.OnPingDocument();

            //Get input data
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            List<Curve> curves = new List<Curve>();
            DA.GetDataList(1, curves); //No error cause Optional
            // Guards later code against a null list.
            if(curves == null)
            {
                curves = new List<Curve>();
            }
            // With no curves, the bounding-box diagonal is used so there is always one guide. A
            // box from (0,0,0) to (10,5,2) gives the line between those two corners.
            if(curves.Count == 0)
            {
                // true requests an accurate box rather than a fast estimate.
                BoundingBox bbox = mesh.GetBoundingBox(true);
                curves.Add(new LineCurve(bbox.Min,bbox.Max));
            }
            
            // Distances are computed before the gradient is read. The gradient step can still
            // return early, and then no outputs are set.
            MeshTools.NormalizedDistanceOnMeshVertexFromCurve(mesh, curves, out double[] normalizedLength);
            GH_Gradient gradient = GH_Gradient.GreyScale();
            {


                // With nothing wired, the greyscale gradient above is used.
                if (this.Params.Input[inputGradient].Sources.Count > 0)
                {
                    // Only the first source is examined, resolved to its top-level object so a
                    // gradient control is recognised even when wired from its output grip.
                    Guid uid_Upstream = this.Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                    bool isGradientControl = false;

                    //Exception rule to manage gradient instance
                    IGH_DocumentObject obj = this.GrasshopperDocument.FindObject(uid_Upstream, true);
                    // If the source is a gradient control, its gradient is read from the object
                    // itself rather than from the data stream.
                    if (obj != null)
                    {
                        GH_GradientControl gradientInstance = obj as GH_GradientControl;
                        if (gradientInstance != null)
                        {
                            if (gradientInstance.Gradient != null)
                            {
                                gradient = gradientInstance.Gradient;
                                isGradientControl = true;
                            }
                        }
                    }
                    //normal rule
                    if (!isGradientControl)
                    {
                        GH_ObjectWrapper goo_grad = null;
                        // If the data read fails, the component stops with no outputs set.
                        if (!DA.GetData(inputGradient, ref goo_grad))
                            return;
                        GH_Gradient gdtemp = null;
                        // Wired data that does not cast to a gradient falls back to EarthlyBrown,
                        // not greyscale.
                        if (!goo_grad.CastTo(ref gdtemp))
                            gdtemp = Grasshopper.GUI.Gradient.GH_Gradient.EarthlyBrown();
                        gradient = gdtemp;
                    }

                }
            }

            Mesh colorMesh = MeshTools.ColorMeshListGradientAutoScale(mesh, normalizedLength.ToList(), gradient);

            //Set output data
            DA.SetData(0, colorMesh);
            // The same normalised values that drive the colouring, one per vertex in vertex order.
            DA.SetDataList(1, normalizedLength);
        }



        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.GradientOnMesh;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved definitions find the component by this GUID, so changing it breaks them.
            get { return new Guid("A5D60EF0-62FE-4EB3-B38B-83011D17EABB"); }
        }
    }
}

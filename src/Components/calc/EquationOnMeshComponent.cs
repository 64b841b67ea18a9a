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
    /// Grasshopper component that evaluates a text equation at every mesh vertex and colours the
    /// mesh by the resulting values.
    /// </summary>
    public class EquationOnMeshComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        int inputGradient;
        /// <summary>
        /// Initializes a new instance of the EquationOnMeshComponent class.
        /// </summary>
        public EquationOnMeshComponent()
          : base("Equation On Mesh", "EquationOnMesh", "Evaluate equation for each vertex of a mesh, variables are x, y and z from each vertex", "Nautilus", "MeshCalc")
        {

        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddTextParameter("Equation", "Eq", "Equation with variables  x, y and z, Formulas:+,-,*,/,%,asin(),acos(),atan(),sinh(),sinhc(),cosh(),tanh(),log10(),sqrt(),cos(),sin(),sinc(),tan(),exp(),sqr(),ln(),log(),abs(),trunc(),ceil(),floor(),not(),min(;),max(;),mod(;),pow(;),si(;;),if(;;),hypoth(;),atan2(;)", GH_ParamAccess.item, "sin(x) +sin(y) + sin(z)");
            // The index is kept so SolveInstance can look at what is wired into this input by
            // position.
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
            // Used only if input 1 yields nothing. The registered default is the same expression
            // with different spacing.
            string equation = "sin(x)+sin(y)+sin(z)";
            DA.GetData(1, ref equation); //No error cause Optional
            GH_Gradient gradient = GH_Gradient.GreyScale();
            {


                // With nothing wired, the greyscale gradient above is used.
                if (this.Params.Input[inputGradient].Sources.Count > 0)
                {
                    // Only the first source is examined. It is resolved to its top-level object so
                    // a gradient control is recognised even when wired from its output grip.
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
                        // not to the greyscale default.
                        if (!goo_grad.CastTo(ref gdtemp))
                            gdtemp = Grasshopper.GUI.Gradient.GH_Gradient.EarthlyBrown();
                        gradient = gdtemp;
                    }

                }
            }

            FunctionFromText function_xyz = new FunctionFromText(equation, new List<string>() {"x","y","z" });
            // Slot i holds the value for vertex i, so the output weights keep vertex order.
            double[] noiseData = new double[mesh.Vertices.Count];
            // Each iteration writes only its own slot, so no locking is needed. This relies on
            // function_xyz.Evaluate being callable from several threads at once.
            System.Threading.Tasks.Parallel.For(0, mesh.Vertices.Count, (i) => {
                noiseData[i] = function_xyz.Evaluate(mesh.Vertices[i].X , mesh.Vertices[i].Y, mesh.Vertices[i].Z);
            });

            Mesh colorMesh = MeshTools.ColorMeshListGradientAutoScale(mesh, noiseData.ToList(), gradient);

            //Set output data
            DA.SetData(0, colorMesh);
            // Outputs the raw equation values, unscaled by this method.
            DA.SetDataList(1, noiseData.ToList());
        }



        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.EquationOnMeshComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved definitions find the component by this GUID, so changing it breaks them.
            get { return new Guid("A17DCCB6-2CDF-4690-A69F-E0128BBD2F7C"); }
        }
    }
}

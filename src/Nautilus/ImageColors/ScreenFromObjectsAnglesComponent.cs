using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime;
using Rhino.Geometry;

using Grasshopper.Kernel;
using _Types = Grasshopper.Kernel.Types;
using ELDEREX;
using System.Drawing;

namespace Nautilus.ImageColors
{
    //https://discourse.mcneel.com/t/conversion-of-mesh-closed-to-mesh/205938/3
    public class ScreenFromObjectsAnglesComponent : GH_Component
    {
        /// <summary>
        /// InputTools takes both fields by ref, so they must be set before any slider or toggle
        /// call.
        /// </summary>
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public ScreenFromObjectsAnglesComponent()
          : base("Screen from Objects", "Screen",
              "Make a screen from objects, azimuth and elevaltion angle, to be used as Radiographic Film for X-Ray component",
              "Nautilus", "ImageColors")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every object is converted to a mesh. Objects that fail conversion are dropped
            // without a message.
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used to dimesion the screen", GH_ParamAccess.list); 
            pManager.AddNumberParameter("XY angle", "xyDeg", "Angle in degrees for P(x,y) rotation, Azimuth", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Z angle", "zDeg", "Angle in degrees for P(z) rotation, Elevation", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Pixels Width", "W", "Number of pixels for the width [2, 10000]", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Pixels Height", "H", "Number of pixels for the height [2, 10000]", GH_ParamAccess.item, 100);
            pManager.AddBooleanParameter("All", "All", "If true, screen include all object", GH_ParamAccess.item, true);
        }

/// <summary>
/// Registers all the output parameters for this component.
/// </summary>
protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Front Screen", "fScr", "Front Screen represented by a mesh", GH_ParamAccess.item);
            pManager.AddMeshParameter("Back Screen", "bScr", "Back Screen inrepresented by a mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("View", "V", "View Vector", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<_Types.IGH_GeometricGoo> list = new List<_Types.IGH_GeometricGoo>();
            List<Mesh> meshes = new List<Mesh>();

            if (!DA.GetDataList(0, list))
                return;

            //slow I know
            int[] index = new int[list.Count];
            List<int> validIndex = new List<int>();
            int counter = 0;
            // Conversions are tried one object at a time so that each failure can be skipped
            // without losing the rest.
            for(int i =0; i< list.Count; i++)
            {
                index[i] = -1;
                Mesh m = null;
                // GH_Conversion.Both allows both primary and secondary conversions to a mesh.
                if (GH_Convert.ToMesh(list[i], ref m, GH_Conversion.Both))
                {
                    index[i] = counter;
                    validIndex.Add(i);
                    meshes.Add(m);
                    counter++;
                }
            }

            // With no convertible object, the method returns before any slider is created and all
            // outputs stay empty.
            if (meshes == null || meshes.Count == 0)
                return;

            //This is the only way I found doing this
            Mesh global = new Mesh();
            // All meshes are merged into one, so the screen is sized around the whole set of
            // objects.
            global.Append(meshes);

            Component = this;
            //Here we will set our worksheet
            GrasshopperDocument = OnPingDocument();

            double xyAngleDeg = 0;
            int arg = 1;
            // When unwired, the azimuth slider spans 0 to 360 degrees.
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, arg, 11, 0, 360, 1, 0);
            DA.GetData(arg, ref xyAngleDeg);

            // From here on the value is in radians, despite the variable name.
            xyAngleDeg = xyAngleDeg * Math.PI / 180.0;

            double zAngleDeg = 0;
            arg = 2;
            // When unwired, the elevation slider spans −90 to 90 degrees.
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, arg, 11, -90, 90, 1, 0);
            DA.GetData(2, ref zAngleDeg);
            zAngleDeg = zAngleDeg * Math.PI / 180.0;

            // This is a unit view direction. For example, azimuth 0 and elevation 0 give (1, 0,
            // 0), azimuth 90 gives (0, 1, 0), and elevation 90 gives (0, 0, 1).
            Vector3d view = new Vector3d(Math.Cos(xyAngleDeg) * Math.Cos(zAngleDeg), Math.Sin(xyAngleDeg) * Math.Cos(zAngleDeg), Math.Sin(zAngleDeg));
            if(view.Length < double.Epsilon)
                view = Vector3d.XAxis;
            
            int width = 100;
            arg = 3;
            // When unwired, the width and height sliders span 2 to 2000. Wired values are passed
            // through unchanged.
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, arg, 11, 2, 2000, 0, 100);
            DA.GetData(3, ref width);

            int height = 100;
            arg = 4;
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.Slider(ref Component, ref GrasshopperDocument, arg, 11, 2, 2000, 0, 100);
            DA.GetData(4, ref height);

            bool all = true; 
            arg = 5;
            if (Component.Params.Input[arg].SourceCount == 0)
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, arg, 11, all);
            DA.GetData(5, ref all);

            Mesh screen;
            Mesh screenBack;
            // MakeScreenAround writes the back screen into its first out parameter and the front
            // screen into its second, so the outputs below are assigned in the opposite order.
            MeshAnalysis.MakeScreenAround(global, view, width, height, all, out screenBack, out screen);
 
            DA.SetData(0, screen);
            DA.SetData(1, screenBack);
            DA.SetData(2, view);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.ObjectToScreenAngleComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("20A32660-7E41-4351-B5DE-5310DD537F9E"); }
        }
    }
}

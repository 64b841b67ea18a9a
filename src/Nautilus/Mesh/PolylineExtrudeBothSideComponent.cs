using System;
using System.Drawing;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>
    /// Converts one curve to a polyline within the tolerance and extrudes it both ways along a
    /// direction by the given height, producing a ribbon mesh.
    /// </summary>
    public class PolylineExtrudeBothSideComponent : GH_Component
    {
        /// <summary>
        ///     Initializes a new instance of the PolylineExtrudeBothSideComponent class.
        /// </summary>
        public PolylineExtrudeBothSideComponent()
            : base("Polyline Extrude Both Side", "PolyExtrude",
                "Extrude a polyline both side using a normal and a distance", "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polyline", "P",
                "Polyline or curve that will be transformed to polyline using the tolerance", GH_ParamAccess.item);
            // Defaults to world Z when nothing is connected.
            pManager.AddVectorParameter("Direction", "V", "Direction of extrusion", GH_ParamAccess.item, Vector3d.ZAxis);
            pManager.AddNumberParameter("Height", "H", "Height of cut in one direction", GH_ParamAccess.item, 1);

            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Ribbon", "R", "Ribbon", GH_ParamAccess.item);
        }

        /// <summary>
        ///     This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">
        ///     The DA object can be used to retrieve data from input parameters and
        ///     to store data in output parameters.
        /// </param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve polyline = null;
            if (!DA.GetData(0, ref polyline)) return;
            var direction = Vector3d.ZAxis;
            DA.GetData(1, ref direction);
            double height = 1;
            DA.GetData(2, ref height);
            double tol = 0.01;
            DA.GetData(3, ref tol);
         
            Mesh ribbon = null;
            // Any failed step (invalid curve, failed conversion or invalid polyline) leaves ribbon
            // null.
            if (polyline != null && polyline.IsValid)
            {
                Polyline line =null;
                if (CurveTools.ConvertCurveToPolyline(polyline, tol, out line))
                {
                    if (line != null &&line.IsValid )
                    {
                        ribbon = MeshTools.ExtrudePolylineBothSide(line, direction, height);
                    }
                }
            }
          
            // When ribbon is null the output is left empty and no message is given.
            if (ribbon != null)
                DA.SetData(0, ribbon);
        }

        /// <summary>
        ///     Provides an Icon for every component that will be visible in the User Interface.
        ///     Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => Resources.PolylineExtrudeBothSideComponent;

        /// <summary>
        ///     Each component must have a unique Guid to identify it.
        ///     It is vital this Guid doesn't change otherwise old ghx files
        ///     that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("CB88D5DE-A571-4B50-8324-621B8D00C1CF");
    }
}

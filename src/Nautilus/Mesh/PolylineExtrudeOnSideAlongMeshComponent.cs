using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus
{
    /// <summary>
    /// Extrudes each input polyline on one side of a mesh, split into nFaces faces along the
    /// extrusion, and outputs one ribbon per polyline.
    /// </summary>
    public class PolylineExtrudeOndeSideAlongMeshomponent : GH_Component
    {
        private bool colorMeshes = true;

        /// <summary>
        ///     Initializes a new instance of the PolylineExtrudeOndeSideAlongMeshomponent class.
        /// </summary>
        public PolylineExtrudeOndeSideAlongMeshomponent()
            : base("Polyline Extrude One Side of Mesh", "PolExtMesh",
                "Extrude a polyline One side of a mesh using a normal a distance, the polyline must be at a distance less than the distance of the mesh",
                "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Polylines", "P", "Polyline(s) near the mesh", GH_ParamAccess.list);
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "H", "Height ", GH_ParamAccess.item, 1);
            // The range in the description is not checked here; nFaces is passed to the extrusion
            // as given.
            pManager.AddIntegerParameter("nFaces", "F", "Number of faces along extrusion [1, 1000]", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the random colors", GH_ParamAccess.item, 222);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Ribbons", "R", "Ribbon used to cut the mesh", GH_ParamAccess.item);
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
            var crvs = new List<Curve>();
            // Curves, mesh and height are all required; if any is missing the output stays empty.
            if (!DA.GetDataList(0, crvs)) return;
            Mesh mesh = null;
            if (!DA.GetData(1, ref mesh)) return;
            double height = 1;
            if (!DA.GetData(2, ref height)) return;
            var nFaces = 1;
            DA.GetData(3, ref nFaces);
            double tol = 0.01;
            DA.GetData(4, ref tol);
            var seed = 222;
            DA.GetData(5, ref seed);

            var polylines = new List<Polyline>();
            var meshes = new List<Mesh>();
            var counter = 0;
            // Null or invalid curves are skipped without being counted. A curve that converts to
            // an invalid polyline is neither used nor counted.
            foreach (var crv in crvs)
                if (crv != null && crv.IsValid)

                {
                    Polyline polyline = null;
                    if (CurveTools.ConvertCurveToPolyline(crv, tol, out polyline))
                    {
                        if (polyline != null && polyline.IsValid)
                        {
                            polylines.Add(polyline);
                            meshes.Add(MeshTools.ExtrudePolylineOneSideOfMesh(mesh, polyline, height, nFaces));
                        }
                    }
                    else
                    {
                        counter++;
                    }

                }

            // Only curves whose polyline conversion failed are reported here.
            if (counter > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    " " + counter + " curves have not been used as cutters");

            // The seed is passed to the coloring, so the same seed repeats the same colors between
            // solves.
            if (colorMeshes)
                DA.SetDataList(0, MeshTools.ColorMeshesRandomlySystemColor(meshes, seed));
            else
                DA.SetDataList(0, meshes);
        }

        /// <summary>
        ///     Provides an Icon for every component that will be visible in the User Interface.
        ///     Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => Resources.PolylineExtrudeAlongMeshSingleSideComponent;

        /// <summary>
        ///     Each component must have a unique Guid to identify it.
        ///     It is vital this Guid doesn't change otherwise old ghx files
        ///     that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("288CF90B-9901-495D-B949-0E8D21DD8230");

        #region Options

        /// <summary>
        ///     Write additional component data.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }

        /// <summary>
        ///     Read additional component data.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            // First I'll set to default value. If the value was stored in the file, it will be overwritten
            // if not it will stay at the default value
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }

        /// <summary>
        ///     Add a new entry to the components contextual menu.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Color Meshes", FooHandler, true, colorMeshes).ToolTipText = "Color Meshes";
        }

        protected void FooHandler(object sender, EventArgs e)
        {
            // Flips coloring and expires the solution so the ribbons are recolored or left plain;
            // Write saves the new state.
            colorMeshes = !colorMeshes;
            ExpireSolution(true);
        }

        #endregion
    }
}

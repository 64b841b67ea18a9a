using System;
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
    /// Builds a torus mesh with twists and bumps in WorldXY, then moves it onto the input plane.
    /// </summary>
    public class MeshTwistedTorusComponent : GH_Component
    {
        /// <summary>
        /// Saved as "Mesh with UV" by Write and Read, and flipped from the context menu; it selects
        /// which torus builder produces the output.
        /// </summary>
        private bool withUV = true;

        /// <summary>
        ///     Initializes a new instance of the MeshTwistedTorusComponent class.
        /// </summary>
        public MeshTwistedTorusComponent()
            : base("Twisted Torus", "TwistedTorus",
                "Mesh torus that could be twisted and deformed, There is a UV and no UV version (right click on component)",
                "Nautilus", "Mesh")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        ///     Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Plane used to position the torus", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddNumberParameter("Main Radius", "R1", "Main radius of Torus", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("Number of division", "N1", "Divisions on main radius [4, 5000]",
                GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("Second Radius", "R2", "Second Radius of Torus", GH_ParamAccess.item, 2);
            pManager.AddIntegerParameter("Number of division", "N2", "Divisions on second radius [4, 5000]",
                GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Number of twists", "T", "Number of twists",
                GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Bump coefficient", "H", "Bump", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Number of bumps", "N", "Number of bumps", GH_ParamAccess.item, 1);
        }

        /// <summary>
        ///     Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Torus", "T", "Twisted Torus", GH_ParamAccess.item);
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
            var plane = Plane.WorldXY;
            DA.GetData(0, ref plane);
            double r1 = 10;
            DA.GetData(1, ref r1);
            var nr1 = 100;
            DA.GetData(2, ref nr1);
            // Divisions are clamped to [4, 5000], so an input of 2 builds with 4. A mesh is still
            // output, but the component reports an error so the clamping is visible.
            if (nr1 < 4)
            {
                nr1 = 4;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "number of divisions nR1 limited to 4");
            }

            if (nr1 > 5000)
            {
                nr1 = 5000;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "number of divisions nR1 limited to 5000");
            }

            double r2 = 2;
            DA.GetData(3, ref r2);
            var nr2 = 100;
            DA.GetData(4, ref nr2);
            // Same [4, 5000] clamp as the main radius, applied separately, so each direction is
            // reported on its own.
            if (nr2 < 4)
            {
                nr2 = 4;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "number of divisions nR2 limited to 4");
            }

            if (nr2 > 5000)
            {
                nr2 = 5000;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "number of divisions nR2 limited to 5000");
            }

            var t = 1;
            DA.GetData(5, ref t);
            double h = 2;
            DA.GetData(6, ref h);
            var n = 1;
            DA.GetData(7, ref n);
            var mesh = MeshTools.TwistedTorusMesh(r1, nr1, r2, nr2, t, h, n);
            // With UV on, the output comes from the UV builder using the same arguments.
            if (withUV)
                mesh = MeshTools.TwistedTorusMeshWithUV(r1, nr1, r2, nr2, t, h, n);

            // The mesh is built in WorldXY coordinates; this maps WorldXY onto the input plane.
            // For example, a vertex at (10, 0, 0) goes to plane.Origin + 10 · plane.XAxis.
            var transform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            mesh.Transform(transform);
            DA.SetData(0, mesh);
        }

        /// <summary>
        ///     Provides an Icon for every component that will be visible in the User Interface.
        ///     Icons need to be 24x24 pixels.
        /// </summary>
        protected override Bitmap Icon => Resources.TwistedTorusComponent;

        /// <summary>
        ///     Each component must have a unique Guid to identify it.
        ///     It is vital this Guid doesn't change otherwise old ghx files
        ///     that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("388CCF39-97A1-47CB-86D7-C07F0B8BDEAA");

        #region Options

        /// <summary>
        ///     Write additional component data.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Mesh with UV", withUV);
            return base.Write(writer);
        }

        /// <summary>
        ///     Read additional component data.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            // First I'll set to default value. If the value was stored in the file, it will be overwritten
            // if not it will stay at the default value
            withUV = true;
            reader.TryGetBoolean("Mesh with UV", ref withUV);
            return base.Read(reader);
        }

        /// <summary>
        ///     Add a new entry to the components contextual menu.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Mesh with UV", FooHandler, true, withUV).ToolTipText = "Mesh with UV coordinates";
        }

        protected void FooHandler(object sender, EventArgs e)
        {
            // Flips the UV option and expires the solution so the torus is rebuilt with the other
            // builder; Write saves the new state.
            withUV = !withUV;
            ExpireSolution(true);
        }

        #endregion
    }
}

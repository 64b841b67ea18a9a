/*
 * Grasshopper component that splits a quad mesh into strips of faces and outputs each strip as its
 * own mesh, optionally colored. SolveInstance reads the mesh, limit angle, strip and face limits,
 * method choice and seed. It then runs one of two stripping methods on a QuadMeshStripper and
 * passes the stripper's meshFaceRow to QuadMeshStripperTools.GetStrips. The colorMeshes flag is
 * shared by the right-click menu, the Write/Read pair and SolveInstance, so toggling it or loading
 * a file changes which output branch runs.
 */
using System;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using GH_IO.Serialization;
using ELDEREX;
using System.Linq;
using Rhino;

namespace Nautilus
{
    public class QuadMeshStripperZComponent: GH_Component
    {
        /// <summary>
        /// Toggled from the context menu and saved with the document. When true, the strips are
        /// sent through random coloring driven by the seed input.
        /// </summary>
        private bool colorMeshes = true;
        public QuadMeshStripperZComponent() : base("Quad Mesh Stripper", "Strip", "Cluster a mesh by makin strips i Z direction", "Nautilus", "Mesh") { }
        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager) //geometry to manipulate and params
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh with quad faces", GH_ParamAccess.item);
            pManager.AddAngleParameter("Angle", "A", "Limit Angle (10°)", GH_ParamAccess.item, Math.PI * 10.0 / 180.0);
            pManager.AddIntegerParameter("Strip Limit", "LS", "Maximum number of strips [1, [", GH_ParamAccess.item, 500);
            pManager.AddIntegerParameter("Face Limit", "LF", "Maximum number of faces per strip [2 [", GH_ParamAccess.item, 100);
            pManager.AddIntegerParameter("Method", "I", "Method number 0 or 1", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the random colors", GH_ParamAccess.item, 333);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) //what to output
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh with quad faces", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA) //it solves the problem
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) { return; }
            // The licence check only adds an error message, and solving continues either way.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            double ang= Math.PI*10/180.0; //angle in radian superior to indicate a limit on the angle
            DA.GetData(1, ref ang);
            // When the angle input is set to degrees, the value arrives in degrees; for example,
            // 10 becomes about 0.1745 radians here.
            if ((Params.Input[1] as Grasshopper.Kernel.Parameters.Param_Number).UseDegrees)
            {
                ang = RhinoMath.ToRadians(ang);
            }

            int ls = 200; //supperior limit on the number of strips
            DA.GetData(2, ref ls);

            int lf = 200; //superior limit on the number of faces in a single strip
            DA.GetData(3, ref lf);

            int switch_row = 0; //0 means differently oriented (switch in orientation) new row than 1 means same direction new row
            DA.GetData(4, ref switch_row);
            int seed = 333;
            DA.GetData(5, ref seed);

            QuadMeshStripper stripper_obj = new QuadMeshStripper(mesh);
            // A value of 0 selects MethodZ, and any other value, such as 1 or 5, selects Method1,
            // so exactly one method runs.
            if (switch_row == 0)
            {
                stripper_obj.MethodZ(ang, ls, lf);
            }
            if (switch_row != 0)
            {
                stripper_obj.Method1(ang, ls, lf);
            }
            if (colorMeshes)
            { 
                // This reads meshFaceRow only after the chosen method has run on the stripper.
                DA.SetDataList(0, MeshTools.ColorMeshesRandomlySystemColor(QuadMeshStripperTools.GetStrips(mesh, stripper_obj.meshFaceRow).ToList(), seed));
            }
            else
            {
                DA.SetDataList(0, QuadMeshStripperTools.GetStrips(mesh, stripper_obj.meshFaceRow).ToList());
            }
        }
        protected override System.Drawing.Bitmap Icon => Properties.Resources.QuadMeshStripperComponent;
        public override Guid ComponentGuid => new Guid("EC215E35-114E-44F7-9F9E-951FDE38DCCC");
        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            // Reset to true first, so a file without the key loads with coloring on, as a new
            // component does.
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);
            return base.Read(reader);
        }
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) //menu when right click
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "Color Meshes", FooHandler, true, this.colorMeshes).ToolTipText = "Color Meshes";
        }
        protected void FooHandler(Object sender, EventArgs e)
        {
            this.colorMeshes = !this.colorMeshes;
            // Expiring the solution reruns SolveInstance at once, so the output reflects the new
            // coloring choice.
            ExpireSolution(true);
        }
    }
}

/*
 * Loads an ASCII OBJ file into a single Rhino mesh through ObjParser.Obj, optionally mapping Y to
 * Z and curing the mesh during conversion. When the path does not name an existing file with an
 * ".obj" extension, no output is set and no message is raised.
 */
using Rhino.Display;
using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Render.ChangeQueue;
using System.IO;
using Rhino.Runtime;
using Grasshopper.Kernel.Parameters;
using System.Linq;
using System.Windows.Forms;
using Nautilus.Various;
using Nautilus.Properties;

namespace Nautilus.Various
{
    public class ReadObjComponent : GH_Component
    {
        public ReadObjComponent() : base("Read OBJ", "ReadOBJ", "Read an ASCII OBJ file, use C# library from https://discourse.mcneel.com/t/import-obj-file-from-google-drive-in-grasshopper/119538/4",
        "Nautilus", "Various") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("FileName", "F", "STL file name", GH_ParamAccess.item);
            pManager.AddBooleanParameter("FlipYZ", "YZ", "Map OBJ Y to Rhino Z", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Cure", "C", "Cure the mesh", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Meshes in the STL file", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //String containing the file path
            string fName = "";
            // If the input is empty, fName stays the empty string and the existence check below
            // fails.
            DA.GetData(0, ref fName);
            bool Flip = true;
            // Flip and Cure go unchanged to ToMesh; their defaults match the registered ones.
            DA.GetData(1, ref Flip);
            bool Cure = false;
            DA.GetData(2, ref Cure);
            //Check if file exists
            if (File.Exists(fName) && Path.GetExtension(fName).Equals(".obj"))
            {
                // Reached only for an existing file whose extension is exactly ".obj"; the
                // comparison is ordinal and case-sensitive, so "model.OBJ" is ignored.
                ObjParser.Obj objReader = new ObjParser.Obj();
                //reads the file with a custom OBJ Class
                objReader.LoadObj(fName);
                //Convert to Rhino Geometry Mesh
                Mesh mesh = objReader.ToMesh(Flip, Cure);
                //Output
                DA.SetData(0, mesh);
            }


        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.ReadOBJComponent;

        public override Guid ComponentGuid => new Guid("E6C4EDBD-5795-4276-9441-C8320274D2ED");
    }
}

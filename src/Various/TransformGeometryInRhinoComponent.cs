/*
 * Applies a supplied transform to one Rhino document object found by GUID text, replacing the
 * original, when Run is true. Nothing happens if either input is missing, the transform is
 * invalid, or no object has that id.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;

namespace Nautilus.Various
{
    public class TransformGeometryInRhinoComponent : GH_Component
    {
        public TransformGeometryInRhinoComponent() : base("Transform Geometry In Rhino", "TransformGeom", "Transform a geometry in Rhinoceros, it could be used to " +
            "change the size of circles for example", "Nautilus","Various") { }
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Guid text", "Guid", "GUID as text of the Rhino object that will be transformed", GH_ParamAccess.item);
            pManager.AddTransformParameter("Transform", "T", "Transform", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Run", "Run", "On true geometry will be transformed, use a button", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GUID Object
            string textGuid = "";
            if (!DA.GetData(0, ref textGuid)) return;
            Transform transform = Transform.Identity;
            // Without a transform input the solution stops, so the identity default is never
            // applied.
            if (!DA.GetData(1, ref transform)) return;
            bool run = false;
            DA.GetData(2, ref run);
            
            if(textGuid != null && transform.IsValid)
            {
                // Malformed GUID text makes the Guid constructor throw.
                Guid guid = new Guid(textGuid);
                RhinoObject rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(guid);
                //Applying transformation
                if (run && rhinoObject != null)
                {
                    // The transform is applied on every solution where Run is true, so a held
                    // toggle repeats it each time the component recomputes.
                    ObjRef objRef = new ObjRef(RhinoDoc.ActiveDoc, guid);
                    // Passing true replaces the original object rather than leaving it beside a
                    // transformed copy.
                    RhinoDoc.ActiveDoc.Objects.Transform(objRef, transform, true);
                }

            }
        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.TransformObjectsComponent;

        public override Guid ComponentGuid => new Guid("E8DF2E4A-BBED-4D56-989C-FD2ED6EF3A15");
    }
}

/*
 * Rescales one Rhino document circle, found by GUID text, from one radius to another by scaling
 * about its centre. This happens only when Run is true and the circle's radius lies within a
 * percentage tolerance of Radius From. The object is replaced in the active document, and the
 * change is applied on every solution that runs with Run true.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;


namespace Nautilus.Various
{
    public class TransformCircleComponent : GH_Component
    {
        public TransformCircleComponent() : base("Change Radius of Circles In Rhino", "ChangeRadius", "Transform a circle of a given radius in Rhinoceros to another Circle Radius" +
            "", "Nautilus","Various") { }
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Guid Text", "Guid", "GUID as text of the Rhino object that will be transformed", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius From", "Rfrom", "Just circles with a radius within tolerance will be transformed", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Radius To", "Rto", "Radius To", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Radius From Tolerance (%) [0 % to 100%]", GH_ParamAccess.item, 1);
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
            double radiusFrom = 1;
            DA.GetData(1, ref radiusFrom);
            double radiusTo = 1;
            DA.GetData(2, ref radiusTo);
            double toleranceSource = 1;
            DA.GetData(3, ref toleranceSource);
            // The tolerance is clamped to 0 to 100 percent, so 100 percent accepts any radius from
            // 0 up to twice Radius From.
            if(toleranceSource < 0)
            {
                toleranceSource = 0;
            }
            if(toleranceSource > 100)
            {
                toleranceSource = 100;
            }
            // For Radius From 10 and tolerance 5, the interval is 9.5 to 10.5.
            Interval radiusInterval = new Interval(radiusFrom * (1- toleranceSource/100), radiusFrom * (1 + toleranceSource / 100));
            bool run = false;
            DA.GetData(4, ref run);
            // With the example above, a Radius To of 10.2 is refused with a warning, and nothing
            // is changed.
            if (radiusInterval.IncludesParameter(radiusTo))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "RadiusTo is included in interval of RadiusFrom so it could make an infinite loop, you could lower the tolerance");
                return;
            }

            if (textGuid != null )
            {
                // Text that is not a valid GUID makes the Guid constructor throw.
                Guid guid = new Guid(textGuid);
                RhinoObject rhinoObject = RhinoDoc.ActiveDoc.Objects.Find(guid);
                //Applying transformation
                if (run && rhinoObject != null)
                {
                    ObjRef objRef = new ObjRef(RhinoDoc.ActiveDoc, guid);
                    // Curve() yields null for objects that are not curves, which leaves them
                    // untouched.
                    Curve cc = objRef.Curve();
                    Circle circle = Circle.Unset;
                    if(cc != null)
                    {
                        // Only curves that TryGetCircle reads as a valid circle with a radius
                        // inside the interval are scaled.
                        if(cc.TryGetCircle(out circle) && circle.IsValid && radiusInterval.IncludesParameter(circle.Radius) && !radiusInterval.IncludesParameter(radiusTo))
                        {
                            // The factor is target over current radius, so a circle of radius 10
                            // with Radius To 5 is scaled by 0.5 about its own centre.
                            Transform transform = Rhino.Geometry.Transform.Scale(circle.Center, radiusTo/circle.Radius);
                            // Passing true replaces the original object instead of adding a scaled
                            // copy.
                            RhinoDoc.ActiveDoc.Objects.Transform(objRef, transform, true);
                        }
                    }
                    
                }
                
            }
        }

        protected override System.Drawing.Bitmap Icon => global::Nautilus.Properties.Resources.TransformCircleComponent;

        public override Guid ComponentGuid => new Guid("76BF2167-3167-4407-B7F7-C637B597515F");
    }
}

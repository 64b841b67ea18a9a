/*
 * Wraps the incoming field in a FieldCurl element built with the given step, and outputs a new
 * field holding only that element.
 */
using System;


using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

using ELDEREX.Extensions;
using Nautilus.Properties;
using Grasshopper.Kernel.Types;
using ELDEREX;

namespace Nautilus.Field
{
  /// <summary>
  /// Component to compute the curl of a field
  /// </summary>
  public class FieldCurlComponent1 : GH_Component
  {
    public FieldCurlComponent1()
      : base("Field Curl", "Curl", "Vector Field : Outputs the Curl of a field", "Nautilus", "Field Vector")
    {
    }

    public override GH_Exposure Exposure => GH_Exposure.quarternary;

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddFieldParameter("Field", "Field", "Field used for orienting geometry", GH_ParamAccess.item);
      pManager.AddNumberParameter("Step", "Step", "Step calculation", GH_ParamAccess.item, 0.0001);
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddFieldParameter("Field", "F", "Vector Field", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      GH_Field GH_field = new GH_Field();
      if (!DA.GetData(0, ref GH_field)) return;
      double step = 0.0001;
      DA.GetData(1, ref step);
    
      // The step defaults to 0.0001 and is handed to FieldCurl together with the source field; the
      // input field object is not added to the output.
      FieldCurl fieldCurl = new FieldCurl(GH_field,step);
      

      GH_Field field = new GH_Field();
      field.Elements.Add(fieldCurl);
      DA.SetData(0, field);
    }


    protected override System.Drawing.Bitmap Icon => Resources.CurldField;

    public override Guid ComponentGuid => new Guid("7F16F44C-22ED-4F1E-A50B-684DBED087A9");
  }
}

/*
 * Reads a Grasshopper file path and reports, as five parallel lists, the names, nicknames,
 * plugins, tabs and categories that ComponentInformation.GetPluginNameNicknameFromFileList finds
 * in it. Nothing is output when the path does not point to an existing file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;

namespace ELDEREX
{
  public class FileExtractPluginAndComponentNamesComponent1 : GH_Component
  {
    public FileExtractPluginAndComponentNamesComponent1() : base("Component Names in File", "Plugins", "Extract plugin and component names from Grasshopper files", "Nautilus", "Various")
    {
    }
    public override GH_Exposure Exposure => GH_Exposure.primary;



    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("FileName", "F", "STL file name", GH_ParamAccess.item);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("CompName", "Name", "Component Name", GH_ParamAccess.list);
      pManager.AddTextParameter("CompNickName", "NickName", "Component NickName", GH_ParamAccess.list);
      pManager.AddTextParameter("Plugin", "Plugin", "Plugin Name", GH_ParamAccess.list);
      pManager.AddTextParameter("Tab", "Tab", "Main Tab Name", GH_ParamAccess.list);
      pManager.AddTextParameter("Category", "Cat", "Sub Category", GH_ParamAccess.list);

    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      string file = "";
      DA.GetData(0, ref file);

      // A missing or empty path skips the lookup entirely, so all five outputs stay empty and no
      // runtime message is raised.
      if (File.Exists(file))
      {
        // The tuple's items are matched to the outputs by position, so the order of Item1–Item5
        // must stay aligned with the order of the outputs registered above.
        var res = ComponentInformation.GetPluginNameNicknameFromFileList(file);
        DA.SetDataList(0, res.Item1);
        DA.SetDataList(1, res.Item2);
        DA.SetDataList(2, res.Item3);
        DA.SetDataList(3, res.Item4);
        DA.SetDataList(4, res.Item5);

      }

    }


    protected override Bitmap Icon
    {
      get { return null; }
    }

    public override Guid ComponentGuid
    {
      // Grasshopper uses this Guid to find the component in saved documents, so it must stay
      // fixed.
      get { return new Guid("7D20883D-5C76-49DE-908A-156B75CDBB9E"); }
    }
  }


}

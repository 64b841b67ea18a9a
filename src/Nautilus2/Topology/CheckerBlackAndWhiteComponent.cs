using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
using System.Drawing;

namespace Nautilus.Topology
{
	/// <summary>
	/// Maps integers to colours via ColorTools. Per the description, 0 is black, 1 is white, and
	/// any other value is transparent purple.
	/// </summary>
	public class CheckerColorComponent : GH_Component
	{

		public CheckerColorComponent()
		  : base("Index To Black&White", "IndexToB&W",
				"From a list of integer, output black for 0, white for 1 and transparent purple for others integers",
				"Nautilus", "Topology")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddIntegerParameter("Indexes", "I", "List of Integer", GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddColourParameter("Colours", "C", "List of Colours (Black, White and Transparent Purple)", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			List<int> ints = new List<int>();

			// A missing or empty list returns before the output is set.
			if (!DA.GetDataList(0, ints)) return;
			
			// The input list is handed over in its original order.
			DA.SetDataList(0, ColorTools.GetBlackAndWhiteFromIndexes(ints));
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.CheckerColorComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("D4E78201-DB84-4643-8942-637D7E9DACFF"); }
		}
	}
}

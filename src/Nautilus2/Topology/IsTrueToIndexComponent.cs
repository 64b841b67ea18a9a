using System;
using Grasshopper.Kernel;
using System.Collections.Generic;

namespace Nautilus.Topology
{

	/// <summary>
	/// Splits the positions of a boolean list into the indexes of true values and those of false
	/// values.
	/// </summary>
	public class IsTrueToIndexComponent : GH_Component
	{

		public IsTrueToIndexComponent()
			: base("Is True to Index", "TrueToIndex",
				"Transform an array of bool to list of indexes", "Nautilus", "Topology") { }
            

        public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddBooleanParameter("Booleans", "B", "Booleans", GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddIntegerParameter("True Indexes", "Ie_T", "Indexes for True", GH_ParamAccess.list);
			pManager.AddIntegerParameter("False Indexes", "Ie_F", "Indexes for False", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			List<bool> bs = new List<bool>();

			// A missing or empty list leaves both outputs unset.
			if (!DA.GetDataList(0, bs)) return;

			List<int> Indexes_T = new List<int>();
			List<int> Indexes_F = new List<int>();

			// Each position goes into exactly one list, in ascending order. Example: [T,F,T] gives
			// true {0,2} and false {1}.
			for (int i = 0; i < bs.Count; i++)
			{
				if (bs[i])
					Indexes_T.Add(i);
				else
					Indexes_F.Add(i);
			}

			DA.SetDataList(0, Indexes_T);
			DA.SetDataList(1, Indexes_F);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.IsTrueToIndexComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("E737D692-8928-445C-BC56-60C09479E028"); }
		}
	}
}

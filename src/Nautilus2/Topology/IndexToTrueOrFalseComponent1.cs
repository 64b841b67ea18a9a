/*
 * A Grasshopper component that turns a list of indexes into a boolean list that is true at each
 * listed position. The list length comes from the Count input or, when Count is 0 or less, from
 * the largest index plus two.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
using System.Linq;

namespace Nautilus.Topology
{

	public class IndexToTrueOrFalseComponent1 : GH_Component
	{

		public IndexToTrueOrFalseComponent1()
		  : base("Index to Is True", "IndexToTrue",
				"Transform an array of indexes to list of true or false",
				"Nautilus", "Topology")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddIntegerParameter("Indexes", "Indexes", "List of indexes", GH_ParamAccess.list);
			pManager.AddIntegerParameter("Count", "Count", "number of outputs, if 0 the number of outputs will be the( max+2) number of index from indexes, so it means the last will be false, so if there is an auto completion all others indexes will be false" , GH_ParamAccess.item, 0);

		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddBooleanParameter("Booleans", "Booleans", "Booleans that are true for indexes", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			List<int> Indexes = new List<int>();
			
			DA.GetDataList(0, Indexes);

			int count = 0;

			DA.GetData(1, ref count);
			// Negative counts are raised to 0 and so fall into the automatic length below.
			count = Math.Max(0, count);

			// The plus two keeps the last entry false. For example, {0, 3} with Count 0 gives
			// length 5 and [T, F, F, T, F].
			if (count == 0)
				count = Indexes.Max() + 2;

			bool[] bs = new bool[count];
			
			foreach (var item in Indexes)
			{
				// Negative indexes and indexes at or above count are skipped without a message, so
				// a fixed Count can cut off listed indexes.
				if (item >= 0 && item < count)
					bs[item] = true;
			}

			DA.SetDataList(0, bs);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.NewComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("16F505D1-A955-4A23-9ED8-C1D260F7C6D9"); }
		}
	}
}

/*
 * A Grasshopper component that reads meshes and their names from an STL file path through
 * InOutTools.ReadSTL, passing along the Cure flag for the meshes.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus
{

	public class ReadSTLComponent : GH_Component
	{

		public ReadSTLComponent()
		  : base("Read STL", "ReadSTL",
				"Read a binary or ASCII STL file and outputs one or more meshes with their names, based on https://code.example/objparser/ObjParser The MIT License (MIT) Copyright(c) 2015 Jane Sample",
				 "Nautilus", "Various")
		{
		}

        public override GH_Exposure Exposure => GH_Exposure.primary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddTextParameter("FileName", "F", "STL file name", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Cure", "C", "Cure the mesh", GH_ParamAccess.item, false);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddMeshParameter("Mesh(es)", "M", "Meshes in the STL file", GH_ParamAccess.list);
			pManager.AddTextParameter("Name(s)", "N", "Names for each mesh", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			string s = "";
			// The return value is ignored. If no path arrives, s stays empty, File.Exists on an
			// empty string is false, and nothing is read.
			DA.GetData(0, ref s);

			bool cure = false;
			DA.GetData(1, ref cure);
			
			// A missing file leaves both outputs empty and posts no runtime message.
			if (System.IO.File.Exists(s))
			{
				List<string> names;
				// The helper fills names through the out parameter. The names go to output 1,
				// alongside the mesh list on output 0.
				List<Mesh> meshes = InOutTools.ReadSTL(s, cure, out names);
				DA.SetDataList(0, meshes);
				DA.SetDataList(1, names);
			}

		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.ReadSTLComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("1D8F951B-DB93-4644-8B53-E48523A8803B"); }
		}
	}
}

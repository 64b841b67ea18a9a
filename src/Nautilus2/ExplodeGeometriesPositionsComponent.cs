/*
 * A Grasshopper component that moves a list of geometries relative to a centre point and leaves
 * all the work to GrasshopperTools.ExplodeIGH_geometry. SolveInstance reads the objects, a factor
 * and a centre point and passes them on untouched. It outputs the moved geometry together with the
 * transforms the helper reports.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace Nautilus
{

	public class ExplodeGeometriesPositionsComponent : GH_Component
	{

		public ExplodeGeometriesPositionsComponent()
		  : base("Explode Positions", "ExplodePositions",
				"Explode positions of geometries, it works like ScalePositions command of Rhinoceros but just in 3D",
				"Nautilus", "Various")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be moved", GH_ParamAccess.list);
			pManager.AddNumberParameter("Factor", "F", "Factor of movement, if 0 no mouvement", GH_ParamAccess.item, 1);
			pManager.AddPointParameter("Center", "C", "Relative center, if (0,0,0) center of Bounding box, if (-1,-1,-1,) loewer corner bounding box", GH_ParamAccess.item, Point3d.Origin);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddGeometryParameter("Objects moved", "Objects", "Objects moved", GH_ParamAccess.list);
			pManager.AddTransformParameter("Transform", "T", "Transform used", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{

			List<IGH_GeometricGoo> list_geom = new List<IGH_GeometricGoo>();

			// The component stops without output when no objects arrive. Objects are kept as
			// IGH_GeometricGoo so that any geometry type can pass through.
			if (!DA.GetDataList(0, list_geom)) { return; }

			// This fallback of 1 matches the registered default, as does Point3d.Origin for the
			// centre below. Neither value is range-checked here; the helper decides how they are
			// read.
			double Factor = 1;
			DA.GetData(1, ref Factor);

			Point3d center = Point3d.Origin;
			DA.GetData(2, ref center);

			var result = GrasshopperTools.ExplodeIGH_geometry(list_geom, Factor, center);

			// Item1 holds the moved geometry and Item2 the transforms, matching outputs 0 and 1.
			DA.SetDataList(0, result.Item1);
			DA.SetDataList(1, result.Item2);
        }

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.ExplodeGeometriesPositionsComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("C62CDD17-2022-4B9B-A807-F22D8BDF3452"); }
		}
	}
}

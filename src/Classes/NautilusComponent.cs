using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Nautilus
{
	/// <summary>
	/// Builds a spiral of Theodorus on a plane. It outputs the points from TheodorusSpiral and one
	/// closed triangle for each consecutive pair of points, joined to the plane origin.
	/// </summary>
	public class SpiralOfTheodorusComponent : GH_Component
	{
		/// <summary>
		/// Each implementation of GH_Component must provide a public 
		/// constructor without any arguments.
		/// Category represents the Tab in which the component will appear, 
		/// Subcategory the panel. If you use non-existing tab or panel names, 
		/// new tabs/panels will automatically be created.
		/// </summary>
		/// <summary>
		/// Initializes a new instance of the SpiralOfTheodorus class.
		/// </summary>
		public SpiralOfTheodorusComponent()
		  : base("Spiral Of Theodorus", "SpiralTh",
			  "Spiral of Theodorus (also called square root spiral, Einstein spiral, Pythagorean spiral, or Pythagoras's snail) is a spiral composed of right triangles, placed edge-to-edge. It was named after Theodorus of Cyrene \"Wikipedia\"",
			  "Nautilus", "Spiral")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.SpiralOfTheodorusComponent;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("1C07967F-F154-4593-A873-7268538F0BB9"); }
		}

		/// <summary>
		/// Gets the exposure of the component
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.secondary;

		/// <summary>
		/// Registers all the input parameters for this component.
		/// </summary>
		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddIntegerParameter("Number of side", "N", "Number of turns, strictly positive", GH_ParamAccess.item, 3);
		}

		/// <summary>
		/// Registers all the output parameters for this component.
		/// </summary>
		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddCurveParameter("Spiral of Theodorus", "S", "Spiral of Theodorus exterior", GH_ParamAccess.item);
			pManager.AddCurveParameter("Triangles", "T", "isosceles right triangle", GH_ParamAccess.list);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var plane = Plane.WorldXY;
			// The result of this read is not checked, so WorldXY stays in place if nothing is
			// read.
			DA.GetData(0, ref plane);

			var turns = 17;
			// A failed read ends the solve before the range check.
			if (!DA.GetData(1, ref turns)) return;
			// Values of 1 and below raise an error and leave both outputs unset, so the smallest
			// accepted count is 2.
			if (turns <= 1)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Number of turns must be > 1 ");
				return;
			}

			var pts = ELDEREX.CurveTools.TheodorusSpiral(plane, turns);
			var triangles = new List<PolylineCurve>();
			// Stops one short of the end so that each triangle takes a point and its successor: 5
			// points give 4 triangles.
			for (var i = 0; i < pts.Count - 1; i++)
			{
				// The origin is repeated as the last vertex so the polyline closes. Neighbouring
				// triangles share the edge from the origin to pts[i + 1].
				triangles.Add(new PolylineCurve(new List<Point3d> { plane.Origin, pts[i], pts[i + 1], plane.Origin }));
			}
			DA.SetData(0, pts);
			DA.SetDataList(1, triangles);
		}
	}


	/// <summary>
	/// Wraps NurbsCurve.CreateSpiral. The axis starts at the plane origin and runs along the plane
	/// Z axis, and the start point is taken from the plane X axis.
	/// </summary>
	public class SpiralPlaneComponent : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the SpiralPlane class.
		/// </summary>
		public SpiralPlaneComponent()
		  : base("Archimedian Spiral Plane", "SpiralPlane",
			  "Generate Archimedian spiral using RhinoCommon NurbsCurve.CreateSpiral",
			  "Nautilus", "Spiral")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.SpiralPlaneComponent;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("FF550F78-DF8B-45D6-BCDB-954BEF943864"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Pitch", "P", "Pitch", GH_ParamAccess.item, 1.0);
			pManager.AddNumberParameter("TurnCount", "TC", "TurnCount", GH_ParamAccess.item, 10.0);
			pManager.AddNumberParameter("R1", "R1", "Radius of begining", GH_ParamAccess.item, 0.5);
			pManager.AddNumberParameter("R2", "R2", "Radius of end", GH_ParamAccess.item, 4.0);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddCurveParameter("Spiral", "Spiral", "Spiral", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var center = plane.Origin;
			var axis = plane.ZAxis;
			// One unit along the plane X axis from the origin, so the starting direction follows
			// the plane X axis.
			var start = plane.Origin + plane.XAxis;

			// These initial values never reach the curve. If a read fails the method returns, and
			// otherwise the read value replaces them. With nothing connected, the registered
			// defaults of 1, 10, 0.5 and 4 apply.
			var pitch = 10.0;
			if (!DA.GetData(1, ref pitch)) return;

			var turnco = 10.0;
			if (!DA.GetData(2, ref turnco)) return;

			var radius0 = 1.0;
			if (!DA.GetData(3, ref radius0)) return;

			var radius1 = 2.0;
			if (!DA.GetData(4, ref radius1)) return;

			DA.SetData(0, NurbsCurve.CreateSpiral(center, axis, start, pitch, turnco, radius0, radius1));
		}
	}


	/// <summary>
	/// Passes plane, first radius, side count and segment count to SpiralPolygonal and outputs the
	/// two items of the tuple it returns.
	/// </summary>
	public class SpiralPolygonalComponent : GH_Component
	{
		/// <summary>
		/// Kept as fields so they can be passed by ref to InputTools.Slider. Both are reassigned at
		/// the start of each solve.
		/// </summary>
		private GH_Document GrasshopperDocument;
		private IGH_Component Component;

		/// <summary>
		/// Initializes a new instance of the SpiralPolygonal class.
		/// </summary>
		public SpiralPolygonalComponent()
		  : base("Polygonal Spiral", "PolygonalSpiral",
			  "Generate a Polygonal spiral",
			  "Nautilus", "Spiral")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.PolygonalSpiral;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("C88054CA-84BF-42CD-900A-D9AD13431A14"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the axis, the direction and departure point", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("First Radius", "R", "First radius (position on X on the plane", GH_ParamAccess.item, 10.0);
			pManager.AddIntegerParameter("Number of sides", "N", "Polygon number of sides  [3, inf[", GH_ParamAccess.item, 4);
			pManager.AddIntegerParameter("Number of segments", "N", "Number of segments [1, inf[", GH_ParamAccess.item, 10);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddCurveParameter("Spiral1", "S1", "Spiral2", GH_ParamAccess.item);
			pManager.AddCurveParameter("Spiral2", "S2", "Spiral2", GH_ParamAccess.item);
		}

		/// <summary>
		/// This is the method that actually does the work.
		/// </summary>
		/// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// These fields are passed by ref to InputTools.Slider below, so they must be set on
			// every solve before those calls.
			Component = this;
			GrasshopperDocument = OnPingDocument();

			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);
			var radius = 10.0;
			DA.GetData(1, ref radius);

			// Called only when nothing is wired into the input, so a connected source is never
			// touched. The value is read right after in either case.
			if (Params.Input[2].SourceCount == 0) InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 3, 100, 0, 4);
			var polyside = 4;
			DA.GetData(2, ref polyside);
			// Same rule as input 2: this is called only when input 3 has no sources.
			if (Params.Input[3].SourceCount == 0) InputTools.Slider(ref Component, ref GrasshopperDocument, 3, 11, 2, 100, 0, 10);
			var segmentnum = 10;
			DA.GetData(3, ref segmentnum);

			var spirals = ELDEREX.CurveTools.SpiralPolygonal(plane, radius, polyside, segmentnum);

			DA.SetData(0, spirals.Item1);
			DA.SetData(1, spirals.Item2);
		}
	}

	/// <summary>
	/// Fills a closed curve with spirals through SpiralsFromCurve and outputs them as a list.
	/// </summary>
	public class SpiralsFromCurveComponent : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the SpiralsFromCurve class.
		/// </summary>
		public SpiralsFromCurveComponent()
		  : base("Spirals From Curve", "SpiralsCurve",
			  "Fill a planar closed curve with spirals",
			  "Nautilus", "Spiral")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.SpiralsFromCurveComponent;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("26F019CC-91A9-46BF-8331-2C3F72B6D7AB"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.secondary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddCurveParameter("Curve", "C", "Closed and Convex Polyline, if it is a closed curve, control points will be used", GH_ParamAccess.item);
			pManager.AddPointParameter("Start", "S", "Start of spiral, if none start of curve ", GH_ParamAccess.item, Point3d.Unset); 
			pManager.AddNumberParameter("Distance", "D", "Distance between arms", GH_ParamAccess.item, 1); 
			pManager.AddBooleanParameter("Clockwize", "Cw", "if true, spirals are clockwize", GH_ParamAccess.item, true);
			pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.01);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddCurveParameter("Spirals", "S", "Spiral(s) as polyline(s)", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Curve curve = null;
			// Without a curve nothing is output, and the start fallback below cannot run.
			if (!DA.GetData(0, ref curve)) return;
			var start = Point3d.Unset; 
			DA.GetData(1, ref start); 
			// Point3d.Unset is the registered default, so a start that was not supplied falls back
			// to the start of the curve. This fallback needs the curve, which is why the curve is
			// read first and the method returns without it.
			if (start == Point3d.Unset) start =  curve.PointAtStart; 
			var distance = 1.0;
			DA.GetData(2, ref distance);
			var clockwize = true;
			DA.GetData(3, ref clockwize);
			// This is not an input. The value handed to SpiralsFromCurve is always true.
			var convex = true;
			var tol = 0.01;
			DA.GetData(4, ref tol);
			DA.SetDataList(0, ELDEREX.CurveTools.SpiralsFromCurve(curve, start, distance, tol, clockwize, convex));
		}
	}


	/// <summary>
	/// Egg surface from a plane, a height and a division count. Only the height is adjusted here.
	/// </summary>
	public class Egg0Component : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the Egg0 class.
		/// </summary>
		public Egg0Component()
		  : base("Egg0", "Egg0",
			  "Egg equation from http://www.egg-writings.example/The-Egg-Equations https://www.grasshopper3d.com/profiles/blogs/i-found-some-euclidean-eggs",
			  "Nautilus", "Surface")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.Egg0Component;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("69FA9AC3-36F0-424B-82BE-B7052031244E"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.tertiary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
			pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 100);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddSurfaceParameter("Egg", "S", "Egg surface", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var doc = OnPingDocument();
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var height = 10.0;
			DA.GetData(1, ref height);

			// Zero becomes 1 and a negative height is mirrored, so -5 becomes 5. NaN passes both
			// tests unchanged.
			if (height == 0) height = 1;
			if (height < 0) height = Math.Abs(height);

			// The local 200 is only a fallback. With nothing connected, the registered default of
			// 100 is what gets read.
			var nDiv = 200;
			DA.GetData(2, ref nDiv);

			DA.SetData(0, ELDEREX.Egg.EggSurfacesEquation0(plane, height, nDiv));
		}
	}

	/// <summary>
	/// Egg surface whose breadth ratio and n are clamped before EggSurfacesEquation1 is called.
	/// </summary>
	public class Egg1Component : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the Egg1 class.
		/// </summary>
		public Egg1Component()
		  : base("Egg1", "Egg1",
			  " Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 1 https://www.biorxiv.org/content/10.1101/2020.08.15.252148v1.full",
			  "Nautilus", "Surface")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.Egg0Component;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("CDEC6939-56D9-4AC8-83D7-A61AC9F75BE5"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.tertiary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
			pManager.AddNumberParameter("BreathRatio", "B", "Breath ratio ]0 1]", GH_ParamAccess.item, 0.73);
			pManager.AddNumberParameter("n", "N", "n parameter ]0 5]", GH_ParamAccess.item, 1.41);
			pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 200);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddSurfaceParameter("Egg", "S", "Egg surface", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var doc = OnPingDocument();
			// Slider takes the component by ref, and this cannot be passed by ref, so it goes
			// through a local of the exact parameter type IGH_Component.
			var _component0 = (IGH_Component)this;
			var th = 40f;
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var height = 10.0;
			DA.GetData(1, ref height);

			// Same height rule as Egg0: zero becomes 1 and negatives are mirrored.
			if (height == 0) height = 1;
			if (height < 0) height = Math.Abs(height);

			// i is the input index used by the slider check. It must match the index read by
			// GetData on the following lines.
			var i = 2;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 2, 0.6);
			var breadth_ratio = 0.6;
			DA.GetData(2, ref breadth_ratio);
			// Clamped to the closed range [0, 1]: 1.3 becomes 1 and -0.2 becomes 0, and 0 itself
			// is kept.
			breadth_ratio = Math.Max(0.0, Math.Min(breadth_ratio, 1));

			i = 3;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 5, 2, 2);
			var n = 2.0;
			DA.GetData(3, ref n);
			// Clamped to [0, 5]: 7 becomes 5 and -1 becomes 0.
			n = Math.Max(0.0, Math.Min(n, 5));

			var nDiv = 200;
			DA.GetData(4, ref nDiv);

			DA.SetData(0, ELDEREX.Egg.EggSurfacesEquation1(plane, height, breadth_ratio, n, nDiv));
		}
	}

	/// <summary>
	/// Same inputs and clamping as Egg1, but calls EggSurfacesEquation3, with 0.73 and 1.41 as
	/// local fallbacks.
	/// </summary>
	public class Egg3Component : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the Egg3 class.
		/// </summary>
		public Egg3Component()
		  : base("Egg3", "Egg3",
			  " Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 3 https://www.biorxiv.org/content/10.1101/2020.08.15.252148v1.full",
			  "Nautilus", "Surface")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.Egg3Component;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("71897C63-665A-43AB-9162-5C11769A5300"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.tertiary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
			pManager.AddNumberParameter("BreathRatio", "B", "Breath ratio ]0 1]", GH_ParamAccess.item, 0.73);
			pManager.AddNumberParameter("n", "N", "n parameter ]0 5]", GH_ParamAccess.item, 1.41);
			pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 200);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddSurfaceParameter("Egg", "S", "Egg surface", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var doc = OnPingDocument();
			var _component0 = (IGH_Component)this;
			var th = 40f;
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var height = 10.0;
			DA.GetData(1, ref height);

			if (height == 0) height = 1;
			if (height < 0) height = Math.Abs(height);

			var i = 2;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 2, 0.73);
			var breadth_ratio = 0.73;
			DA.GetData(2, ref breadth_ratio);
			breadth_ratio = Math.Max(0.0, Math.Min(breadth_ratio, 1));

			i = 3;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 5, 2, 1.41);
			var n = 1.41;
			DA.GetData(3, ref n);
			n = Math.Max(0.0, Math.Min(n, 5));

			var nDiv = 200;
			DA.GetData(4, ref nDiv);

			DA.SetData(0, ELDEREX.Egg.EggSurfacesEquation3(plane, height, breadth_ratio, n, nDiv));
		}
	}

	/// <summary>
	/// Adds the DL4 ratio to the Egg3 inputs. Three values are clamped before EggSurfacesEquation5
	/// is called.
	/// </summary>
	public class Egg5Component : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the Egg5 class.
		/// </summary>
		public Egg5Component()
		  : base("Egg5", "Egg5",
			  " Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 5 https://www.biorxiv.org/content/10.1101/2020.08.15.252148v1.full",
			  "Nautilus", "Surface")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.Egg5Component;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("9638F9A5-1591-4C94-80B9-34DF70824066"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.tertiary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
			pManager.AddNumberParameter("BreathRatio", "B", "Breath ratio ]0 1]", GH_ParamAccess.item, 0.71);
			pManager.AddNumberParameter("n", "N", "n parameter ]0 5]", GH_ParamAccess.item, 1.6);
			pManager.AddNumberParameter("DL4 ratio", "DL4", "DL4 ratio [0.1 2], just for equation 5", GH_ParamAccess.item, 0.53);
			pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 200);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.AddSurfaceParameter("Egg", "S", "Egg surface", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var doc = OnPingDocument();
			var _component0 = (IGH_Component)this;
			var th = 40f;
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var height = 10.0;
			DA.GetData(1, ref height);

			if (height == 0) height = 1;
			if (height < 0) height = Math.Abs(height);

			var i = 2;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 2, 0.71);
			var breadth_ratio = 0.71;
			DA.GetData(2, ref breadth_ratio);
			breadth_ratio = Math.Max(0.0, Math.Min(breadth_ratio, 1));

			i = 3;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 5, 2, 1.6);
			var n = 1.6;
			DA.GetData(3, ref n);
			n = Math.Max(0.0, Math.Min(n, 5));

			i = 4;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0.1, 2, 2, 0.53);
			var dl4 = 0.53;
			DA.GetData(4, ref dl4);
			// Clamped to [0.1, 2]: 0.05 becomes 0.1 and 3 becomes 2.
			dl4 = Math.Max(0.1, Math.Min(dl4, 2));

			var nDiv = 200;
			DA.GetData(5, ref nDiv);

			// dl4 goes before n here, which is the reverse of the input order.
			DA.SetData(0, ELDEREX.Egg.EggSurfacesEquation5(plane, height, breadth_ratio, dl4, n, nDiv));
		}
	}

	/// <summary>
	/// Egg5 inputs plus trim start and trim end, passed to EggSurfacesEquation5_trimmed.
	/// </summary>
	public class Egg5_trimmedComponent : GH_Component
	{
		/// <summary>
		/// Initializes a new instance of the Egg5_trimmed class.
		/// </summary>
		public Egg5_trimmedComponent()
		  : base("Egg5 Trimmed", "Egg5Trimmed",
			  "Trimmed Egg, Narushin-Romanov-Griffin Equation : A universal formula for avian egg shape, Equation 5 https://www.biorxiv.org/content/10.1101/2020.08.15.252148v1.full",
			  "Nautilus", "Surface")
		{
		}

		/// <summary>
		/// Provides an Icon for every component that will be visible in the User Interface.
		/// Icons need to be 24x24 pixels.
		/// You can add image files to your project resources and access them like this:
		/// return Resources.IconForThisComponent;
		/// </summary>
		protected override System.Drawing.Bitmap Icon => Properties.Resources.Egg5Component;

		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("9F22BCB8-DEAD-4405-B0A9-583BDD5D7B98"); }
		}

		public override GH_Exposure Exposure => GH_Exposure.tertiary;

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane", "P", "Plane used for the center of the sphere", GH_ParamAccess.item, Plane.WorldXY);
			pManager.AddNumberParameter("Height", "H", "Height of the egg", GH_ParamAccess.item, 10);
			pManager.AddNumberParameter("BreathRatio", "B", "Breath ratio ]0 1]", GH_ParamAccess.item, 0.71);
			pManager.AddNumberParameter("n", "N", "n parameter ]0 5]", GH_ParamAccess.item, 1.6);
			pManager.AddNumberParameter("DL4 ratio", "DL4", "DL4 ratio [0.1 2], just for equation 5", GH_ParamAccess.item, 0.53);
			pManager.AddIntegerParameter("nDiv", "nD", "Number of divisions in curve [2 200]", GH_ParamAccess.item, 200);
			pManager.AddNumberParameter("TrimStart", "tS", "Trimming value at start [0, 1], default 0.1", GH_ParamAccess.item, 0.1);
			pManager.AddNumberParameter("TrimEnd", "tE", "Trimming value at end [0, 1], default 0.9", GH_ParamAccess.item, 0.9);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			// Registered as a Brep, unlike the surface output of the other egg components.
			pManager.AddBrepParameter("Egg", "S", "Egg surface", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			var doc = OnPingDocument();
			var _component0 = (IGH_Component)this;
			var th = 40f;
			var plane = Plane.WorldXY;
			DA.GetData(0, ref plane);

			var height = 10.0;
			DA.GetData(1, ref height);

			if (height == 0) height = 1;
			if (height < 0) height = Math.Abs(height);

			var i = 2;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 2, 0.71);
			var breadth_ratio = 0.71;
			DA.GetData(2, ref breadth_ratio);
			breadth_ratio = Math.Max(0.0, Math.Min(breadth_ratio, 1));

			i = 3;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 5, 2, 1.6);
			var n = 1.6;
			DA.GetData(3, ref n);
			n = Math.Max(0.0, Math.Min(n, 5));

			i = 4;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0.1, 2, 2, 0.53);
			var dl4 = 0.53;
			DA.GetData(4, ref dl4);
			dl4 = Math.Max(0.1, Math.Min(dl4, 2));

			var nDiv = 200;
			// nDiv sits at index 5, between dl4 and the trim inputs, so the trim inputs use
			// indices 6 and 7.
			DA.GetData(5, ref nDiv);
			i = 6;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 3, 0.1);
			var trimStart = 0.1;
			DA.GetData(6, ref trimStart);

			i = 7;
			if (_component0.Params.Input[i].SourceCount == 0) InputTools.Slider(ref _component0, ref doc, i, th, 0, 1, 3, 0.9);
			var trimEnd = 0.9;
			DA.GetData(7, ref trimEnd);

			// Same argument order as EggSurfacesEquation5, with dl4 before n and the two trim
			// values last.
			DA.SetData(0, ELDEREX.Egg.EggSurfacesEquation5_trimmed(plane, height, breadth_ratio, dl4, n, nDiv, trimStart, trimEnd));
		}
	}
}

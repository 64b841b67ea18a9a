/*
 * A Grasshopper component that takes a Brep, a tolerance and an optional ratio filter and passes
 * them to BrepTools.FindHolesInBrep. The helper returns a seven-part result, and each part goes to
 * its own list output. When nothing is wired into the Filter or Ratio inputs, SolveInstance first
 * calls InputTools helpers with this component and its document, then reads those inputs. The two
 * fields exist only to carry the component and its owning document into those by-ref calls.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;
using Nautilus.Properties;

namespace Nautilus
{
    public class BrepHolesComponent : GH_Component
    {

		GH_Document GrasshopperDocument;

		IGH_Component Component;

		public BrepHolesComponent()
			: base("Holes in Brep", "BrepHoles", "Search holes in a Brep and return top and bottom planes, the radius and if hole is both sides or not", "Nautilus", "Various")
		{
		}

		public override GH_Exposure Exposure => GH_Exposure.quinary;

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddBrepParameter("Brep", "B", "Brep", GH_ParamAccess.item);
			pManager.AddNumberParameter("Tol", "T", "Tolerance", GH_ParamAccess.item, 1e-2);
			pManager.AddBooleanParameter("Filter", "F", "If true, holes are filtered according to the ratio (0 far from a perfect cylinder, 1 a perfect cylinder", GH_ParamAccess.item, true); // 2
			pManager.AddNumberParameter("Ratio", "R", "Ratio", GH_ParamAccess.item, 9.8e-1);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddPlaneParameter("Plane0", "P0", "Plane on the face of the hole", GH_ParamAccess.list);
			pManager.AddPlaneParameter("Plane1", "P1", "Plane that is on the bottom of the hole is hole is not both side", GH_ParamAccess.list);
			pManager.AddNumberParameter("Radius", "R", "Radius", GH_ParamAccess.list);
			pManager.AddBooleanParameter("IsBothSide", "B", "True is hole is both side", GH_ParamAccess.list);
			pManager.AddBooleanParameter("IsPartial", "P", "True is hole is not a perfect cylinder", GH_ParamAccess.list);
			pManager.AddNumberParameter("Ratio", "Ra", "Ratio of cylindrical surface over perfect cylinder surface", GH_ParamAccess.list);
			pManager.AddLineParameter("Axis", "A", "Axis as Line", GH_ParamAccess.list);
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			Brep B = null;
			if (!DA.GetData(0, ref B)) { return; }

			Component = this;
			GrasshopperDocument = OnPingDocument();

			// This fallback is used when GetData fails and matches the registered default of 0.01
			// for input 1.
			double Tol = 1e-2;
			DA.GetData(1, ref Tol);

			bool filter = true;

			// Index 2 is the Filter input. The SourceCount check runs on every solve, so the
			// helper is called only while no source is connected, and the value is read right
			// after either way.
			int index = 2;
			if (Component.Params.Input[index].SourceCount == 0)
			{
				InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11, filter);
			}
			DA.GetData(index, ref filter);

			double ratio = 9.8e-1;


			index = 3;
			if (Component.Params.Input[index].SourceCount == 0)
			{
				InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, index, 11, ratio);
			}
			DA.GetData(index, ref ratio);


            // With the filter off, 0.0 is passed instead of the Ratio value, so input 3 is
            // ignored. With the filter on, the value read from input 3 (default 0.98) goes through
            // unchanged.
            if (!filter)
            {
				ratio = 0.0;
            }


			var result = BrepTools.FindHolesInBrep(B, Tol, ratio);

			// Item1 to Item7 go to outputs 0 to 6 in order: planes, planes, radii, both-side
			// flags, partial flags, ratios, axes. The tuple order must stay aligned with
			// RegisterOutputParams.
			DA.SetDataList(0, result.Item1);
			DA.SetDataList(1, result.Item2);
			DA.SetDataList(2, result.Item3);
			DA.SetDataList(3, result.Item4);
			DA.SetDataList(4, result.Item5);
			DA.SetDataList(5, result.Item6);
			DA.SetDataList(6, result.Item7);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Nautilus.Properties.Resources.BrepHolesComponent;
			}
		}


		/// <summary>
		/// Each component must have a unique Guid to identify it. 
		/// It is vital this Guid doesn't change otherwise old ghx files 
		/// that use the old ID will partially fail during loading.
		/// </summary>
		public override Guid ComponentGuid
		{
			get { return new Guid("1D99C7E1-A977-43C1-A24C-F0648A132EAD"); }
		}
	}
}

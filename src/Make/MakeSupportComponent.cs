/*
 * Turns one solid input into thick contour curves around a chosen plane, for use as supports.
 * SolveInstance reads seven inputs and reduces the geometry to either a Mesh or a Brep. It hands
 * everything to MakeSlits.GetContourWithThickness, whose tuple result feeds the first two outputs
 * as a tree and a flat list. Surfaces, extrusions and SubDs are converted to Brep first, so the
 * library call only ever sees those two geometry kinds. The third output returns the plane that
 * was used, either the supplied one or the WorldZX default.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus.Make
{
    /// <summary>
    /// The component's work is in SolveInstance; the other members only describe its inputs,
    /// outputs, icon and identity.
    /// </summary>
    public class MakeSupportComponent1 : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MakeSupportComponent class.
        /// </summary>
        public MakeSupportComponent1()
          : base("Make Contour with thickness", "Contours",
              "This tools helps making contours that have a thickness, so they can be used as support",
              "Nautilus", "Make")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The input indices 0 to 6 registered here are the indices SolveInstance reads, so
            // reordering these lines means changing every GetData call.
            pManager.AddGeometryParameter("Geometry", "Geom", "Solid as Brep or Mesh", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "Pln", "Median Plane ", GH_ParamAccess.item, Plane.WorldZX);
            pManager.AddNumberParameter("Thickness", "Th", "Thickness of the contour", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Offser", "Offset", "Optional offset", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Intern", "I", "If true internal, else external", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("N Cuts", "NC", "Number of cuts to make in the contour, 3 means (min, middle and max)", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerabce used for Clipper tool", GH_ParamAccess.item, 0.01);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output 0 is a tree, output 1 a flat list and output 2 a single plane, matching
            // SetDataTree, SetDataList and SetData below.
            pManager.AddCurveParameter("Raw", "Raw", "Raw Curves ont intersected or not unioned", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Contours", "C", "Contours as Curves that are unioned ", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Plane", "MidPln", "Mid Plane of the contour", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These locals repeat the registered defaults, so each one keeps a usable value if its
            // GetData call fails; only a missing geometry input stops the solve.
            Plane plane = Plane.WorldZX;
            var ampleth = 1.0;
            var Curveoffset = 0.0;

            Rhino.Geometry.Mesh mesh;
            IGH_Goo g = null;

            if (!DA.GetData(0, ref g)) return;
            DA.GetData(1, ref plane);
            DA.GetData(2, ref ampleth);
            DA.GetData(3, ref Curveoffset);

            bool intern = true;
            DA.GetData(4, ref intern);

            int nRef = 3;
            DA.GetData(5, ref nRef);

            var tol = 0.01;
            DA.GetData(6, ref tol);

            // The casts are tried in order and the first that succeeds picks the branch, so mesh
            // input goes to the mesh overload and everything else goes through Brep.
            if (g.CastTo(out mesh))
            {
                // The mesh overload takes one more argument after the user tolerance, fixed at
                // 0.01; the Brep branches do not pass it.
                var result = MakeSlits.GetContourWithThickness(mesh, plane, ampleth, Curveoffset, intern, nRef, tol, 0.01);
                DA.SetDataTree(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetData(2, plane);
            }

            else if (g.CastTo(out Rhino.Geometry.Brep solid))
            {
                var result = MakeSlits.GetContourWithThickness(solid, plane, ampleth, Curveoffset, intern, nRef, tol);
                DA.SetDataTree(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetData(2, plane);
            }
            else if (g.CastTo(out Rhino.Geometry.Surface surf))
            {
                // Surface, Extrusion and SubD inputs are converted with ToBrep, so the same Brep
                // overload serves all three.
                var result = MakeSlits.GetContourWithThickness(surf.ToBrep(), plane, ampleth, Curveoffset, intern, nRef, tol);
                DA.SetDataTree(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetData(2, plane);
            }
            else if (g.CastTo(out Rhino.Geometry.Extrusion extr))
            {
                var result = MakeSlits.GetContourWithThickness(extr.ToBrep(), plane, ampleth, Curveoffset, intern, nRef, tol);
                DA.SetDataTree(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetData(2, plane);
            }
            else if (g.CastTo(out Rhino.Geometry.SubD sub))
            {
                var result = MakeSlits.GetContourWithThickness(sub.ToBrep(), plane, ampleth, Curveoffset, intern, nRef, tol);
                DA.SetDataTree(0, result.Item1);
                DA.SetDataList(1, result.Item2);
                DA.SetData(2, plane);
            }
            else
            {
                // Reached when no cast succeeds, for example for curves or points; no outputs are
                // set in that case.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input geometry should be either Brep, Mesh, SubD, Surface or Extrusion");
            }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.NewComponent;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper stores this identifier in saved definitions to find the component again,
            // so changing it breaks existing files.
            get { return new Guid("4C1D55E7-74CE-4E90-B036-2A74C8D0B47D"); }
        }
    }
}

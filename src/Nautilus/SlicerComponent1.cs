/*
 * Slices a mesh into stacked layers of given thickness along a direction, to be assembled by
 * adding or carving material. A box aligned to the direction measures the mesh extent. Slabs are
 * centred on mid-planes spaced one thickness apart, starting half a thickness in. Each thick
 * contour is turned into regions and stored as a layer of a SliceAssembly. A jittered point grid
 * over the same box is then given to RegionGraphDowelSolver, which returns dowel lines. Outputs
 * are the layer curves, an empty text tree, the mid-planes and the dowel lines.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Plane = Rhino.Geometry.Plane;
using Nautilus.Properties;
using Grasshopper;
using Grasshopper.Kernel.Types;

namespace Nautilus.Make
{
    public class SlicerComponent1 : GH_Component
    {
        public SlicerComponent1()
            : base("Stacked Slices", "StackSlicer",
                "This tools helps making stacked slices for making shape by adding some materials (clay) or carving it, a bit similar to 123D Make",
                "Nautilus", "Make")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "Geom", "Solid as Brep or Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Direction", "Dir", "Direction of the slices", GH_ParamAccess.item,
                new Vector3d(Vector3d.ZAxis));
            pManager.AddNumberParameter("Thickness", "Th", "Thickness of the slices", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Offset", "Offset", "Optional offset", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Intern", "I",
                "If true internal so you need to add some material to finish the shape else external so you will have to carve the shape",
                GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("N Cuts", "NC",
                "Number of cuts to make in the contour, to make it more flexible", GH_ParamAccess.item, 3);
            pManager.AddNumberParameter("Tolerance", "Tol", "Tolerance used for Clipper tool", GH_ParamAccess.item,
                0.01);
            pManager.AddNumberParameter("Shift", "Shift",
                "Use a slight shift that could be useful to not capture parts with zero or very low area",
                GH_ParamAccess.item, 0.01);
            pManager.AddNumberParameter("Dowel Radius", "dR", "Dowel Radius", GH_ParamAccess.item, 4.0);
            pManager.AddNumberParameter("Dowel Length", "dL", "Dowel Length", GH_ParamAccess.item, 20.0);
            pManager.AddNumberParameter("Dowel Space", "dS", "Dowel Spacing", GH_ParamAccess.item, 10.0);
            pManager.AddIntegerParameter("Dowel Max Number", "dM", "Max number of Dowels", GH_ParamAccess.item, 3);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Slices", "C", "Slices as Curves that are unioned ", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Text", "T", "Text as Curves ", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Plane", "MidPln", "Mid Plane of the contour", GH_ParamAccess.item);
            // Hides the preview of output 2, the mid-planes, right after that output is added.
            Params.HideParameter(2);
            pManager.AddLineParameter("Line", "Lines", "dowel Lines", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_GeometricGoo geometry = null;
            DA.GetData(0, ref geometry);

            Mesh mesh = null;
            if (!GH_Convert.ToMesh(geometry, ref mesh, GH_Conversion.Primary))
            {
                throw new Exception("Input geometry could not be converted to a mesh.");
            }

            Vector3d direction = Vector3d.ZAxis;
            DA.GetData(1, ref direction);

            // Unitize returns false for a zero vector; after it succeeds, steps of dstep along
            // direction are in model units.
            if (!direction.Unitize())
            {
                throw new Exception("Direction vector cannot be zero.");
            }

            double thickness = 1.0;
            DA.GetData(2, ref thickness);

            // A negative thickness is rejected by throwing, which Grasshopper shows as an error.
            if (thickness < 0)
            {
                throw new Exception("Thickness cannot be negative.");
            }

            double offset = 0.0;
            DA.GetData(3, ref offset);

            bool intern = true;
            DA.GetData(4, ref intern);

            int nbCuts = 3;
            DA.GetData(5, ref nbCuts);

            double tolerence = 0.01;
            DA.GetData(6, ref tolerence);

            double shift = 0.01;
            DA.GetData(7, ref shift);

            double dowelRadius = 4.0;
            DA.GetData(8, ref dowelRadius);

            double dowelLength = 20.0;
            DA.GetData(9, ref dowelLength);

            double dowelSpacing = 10.0;
            DA.GetData(10, ref dowelSpacing);

            int dowelNumber = 3;
            DA.GetData(11, ref dowelNumber);

            var bbPlnWorld = mesh.GetBoundingBox(new Plane(Point3d.Origin, direction), out var boxPln);
            // The check uses diagonal / 1000000 but resets the tolerance to diagonal / 10000; with
            // a diagonal of 1000, a tolerance of 0.0005 fails the check and becomes 0.1.
            if (tolerence < (bbPlnWorld.Diagonal.Length) / 1000000)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"Tolerance is too small, it has been set to {(bbPlnWorld.Diagonal.Length) / 10000}");
                tolerence = (bbPlnWorld.Diagonal.Length) / 10000;
            }


            // Corners 0 and 4 differ only along the slicing direction, so dist is the mesh extent
            // along it.
            var corners = boxPln.GetCorners();
            var p0 = corners[0];
            var p1 = corners[4];
            double dist = p0.DistanceTo(p1);


            // With dist 300 and thickness 0.2 there would be 1500 slices, so the thickness becomes
            // 15, which gives 20 layers.
            if (dist / thickness > 1000)
            {
                thickness = dist / 20;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"The number of slices is too high (> 1000), thickness is augmented.");
            }

            var index = 0;
            DataTree<Plane> middelPlanes = new DataTree<Plane>();

            var sliceAssambly = new SliceAssembly(thickness, tolerence);
            // Starting at half a thickness makes each slab span dstep ± thickness/2 from p0; dist
            // 3 with thickness 1 puts mid-planes at 0.5, 1.5 and 2.5.
            double dstep = thickness / 2;
            while (dstep <= dist)
            {
                // Planes start from the box corner p0, so the first slab begins at the mesh's
                // lowest extent along the direction.
                var pln = new Plane(p0 + direction * dstep, direction);
                var (points, crvs) =
                    MakeSlits.GetContourWithThickness(mesh, pln, thickness, offset, intern, nbCuts, shift, tolerence);

                var regions = RegionCurves.GetRegionsFromCurves(crvs, pln, tolerence);
                // Layers are added in the same order as middelPlanes, so layer i and plane path i
                // describe the same slab.
                sliceAssambly.AddLayer(pln, regions);


                middelPlanes.Add(pln, new GH_Path(index));
                index++;
                dstep += thickness;
            }

            DA.SetDataTree(2, middelPlanes);


            // The fixed seed of 42 gives the same grid on every solve, so the dowel layout stays
            // stable between runs.
            var jiterredPointsInRectangle = GridTools.GenerateJitteredGrid2D(boxPln, dowelSpacing, direction, 42);

            // The solver receives the assembly, the grid points, the dowel radius, length and
            // count, and twice the spacing as its last argument.
            var listOfnets = RegionGraphDowelSolver.Solve(sliceAssambly, jiterredPointsInRectangle, dowelRadius,
                dowelLength, dowelNumber, (dowelSpacing * 2));

            var curves = new DataTree<Curve>();
            // One output branch per layer, gathering the curves of all of its regions.
            for (int i = 0; i < sliceAssambly.Layers.Count; i++)
            {
                var sliceLayer = sliceAssambly.Layers[i];
                var gh_Path = new GH_Path(i);
                foreach (var region in sliceLayer.Regions)
                {
                    curves.AddRange(region.GetCurves(), gh_Path);
                }
            }


            DA.SetDataTree(0, curves);
            // The text output is always set to an empty tree.
            DA.SetDataTree(1, new DataTree<Curve>());
            DA.SetDataList(3, listOfnets);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.NewComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // The ID is stored in saved definitions and identifies the component when they are
            // reopened.
            get { return new Guid("1366D10F-059E-4E4A-88DF-C8CF8A6B3936"); }
        }
    }
}

/*
 * Turns a flattened list of scalar samples over a box-shaped grid into an isosurface mesh. After
 * reading the box, values, per-axis resolutions, iso threshold and merge flag, it creates list and
 * slider helpers for the Type and Style inputs when they have no wire. It then checks that enough
 * values exist for the grid and maps the capping choice to a BoxSideCapMode. One of three
 * IsosurfaceCalculator methods is called, chosen by the Type integer. The solve ends quietly on
 * missing data or resolutions below 2. It ends with a message on too few values or an unknown
 * type.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Drawing;
using Nautilus.Properties;

namespace Nautilus
{
    public class FastIsosurfaceComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        /// <summary>
        /// Kept as fields because the InputTools helpers take the component and document by
        /// reference; both are reset at the start of each solve.
        /// </summary>
        IGH_Component Component;public FastIsosurfaceComponent()
          : base("Fast Isosurface", "IsoMesh", "Computes a high-performance isosurface mesh from a 3D scalar grid.", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("Box", "B", "Bounding Box defining the scalar grid space", GH_ParamAccess.item);
            pManager.AddNumberParameter("Values", "V", "Scalar values flattened across grid points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("NX", "X", "Resolution in X direction", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("NY", "Y", "Resolution in Y direction", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("NZ", "Z", "Resolution in Z direction", GH_ParamAccess.item, 10);
            pManager.AddNumberParameter("Iso", "I", "Isosurface value threshold", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Merge", "M", "Merge identical vertices and recompute normals", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Type", "T", "Algorithm type: 0 = Marching Cubes, 1 = Tetrahedra, 2 = Surface Nets", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Style", "S", "Style factor for Surface Nets [0.0 = Smooth, 1.0 = Voxel Blocky]", GH_ParamAccess.item, 0.0);
            pManager.AddIntegerParameter("Capping", "C", "0 : No Capping, 1 : Capping Inside, 2 : Capping Outside", GH_ParamAccess.item, 0);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Resulting Isosurface Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            Box box = Box.Unset;
            if (!DA.GetData(0, ref box)) return;

            List<double> values = new List<double>();
            if (!DA.GetDataList(1, values)) return;

            int nx = 0, ny = 0, nz = 0;
            double iso = 0;
            bool mergeNormals = false;

            // Each axis needs at least 2 samples, the minimum to form one cell; a smaller value or
            // missing data ends the solve with no output and no message.
            if (!DA.GetData(2, ref nx) || nx < 2) return;
            if (!DA.GetData(3, ref ny) || ny < 2) return;
            if (!DA.GetData(4, ref nz) || nz < 2) return;
            if (!DA.GetData(5, ref iso)) return;
            if (!DA.GetData(6, ref mergeNormals)) return;

            int algoType = 0;
            int algoPidx = 7;
            // The value list helper is only created when the Type input has no wire, so a
            // connected source is used as is.
            if (Component.Params.Input[algoPidx].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, algoPidx, 11, new List<string>() { "Marching Cubes", "Tetrahedra", "Surface Nets" });
            DA.GetData(algoPidx, ref algoType);

            int stylePidx = 8;
            if (Component.Params.Input[stylePidx].SourceCount == 0)
                InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, stylePidx, 11, 0.2);
            double voxelBlockStyle = 0.0;
            DA.GetData(stylePidx, ref voxelBlockStyle);

            // Only a shortfall is rejected: a 10 × 10 × 10 grid needs at least 1000 values, while
            // a list of 1200 passes with the extra values handed to the calculator.
            if (values.Count < nx * ny * nz)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Values list length ({values.Count}) does not match grid count ({nx * ny * nz}).");
                return;
            }
            int initialCapMode = 0;

            int capPidx = 9;
            // The capping helper is only reached after the length check, so a short values list
            // ends the solve before it is created.
            if (Component.Params.Input[capPidx].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, capPidx, 11, new List<string>() { "No Capping", "Capping Lower / Inside", "Capping Higher / Outside" });
            DA.GetData(capPidx, ref initialCapMode);

            // Integer to mode mapping: 1 gives OpenLower, 2 gives OpenHigher, and 0 or any other
            // value leaves None.
            BoxSideCapMode capMode = BoxSideCapMode.None;
            if (initialCapMode == 1) capMode = BoxSideCapMode.OpenLower;
            else if (initialCapMode == 2) capMode = BoxSideCapMode.OpenHigher;

            Mesh isoMesh = null;

            // Select Algorithm
            switch (algoType)
            {
                // Marching cubes and tetrahedra take the merge flag, while Surface Nets takes the
                // style factor instead, so each of those two inputs affects only its own
                // algorithms.
                case 0:
                    isoMesh = IsosurfaceCalculator.ComputeIsoSurfaceMarchingCubes(values, box, nx, ny, nz, iso, mergeNormals, capMode);
                    break;
                case 1:
                    isoMesh = IsosurfaceCalculator.ComputeIsoSurfaceTetrahedral(values, box, nx, ny, nz, iso, mergeNormals, capMode);
                    break;
                case 2:
                    isoMesh = IsosurfaceCalculator.ComputeNaiveSurfaceNets(values, box, nx, ny, nz, iso, voxelBlockStyle, capMode);
                    break;
                // A Type outside 0 to 2 posts a warning and ends the solve without a mesh.
                default:
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid algorithm type specified.");
                    return;
            }

            // A null result from the calculator leaves the output empty and posts no message.
            if (isoMesh != null)
            {
                DA.SetData(0, isoMesh);
            }
        }

        protected override Bitmap Icon => Resources.NewComponent;

        public override Guid ComponentGuid => new Guid("42CE8E5A-7609-4FC5-8489-6CF520F77B19");
    }
}

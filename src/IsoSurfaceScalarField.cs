/*
 * Samples a scalar field over a box grid and builds an isosurface mesh with one of three
 * algorithms chosen by an integer input. It then cuts the box's outer mesh at the same iso value
 * to produce two cap meshes. The box, the three resolutions, iso and merge must all be read, and
 * each resolution must be at least 2; otherwise the solve returns with no output. When inputs 7 to
 * 9 are unconnected, InputTools attaches a value list or slider to them, using the stored
 * component and document references. The caps are computed for every valid algorithm type,
 * whatever the capping mode.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Nautilus.MeshMake
{
    public class IsoSurfaceScalarFieldComponent1: GH_Component
    {

        /// <summary>
        /// This field and Component below are reset at the start of each solve and passed by ref to
        /// InputTools.
        /// </summary>
        Grasshopper.Kernel.GH_Document GrasshopperDocument;

        IGH_Component Component;


        public IsoSurfaceScalarFieldComponent1()
          : base("Isosurface Scalar Field", "IsoMeshSF", "Computes a high-performance isosurface mesh from a 3D scalar field.", "Nautilus", "Mesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {


            pManager.AddBoxParameter("Box", "B", "Bounding Box defining the scalar grid space", GH_ParamAccess.item);


            // The accepted forms are resolved by GrasshopperTools.GetAgnosticScalarField; when
            // nothing is connected, a constant 1.0 field is used.
            pManager.AddGenericParameter("ScalarField", "SF", "Scalar Field as \n1: Delegate Func<Point3d, double> scalarField\n2: Function as text with x, y and z variable\n3) A number\n4: A mesh with UV coordinates, just U will be used as a weight", GH_ParamAccess.item);


            // SolveInstance returns without a message when any resolution is below 2.
            pManager.AddIntegerParameter("NX", "X", "Resolution in X direction", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("NY", "Y", "Resolution in Y direction", GH_ParamAccess.item, 10);
            pManager.AddIntegerParameter("NZ", "Z", "Resolution in Z direction", GH_ParamAccess.item, 10);


            pManager.AddNumberParameter("Iso", "I", "Isosurface value threshold", GH_ParamAccess.item, 0.0);
            pManager.AddBooleanParameter("Merge", "M", "Merge identical vertices and recompute normals", GH_ParamAccess.item, false);


            // Values other than 0, 1 or 2 produce a warning and no outputs.
            pManager.AddIntegerParameter("Type", "T", "Algorithm type: 0 = Marching Cubes, 1 = Tetrahedra, 2 = Surface Nets", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Style", "S", "Style factor for Surface Nets [0.0 = Smooth, 1.0 = Voxel Blocky]", GH_ParamAccess.item, 0.0);
            // 1 maps to CapLowerBound, 2 to CapUpperBound, and any other value to None.
            pManager.AddIntegerParameter("Capping", "C", "0 : No Capping, 1 : Capping Inside, 2 : Capping Outside", GH_ParamAccess.item, 0);

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Resulting Isosurface Mesh", GH_ParamAccess.item);
            // The cap outputs come from splitting the box's side mesh at the iso value, not from
            // the chosen algorithm.
            pManager.AddMeshParameter("Cap Lower", "Cl", "Lower Cap (hidden), just useful for Marching Cubes and no Capping", GH_ParamAccess.item);
            pManager.AddMeshParameter("Cap Upper", "Cu", "Upper Cap (hidden), just useful for Marching Cubes and no Capping", GH_ParamAccess.item);
            pManager.HideParameter(1); // Hide caps by default
            pManager.HideParameter(2); // Hide caps by default
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();


            Box boundingBox = Box.Unset;
            // Without a box nothing is computed and all outputs stay empty.
            if (!DA.GetData(0, ref boundingBox)) return;


            IGH_Goo scalarFieldGoo = null;
            DA.GetData(1, ref scalarFieldGoo);

            Func<Point3d, double> funcSF = t => 1.0;
            if (scalarFieldGoo != null)
            {
                funcSF = GrasshopperTools.GetAgnosticScalarField(scalarFieldGoo, 1.0);
            }


            int nX = 0, nY = 0, nZ = 0;
            double iso = 0.0;
            bool merge = false;

            if (!DA.GetData(2, ref nX) || nX < 2) return;
            if (!DA.GetData(3, ref nY) || nY < 2) return;
            if (!DA.GetData(4, ref nZ) || nZ < 2) return;
            if (!DA.GetData(5, ref iso)) return;
            if (!DA.GetData(6, ref merge)) return;


            // By default the dropdown value is 0 (Marching Cubes)
            int algorithmType = 0;

            int idx = 7;
            // A value list is created only while nothing feeds input 7; once it is wired,
            // SourceCount is nonzero and later solves skip this.
            if (Component.Params.Input[idx].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, idx, 11, new List<string>() { "Marching Cubes", "Tetrahedra", "Surface Nets" });
            }
            DA.GetData(idx, ref algorithmType);

            double netStyle = 0.0;

            idx = 8;
            if (Component.Params.Input[idx].SourceCount == 0)
            {
                // The created slider starts at 0.2, while the registered default is 0.0.
                InputTools.SliderZeroToOne(ref Component, ref GrasshopperDocument, idx, 11, 0.2); // Default for smooth look
            }
            DA.GetData(idx, ref netStyle);
            // Default capping
            int cappingInt = 0;
            idx = 9;
            if (Component.Params.Input[idx].SourceCount == 0)
            {
                InputTools.List(ref Component, ref GrasshopperDocument, idx, 11, new List<string>() { "No Capping", "Capping Lower / Inside", "Capping Higher / Outside" });
            }
            DA.GetData(idx, ref cappingInt);
            
            // Only the exact values 1 and 2 enable capping.
            BoxSideCapMode cap = BoxSideCapMode.None;
            if (cappingInt == 1)
            {
                cap = BoxSideCapMode.CapLowerBound;
            }
            else if (cappingInt == 2)
            {
                cap = BoxSideCapMode.CapUpperBound;
            }


            // COMPUTE SCALAR FIELD ISOSURFACE

            // Compute surface mesh
            Mesh isoMesh = null;

            // Only Surface Nets uses netStyle, and only cases 0 and 1 use merge; the default case
            // returns before the caps are built.
            switch (algorithmType)
            {
                case 0:
                    isoMesh = IsosurfaceCalculator.ComputeIsoSurfaceMarchingCubes(funcSF, boundingBox, nX, nY, nZ, iso, merge, cap);
                    break;
                case 1:
                    isoMesh = IsosurfaceCalculator.ComputeIsoSurfaceTetrahedral(funcSF, boundingBox, nX, nY, nZ, iso, merge, cap);
                    break;
                case 2:
                    isoMesh = IsosurfaceCalculator.ComputeNaiveSurfaceNets(funcSF, boundingBox, nX, nY, nZ, iso, netStyle, cap);
                    break;
                default:
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Invalid algorithm type specified.");
                    return;
            }

            // A null mesh leaves output 0 empty, but the caps below are still computed.
            if (isoMesh != null) DA.SetData(0, isoMesh);

            // compute the cap meshes, even if there is no capping, that could be useful.
            Mesh[] explodedBoxMeshes = Mesh.CreateFromBox(boundingBox, nX - 1, nY - 1, nZ - 1).ExplodeAtUnweldedEdges();

            // The box mesh above has nX-1 by nY-1 by nZ-1 faces along the axes (e.g. nX=10 gives 9
            // across X), matching the grid cells, and is split at unwelded edges into pieces
            // handled one at a time.
            List<Mesh> capUpper = new List<Mesh>();
            List<Mesh> capLower = new List<Mesh>();

            
            // Each piece is sampled at its vertices and cut at iso with tolerance 0.0001.
            foreach (Mesh m in explodedBoxMeshes)
            {
                // 1. Evaluate scalar values
                double[] scalars = FieldTools.SampleScalarField(funcSF, m);

                // 2. Split mesh
                var splitted = MeshTools.MeshIsoSplitting(m, scalars.ToList(), new List<double> { iso }, 0.0001, true);

                // Assuming 1 split interface yields an array of 2 meshes
                if (splitted.Length == 2)
                {
                    // When a piece is cut in two, element 0 goes to capUpper and element 1 to
                    // capLower, relying on the order MeshIsoSplitting returns.
                    capUpper.Add(splitted[0]);
                    capLower.Add(splitted[1]);
                }
                // An uncut piece lies wholly on one side; its side is chosen from the mean field
                // value at the first face's A, B and C vertices. For example, values 0.2, 0.4 and
                // 0.6 with iso 0.5 give a mean of 0.4, which is at most 0.5, so the piece goes to
                // capUpper.
                if (splitted.Length == 1)
                {
                    foreach (Mesh mesh in splitted)
                    {
                        // Pieces without faces or with too few vertices are dropped, which also
                        // protects the Faces[0] access.
                        if (mesh != null && mesh.Vertices.Count > 2 && mesh.Faces.Count > 0)
                        {
                            double z1 = funcSF(mesh.Vertices[mesh.Faces[0].A]);
                            double z2 = funcSF(mesh.Vertices[mesh.Faces[0].B]);
                            double z3 = funcSF(mesh.Vertices[mesh.Faces[0].C]);

                            if ((z1 + z2 + z3) / 3.0 <= iso)
                                capUpper.Add(mesh);
                            else
                                capLower.Add(mesh);
                        }
                    }
                }
            }

            // lowerMesh gathers the capUpper list and goes to output 1 (Cap Lower); upperMesh
            // gathers capLower and goes to output 2.
            Mesh lowerMesh = new Mesh();
            lowerMesh.Append(capUpper);

            Mesh upperMesh = new Mesh();
            upperMesh.Append(capLower);

            DA.SetData(1, lowerMesh);
            DA.SetData(2, upperMesh);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        public override Guid ComponentGuid => new Guid("4CC119E1-4C14-4429-BEB2-7023A05D78E3");
    }
}

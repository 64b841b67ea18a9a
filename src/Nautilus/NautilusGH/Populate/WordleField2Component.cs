/*
 * Scatters mesh versions of input objects over a sheet through Wordle.WordleNesting, steered by a
 * field, and keeps the last result in fields so it is output again on every solve until the next
 * calculation. Each input branch holds the variants of one object, and every branch must have the
 * same count. Objects and the sheet are converted to meshes, branches are renumbered 0, 1, 2 and
 * so on, and the placement options are clamped before the call. The returned positions and two
 * index lists are combined into indexes into the flattened object list, and these drive the placed
 * copies. Timings for inputs, calculation and outputs are reported as a blank runtime message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper;
using System.Diagnostics;
using Grasshopper.Kernel.Data;

using ELDEREX;


namespace Nautilus.Populate
{
    public class WordleField2Component : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Cached outputs: they start empty and are only replaced inside a calculation, so when
        /// Calc is false the component outputs the previous run's lists unchanged.
        /// </summary>
        List<IGH_GeometricGoo> out_lst_geometries;
        List<int> out_lst_indexes;
        List<Point3d> out_lst_positions;
        List<IGH_GeometricGoo> out_lst_geometriesPlaced;
        /// <summary>
        /// Text of the runtime message; it holds "No calculation" until the first run and then the
        /// three timings of the latest run.
        /// </summary>
        string messageTime;
        /// <summary>
        /// Initializes a new instance of the WordleField2Component class.
        /// </summary>
        public WordleField2Component()
          : base("Wordle and Field", "WordleField",
            "Place randomly different objects on sheet represented by an the projection on XY plane of an object, objects are placed depending on the field direction",
            "Nautilus", "Populate")
        {
            out_lst_geometries = new List<IGH_GeometricGoo>(); ;
            out_lst_indexes = new List<int>();
            out_lst_positions = new List<Point3d>();
            out_lst_geometriesPlaced = new List<IGH_GeometricGoo>();
            messageTime = "No calculation";
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects",
                "Objects that will be placed, on each branch put a list of rotated objects, first object is for X direction then turn anticlockwize. SAME NUMBER ON EACH BRANCH",
                GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Sheet", "Sheet",
                "A geometry that will be projected on XY plane",
                GH_ParamAccess.item);
            pManager.AddBooleanParameter("Random Placement", "RndPlace",
                "If true, the next place is random",
                GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Random Object", "RndObj",
                "if true at each step a random object is choosen on the list",
                GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Seed", "Seed",
                "Seed",
                GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Trys", "Trys",
                "Number of trys [1, 100 000 000]",
                GH_ParamAccess.item, 1000000);
            pManager.AddIntegerParameter("nDiv", "nDiv",
                "Number of pixels",
                GH_ParamAccess.item, 800);
            pManager.AddFieldParameter("Field", "Field",
                "Field used for orienting geometry",
                GH_ParamAccess.item);
            pManager.AddBooleanParameter("Calculate", "Calc", "If true calculate", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects",
                "Objects as list",
                GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.AddIntegerParameter("Index", "Index",
                "Indexes in flattened list of objects",
                GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "Vector",
                "Movement of objects, use Item class then Move to place objects",
                GH_ParamAccess.list);
            pManager.HideParameter(2);
            pManager.AddGeometryParameter("Result", "Result",
                "Objects places",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // Setting Component for the active grasshopper sheet
            this.Component = this;
            // Setting document for the interaction with the active grasshopper sheet, use in inputs sometimes
            this.GrasshopperDocument = this.OnPingDocument();

            Stopwatch timekeep = new Stopwatch();


            bool Calc = false;
            // InputTools.Button is only called while nothing feeds the Calculate input at index 8.
            if (Params.Input[8].SourceCount == 0) {
                InputTools.Button(ref Component, ref GrasshopperDocument, 8, 11);
            }
            // If Calc cannot be read, the solve ends before any output is set.
            if (!DA.GetData(8, ref Calc)) return;
            if (Calc)
            {
                timekeep.Start();
                // Get Objects
                GH_Structure<IGH_GeometricGoo> geometry_in = new GH_Structure<IGH_GeometricGoo>();
                // Everything below, including the sheet and the options, is read only when Calc is
                // true, so changing those inputs without Calc leaves the cached outputs as they
                // are.
                if (!DA.GetDataTree(0, out geometry_in)) return;
                // Convert to DataTree
                DataTree<IGH_GeometricGoo> g_in = GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(geometry_in);
                // Convert All to Mesh
                DataTree<Mesh> geometry_m = new DataTree<Mesh>();
                // Each branch b goes to path {b} in geometry_m, whatever its original path, and
                // items keep their order; the flattened index formula below depends on this.
                for (int b = 0; b < g_in.BranchCount; b++)
                {
                    for (int i = 0; i < g_in.Branch(b).Count; i++)
                    {
                        Mesh mesh = null;
                        if (GH_Convert.ToMesh(g_in.Branch(b)[i], ref mesh, GH_Conversion.Both))
                        {
                            geometry_m.Add(mesh, new GH_Path(b));
                        }
                        else
                        {
                            // A single failed conversion aborts the whole solve with an exception
                            // naming the branch and item index, rather than skipping that item.
                            throw new Exception("not possible to convert geometry to mesh in branch n°" + b.ToString() + " and index=" + i.ToString());
                        }
                    }
                }

                // Get Sheet
                IGH_GeometricGoo sh = null;
                DA.GetData(1, ref sh);
                // Convert to Mesh
                Mesh sheet_m = null;
                // The sheet is meshed the same way, and a failed conversion also throws.
                if (!GH_Convert.ToMesh(sh, ref sheet_m, GH_Conversion.Both))
                {
                    throw new Exception("not possible to convert sheet in mesh");
                }

                // Import Inputs
                bool RndPlace = true;
                int _rndPlace = 2;
                if (Component.Params.Input[_rndPlace].SourceCount == 0)
                {
                    InputTools.ToggleButton(ref Component, ref GrasshopperDocument, _rndPlace, 11, RndPlace);
                }
                DA.GetData<bool>(_rndPlace, ref RndPlace);
                bool RndObj = true;
                int _rndObj = 3;
                if (Component.Params.Input[_rndObj].SourceCount == 0)
                {
                    InputTools.ToggleButton(ref Component, ref GrasshopperDocument, _rndObj, 11, RndObj);
                }
                DA.GetData<bool>(_rndObj, ref RndObj);
                int seed = 1;
                DA.GetData(4, ref seed);
                int trys = 100000000;
                DA.GetData(5, ref trys);
                // Trys is clamped to [1, 100 000 000] and nDiv to [10, 2000]; for example nDiv
                // 5000 becomes 2000, and 0 trys becomes 1.
                trys = Math.Min(100000000,Math.Max(1, trys));
                int nDiv = 800;
                DA.GetData(6, ref nDiv);
                nDiv = Math.Min(2000,Math.Max(10, nDiv));
                GH_Field field = new GH_Field();
                // Without a field the solve returns with no outputs set, after all other inputs
                // have been read.
                if (!DA.GetData(7, ref field)) return;
                
                timekeep.Stop();
                TimeSpan elapsed = timekeep.Elapsed;
                timekeep.Reset();
                // Assigned with = rather than appended, so each calculation starts a fresh
                // message; the format shows minutes, seconds and milliseconds, such as 1:05.250,
                // and the two later timings are appended to it.
                messageTime = "Time taken for inputs h:m:s:: " + elapsed.ToString("m\\:ss\\.fff");

                // Start of Wordle Field Algorithm

                timekeep.Start();
                // The result is used as a tuple: Item1 holds the positions, and Item2 and Item3
                // are index lists read in step with it that identify each placed mesh.
                var wordlefieldret = Wordle.WordleNesting(
                    geometry_m,
                    sheet_m,
                    field,
                    trys,
                    RndObj: RndObj,
                    RndPlace: RndPlace,
                    seed: seed,
                    nDiv: nDiv
                    );

                timekeep.Stop();
                elapsed = timekeep.Elapsed;
                messageTime = messageTime + "\nTime taken for calculation h:m:s: : " + elapsed.ToString("m\\:ss\\.fff");
                timekeep.Reset();
                timekeep.Start();

                // Indexes of placed geometry in the flattened list of objects
                List<int> Indexes_flattened = new List<int>();
                var Indexes = wordlefieldret.Item2;
                var indexesBranch = wordlefieldret.Item3;
                // The stride is the item count of the first branch, so the formula relies on every
                // branch having that length.
                int NumberBranchOriginal = geometry_m.Branch(0).Count;
                for (int i = 0; i < Indexes.Count; i++)
                {
                    // Item2 serves as the branch and Item3 as the position within it, matching the
                    // branch-by-branch flattening below: with 4 variants per branch, Item2 = 2 and
                    // Item3 = 1 give 2 * 4 + 1 = 9.
                    Indexes_flattened.Add(Indexes[i] * NumberBranchOriginal + indexesBranch[i]);
                }

                // Display original geometry placed
                out_lst_geometries = new List<IGH_GeometricGoo>();
                // Output 0 is the original goo, not the meshes, flattened in the same branch order
                // so that the flattened indexes point into it.
                for (int b = 0; b < g_in.BranchCount; b++)
                {
                    for (int i = 0; i < g_in.Branch(b).Count; i++)
                    {
                        out_lst_geometries.Add(g_in.Branch(b)[i]);
                    }
                }
                out_lst_indexes = Indexes_flattened;
                out_lst_positions = wordlefieldret.Item1;
                out_lst_geometriesPlaced = new List<IGH_GeometricGoo>();
                for (int i = 0; i < out_lst_indexes.Count; i++)
                {

                    // Each placed object is a duplicate of the original goo, so the cached list of
                    // originals is never moved.
                    IGH_GeometricGoo _geo = out_lst_geometries[out_lst_indexes[i]].DuplicateGeometry();
                    // The position point is used as a translation vector from the world origin: a
                    // point (10, 5, 0) moves the copy by 10 along X and 5 along Y.
                    _geo.Transform(Transform.Translation(new Vector3d(out_lst_positions[i])));
                    out_lst_geometriesPlaced.Add(_geo);
                }

                timekeep.Stop();
                elapsed = timekeep.Elapsed;
                messageTime = messageTime + "\nTime taken for outputs h:m:s: : " + elapsed.ToString("m\\:ss\\.fff");
            }

            // Outputs are always set from the cached fields, whether or not a calculation ran in
            // this solve.
            DA.SetDataList(0, out_lst_geometries);
            DA.SetDataList(1, out_lst_indexes);
            DA.SetDataList(2, out_lst_positions);
            DA.SetDataList(3, out_lst_geometriesPlaced);

            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, messageTime);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.WordleFieldDocument;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("5687648B-D3EB-4039-81AB-3F633B995A7D"); }
        }
    }
}

/*
 * Builds rotated variants of each input object and places them over a sheet with
 * Wordle.WordleNesting, steered by a field. For every placement it outputs the source object index
 * and a rotate-then-move transform. Each object is meshed and copied at NRotation equal angles
 * about the world origin into its own branch, the sheet is meshed and the options are clamped, all
 * before the Calculate input is checked. When Calc is true, the returned index pair is merged into
 * a flattened index and split again into object and rotation, and placed meshes are built from the
 * unrotated mesh and the combined transform. Results are cached in fields, so with Calc false the
 * previous results are output again.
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
    public class WordleFieldRotateComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Cached outputs, replaced only when Calc is true and output on every solve that reaches
        /// the end; out_lst_indexes holds object indexes, not flattened ones.
        /// </summary>
        List<Mesh> out_lst_geometries;
        List<int> out_lst_indexes;
        List<Transform> out_lst_transforms;
        List<Mesh> out_lst_geometriesPlaced;
        /// <summary>
        /// Rebuilt on every solve with the input timing; the calculation and output timings are
        /// appended only when Calc is true.
        /// </summary>
        string messageTime;
        /// <summary>
        /// Initializes a new instance of the WordleFieldRotateComponent class.
        /// </summary>
        public WordleFieldRotateComponent()
          : base("Wordle Field Rotate", "WordleFieldRotate",
            "Place randomly different objects on sheet represented by an the projection on XY plane of an object, objects are placed depending on the field direction",
            "Nautilus", "Populate")
        {
            out_lst_geometries = new List<Mesh>(); ;
            out_lst_indexes = new List<int>();
            out_lst_transforms = new List<Transform>();
            out_lst_geometriesPlaced = new List<Mesh>();
            messageTime = "No calculation";
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects",
                "Objects that will be placed",
                GH_ParamAccess.list);
            pManager.AddIntegerParameter("nRotation", "nRot",
                "Number of rotations >=1",
                GH_ParamAccess.item, 4);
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
            pManager.AddMeshParameter("Objects", "Objects",
                "Objects as list",
                GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.AddIntegerParameter("Index", "Index",
                "Indexes in flattened list of objects",
                GH_ParamAccess.list);
            pManager.AddTransformParameter("Transform", "T",
                "Transformation",
                GH_ParamAccess.list);
            pManager.HideParameter(2);
            pManager.AddMeshParameter("Result", "Result",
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

            // The timing covers input reading, meshing and rotation, since all of these run on
            // every solve, not only when Calc is true.
            timekeep.Start();


            // Get Geometry
            var Geometrys = new List<IGH_GeometricGoo> ();
            if (!DA.GetDataList(0, Geometrys)) return;

            // Get Number of Rotation
            int NRotation = 1;
            DA.GetData(1, ref NRotation);

            // There is always at least one rotation, and the first one is the identity; zero or
            // negative inputs become 1.
            NRotation = Math.Max(1, NRotation);

            List<Transform> transforms = new List<Transform>();
            // The rotations are equal steps around a full turn about the Z axis through the world
            // origin: NRotation = 4 gives 0, 90, 180 and 270 degrees, and index 0 is the unrotated
            // pose.
            double DeltaAngle = 2 * Math.PI / NRotation;
            for (int i = 0; i < NRotation; i++)
            {
                Transform tr3d = Transform.Rotation(i * DeltaAngle, Point3d.Origin);
                transforms.Add(tr3d);
            }

            DataTree<Mesh> geometry_m = new DataTree<Mesh>();
            // Object i becomes branch {i}, holding NRotation rotated duplicates in rotation order
            // while the converted mesh itself stays unchanged; a failed conversion aborts the
            // solve and names the object index.
            for (int i = 0; i < Geometrys.Count; i++)
            {
                Mesh mesh = null;
                if (GH_Convert.ToMesh(Geometrys[i], ref mesh, GH_Conversion.Both))
                {
                    for (int j = 0; j < transforms.Count; j++)
                    {
                        Mesh _mesh = mesh.DuplicateMesh();
                        _mesh.Transform(transforms[j]);
                        geometry_m.Add(_mesh, new GH_Path(i));
                    }
                }
                else
                {
                    throw new Exception("not possible to convert geometry to mesh, index=" + i.ToString());
                }
            }


            // Get Sheet
            IGH_GeometricGoo sh = null;
            DA.GetData(2, ref sh);
            // Convert to Mesh
            Mesh sheet_m = null;
            // The sheet is meshed the same way, and a failed conversion throws.
            if (!GH_Convert.ToMesh(sh, ref sheet_m, GH_Conversion.Both))
            {
                throw new Exception("not possible to convert sheet in mesh");
            }



            // Import Inputs
            bool RndPlace = true;
            int _rndPlace = 3;
            // InputTools.ToggleButton is only called when nothing feeds the input, and it receives
            // the default value for that input.
            if (Component.Params.Input[_rndPlace].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, _rndPlace, 11, RndPlace);
            }
            DA.GetData<bool>(_rndPlace, ref RndPlace);
            bool RndObj = true;
            int _rndObj = 4;
            if (Component.Params.Input[_rndObj].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, _rndObj, 11, RndObj);
            }
            DA.GetData<bool>(_rndObj, ref RndObj);
            int seed = 1;
            DA.GetData(5, ref seed);
            int trys = 100000000;
            DA.GetData(6, ref trys);
            // Trys is clamped to [1, 100 000 000] and nDiv to [10, 2000]; for example nDiv 5
            // becomes 10.
            trys = Math.Min(100000000, Math.Max(1, trys));
            int nDiv = 800;
            DA.GetData(7, ref nDiv);
            nDiv = Math.Min(2000, Math.Max(10, nDiv));
            GH_Field field = new GH_Field();
            // A missing field, or below it a missing Calc value, ends the solve before any output
            // is set, so the cached outputs are not sent on that solve.
            if (!DA.GetData(8, ref field)) return;

            // Calculate button
            bool Calc = false;
            // InputTools.Button is only called while nothing feeds the Calculate input at index 9.
            if (Params.Input[9].SourceCount == 0)
            {
                InputTools.Button(ref Component, ref GrasshopperDocument, 9, 11);
            }
            if (!DA.GetData(9, ref Calc)) return;



            timekeep.Stop();
            TimeSpan elapsed = timekeep.Elapsed;
            timekeep.Reset();
            // Assigned fresh on each solve, so with Calc false the message shows only this solve's
            // input time beside the cached outputs of an earlier run.
            messageTime = "Time taken for inputs h:m:s:: " + elapsed.ToString("m\\:ss\\.fff");

            if (Calc)
            {
                // Start of Wordle Field Algorithm

                timekeep.Start();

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

                // Indexes of placed geometry in the flattened list of rotated objects
                List<int> Indexes_flattened = new List<int>();
                var Indexes = wordlefieldret.Item2;
                var indexesBranch = wordlefieldret.Item3;
                // The stride is NRotation because every branch holds exactly NRotation meshes.
                int NumberBranchOriginal = NRotation;
                for (int i = 0; i < Indexes.Count; i++)
                {
                    // Item2 is treated as the object branch and Item3 as the rotation within it.
                    Indexes_flattened.Add(Indexes[i] * NumberBranchOriginal + indexesBranch[i]);
                }

                // Display original geometry placed
                out_lst_geometries = new List<Mesh>();
                // Item 0 of each branch is the 0-angle copy, so this lists the objects as meshes
                // in their unrotated pose, in input order.
                for (int b = 0; b < geometry_m.BranchCount; b++)
                {
                    out_lst_geometries.Add(geometry_m.Branch(b)[0]);
                }
                out_lst_indexes = new List<int>();
                out_lst_transforms = new List<Transform>();
                for (int i = 0; i < Indexes_flattened.Count; i++)
                {
                    int ind = Indexes_flattened[i];
                    // Splitting the flattened index recovers the pair: with NRotation 4, flattened
                    // index 11 gives indRot = 11 / 4 = 2 (the object) and indRotBrIndex = 11 % 4 =
                    // 3 (the rotation).
                    int indRot = (int) Math.Floor((double)ind / (double)NRotation);
                    int indRotBrIndex = ind % NRotation;
                    out_lst_indexes.Add(indRot);
                    Transform TR_Move = Transform.Translation(new Vector3d(wordlefieldret.Item1[i]));
                    Transform TR_Rotation = transforms[indRotBrIndex];
                    // Transform.Multiply(TR_Move, TR_Rotation) applies the rotation first, about
                    // the world origin, and then the translation by the placement point taken as a
                    // vector.
                    Transform TR = Transform.Multiply(TR_Move, TR_Rotation);
                    out_lst_transforms.Add(TR);
                }
                out_lst_geometriesPlaced = new List<Mesh>();
                for (int i = 0; i < Indexes_flattened.Count; i++)
                {

                    // Each placed mesh duplicates the unrotated mesh and applies the combined
                    // transform, which reproduces the rotated variant the nesting chose, moved to
                    // its position.
                    Mesh _geo = out_lst_geometries[out_lst_indexes[i]].DuplicateMesh();
                    _geo.Transform(out_lst_transforms[i]);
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
            DA.SetDataList(2, out_lst_transforms);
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
                return Nautilus.Properties.Resources.WordleFieldRotDocument;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("2C2B090E-72AB-4C76-B879-434A0B8F7F69"); }
        }
    }
}

/*
 * Converts each input geometry to a mesh and makes nRot copies of it, rotated about the world
 * origin. Those copies, a sheet mesh and a field go to Wordle.WordleNesting, which returns
 * placements. The returned translations and indices are mapped back to a flat list of copies, an
 * object index, and a translation-after-rotation transform per placement. Stopwatch timings for
 * input reading, calculation and output building accumulate in messageTime and are shown as a
 * blank runtime message. Geometry or a sheet that cannot become a mesh throws an exception.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Nautilus.Populate
{
    public class WordleFieldRotateNoCalcComponent1: GH_Component
    {
        /// <summary>
        /// These two fields are reset each solve and passed by ref to InputTools.ToggleButton.
        /// </summary>
        Grasshopper.Kernel.GH_Document GrasshopperDocument;
        IGH_Component Component;
        string messageTime;

        public WordleFieldRotateNoCalcComponent1()
          : base("Wordle Field Rotate No Calc", "WordleFieldRotateNo",
              "Place randomly different objects on sheet represented by an the projection on XY plane of an object, objects are placed depending on the field direction",
              "Nautilus", "Populate")
        {
            // Stays as this text until the first solve overwrites it with timings.
            messageTime = "No calculation";
        }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be placed", GH_ParamAccess.list);
            // Values below 1 are raised to 1 in SolveInstance.
            pManager.AddIntegerParameter("nRotation", "nRot", "Number of rotations >=1", GH_ParamAccess.item, 4);
            pManager.AddGeometryParameter("Sheet", "Sheet", "A geometry that will be projected on XY plane", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Random Placement", "RndPlace", "If true, the next place is random", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Random Object", "RndObj", "if true at each step a random object is choosen on the list", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Trys", "Trys", "Number of trys [1, 100 000 000]", GH_ParamAccess.item, 1000000);
            // Clamped to [10, 2000] in SolveInstance.
            pManager.AddIntegerParameter("nDiv", "nDiv", "Number of pixels", GH_ParamAccess.item, 800);
            pManager.AddFieldParameter("Field", "Field", "Field used for orienting geometry", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {

            pManager.AddMeshParameter("Objects", "Objects", "Objects as list", GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.AddIntegerParameter("Index", "Index", "Indexes in flattened list of objects", GH_ParamAccess.list);
            pManager.AddTransformParameter("Transform", "T", "Transformation", GH_ParamAccess.list);
            pManager.HideParameter(2);
            pManager.AddMeshParameter("Result", "Result", "Objects places", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            List<Mesh> ObjectsAsFlatList = new List<Mesh>();
            List<int> MeshIndex = new List<int>();
            List<Transform> Trf = new List<Transform>();
            List<Mesh> meshes = new List<Mesh>();

            Stopwatch _stopWatch1 = new Stopwatch();
            _stopWatch1.Start();
            List<IGH_GeometricGoo> objects = new List<IGH_GeometricGoo>();
            if (!DA.GetDataList(0, objects))
                return;

            int nRot = 1;
            DA.GetData(1, ref nRot);
            // Zero or a negative count becomes 1, which also keeps the angle step below finite.
            nRot = Math.Max(1, nRot);

            List<Transform> Transformations = new List<Transform>();
            // Example: nRot=4 gives a step of π/2, so the rotations are 0, 90, 180 and 270 degrees
            // about the Z axis through the origin.
            double rad = Math.PI * 2.0 / nRot;
            for(int i = 0; i<nRot;i++)
            {
                Transform t = Transform.Rotation(i*rad, Point3d.Origin);
                Transformations.Add(t);
            }

            // Branch i holds object i's nRot rotated copies in rotation order; the flat index
            // object*nRot + rotation used later depends on this layout.
            var MultiplesObjects = new Grasshopper.DataTree<Mesh>();
            for (int i = 0; i < objects.Count; i++)
            {
                Mesh mesh = null;
                if (GH_Convert.ToMesh(objects[i], ref mesh, GH_Conversion.Both))
                {
                    for(int j = 0; j < Transformations.Count; j++)
                    {
                        Mesh copy = mesh.DuplicateMesh();
                        copy.Transform(Transformations[j]);
                        MultiplesObjects.Add(copy, new Grasshopper.Kernel.Data.GH_Path(i));
                    }
                }
                else
                {
                    // One unconvertible object aborts the whole solve.
                    throw new Exception("not possible to convert geometry to mesh, index=" + i);
                }
            }

            IGH_GeometricGoo sheetGoo = null;
            DA.GetData(2, ref sheetGoo);
            Mesh sheet = null;
            if (!GH_Convert.ToMesh(sheetGoo, ref sheet, GH_Conversion.Both))
                throw new Exception("not possible to convert sheet in mesh");

            bool RndPlace = true;
            int idx = 3;
            // The toggle is created only while the input is unconnected.
            if (Component.Params.Input[idx].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, idx, 11, RndPlace);
            }
            DA.GetData(idx, ref RndPlace);

            bool RndObj = true;
            idx = 4;
            if (Component.Params.Input[idx].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, idx, 11, RndObj);
            }
            DA.GetData(idx, ref RndObj);

            int seed = 1;
            DA.GetData(5, ref seed);

            int trys = 100_000_000;
            DA.GetData(6, ref trys);
            // Clamped to [1, 100 000 000]; the registered default of 1 000 000 normally replaces
            // the initial value.
            trys = Math.Min(100_000_000, Math.Max(1, trys));

            int ndiv = 800;
            DA.GetData(7, ref ndiv);
            ndiv = Math.Min(2000, Math.Max(10, ndiv));

            GH_Field fieldGoo = new GH_Field();
            // Without a field, the solve returns before any output is set.
            if (!DA.GetData(8, ref fieldGoo))
                return;

            // Input-reading time is recorded, then the watch restarts to time the nesting call.
            _stopWatch1.Stop();
            TimeSpan ts1 = _stopWatch1.Elapsed;
            _stopWatch1.Reset();
            messageTime = "Time taken for inputs h:m:s:: " + ts1.ToString(@"m\:ss\.fff");
            _stopWatch1.Start();

            // ANALYSIS
            var outWordle = Wordle.WordleNesting(MultiplesObjects, sheet, fieldGoo, trys, RndPlace, RndObj, seed, ndiv);
            _stopWatch1.Stop();
            ts1 = _stopWatch1.Elapsed;
            messageTime += "\nTime taken for calculation h:m:s: : " + ts1.ToString(@"m\:ss\.fff");
            _stopWatch1.Reset();
            _stopWatch1.Start();

            // OUTPUT
            List<int> flatIDX = new List<int>();
            // Item2 is the object index and Item3 the copy index within its branch; with nRot=4,
            // object 2 and copy 3 give flat index 11.
            var Index = outWordle.Item2;
            var IndexPart = outWordle.Item3;
            for(int i =0; i < Index.Count; i++)
            {
                flatIDX.Add(Index[i] * nRot + IndexPart[i]);
            }

            meshes = new List<Mesh>();
            // Flattening branch by branch gives each object exactly nRot entries, since any
            // conversion failure has already thrown, so flat index p is copy p % nRot of object p
            // / nRot.
            for (int i = 0; i < MultiplesObjects.BranchCount; i++)
            {
                for(int j = 0; j < MultiplesObjects.Branch(i).Count; j++)
                {
                    meshes.Add(MultiplesObjects.Branch(i)[j]);
                }
            }
            ObjectsAsFlatList = new List<Mesh>();
            MeshIndex = new List<int>();
            Trf = new List<Transform>();
            for (int i =0; i < flatIDX.Count; i++)
            {
                int p = flatIDX[i];
                // For a non-negative p, flooring equals integer division; e.g. p=11 with nRot=4
                // gives object 2 and rotation 3.
                int idm = (int)Math.Floor((double)p / (double)nRot);
                int rm = p % nRot;
                MeshIndex.Add(idm);
                Transform trp = Transform.Translation((Vector3d)outWordle.Item1[i]);
                Transform trr = Transformations[rm];
                // Transform.Multiply(trp, trr) applies the rotation first and then the
                // translation, so applying this to the original mesh reproduces the placed copy.
                Transform tr = Transform.Multiply(trp, trr);
                Trf.Add(tr);

            }

            List<Mesh> OutMeshes = new List<Mesh>();
            for (int i =0; i < flatIDX.Count; i++)
            {
                // The copies are already rotated, so only the translation is applied here.
                Mesh m = meshes[flatIDX[i]].DuplicateMesh();
                m.Transform(Transform.Translation((Vector3d)outWordle.Item1[i]));
                OutMeshes.Add(m);
            }

            _stopWatch1.Stop();
            ts1 = _stopWatch1.Elapsed;
            messageTime += "\nTime taken for outputs h:m:s: : " + ts1.ToString(@"m\:ss\.fff");

            // Output 0 holds every rotated copy, placed or not; output 1 holds object indices, not
            // flat indices.
            DA.SetDataList(0, meshes);
            DA.SetDataList(1, MeshIndex);
            DA.SetDataList(2, Trf);
            DA.SetDataList(3, OutMeshes);
            // The blank message level shows the timing text on the component.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, messageTime);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.WordleFieldRotDocument;

        public override Guid ComponentGuid => new Guid("36E2A7FF-E120-4BA6-BB67-73D6D6C1E175");
    }
}

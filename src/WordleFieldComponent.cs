/*
 * Reads a tree of geometry variants, a sheet, placement options and a field, then places the
 * variants on the sheet with Wordle.WordleNesting and emits one flat index and one translation
 * point per placement, plus a face-less mesh of points from the result. Each branch of the Objects
 * tree is converted to meshes, and the branch paths are renumbered 0, 1, 2… as they are read. The
 * two fields are set at the start of each solve, so that InputTools can create buttons for boolean
 * inputs that have no wire. Elapsed time for the input, calculation and output stages is added to
 * one message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Collections;
using Grasshopper;
using System.Diagnostics;
using Grasshopper.Kernel.Data;

namespace Nautilus
{
    public class WordleFieldComponent : GH_Component
    {
        /// <summary>
        /// Set from OnPingDocument on every solve and passed by ref to InputTools.ToggleButton,
        /// together with Component.
        /// </summary>
        GH_Document GrasshopperDocument;
        /// <summary>
        /// Holds this component typed as IGH_Component, so it can be passed by ref to InputTools.
        /// </summary>
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the WordleFieldComponent class.
        /// </summary>
        public WordleFieldComponent()
          : base("Wordle and Field", "WordleField",
              "Place randomly different objects on sheet represented by an the projection on XY plane of an object, objects are placed depending on the field direction",
              "Nautilus", "Populate")
        {
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.hidden;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The flat indexes computed in SolveInstance use the item count of the first branch
            // for every branch, so branches of unequal length give wrong indexes.
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be placed, on each branch put a list of rotated objects, first object is for X direction then turn anticlockwize. SAME NUMBER ON EACH BRANCH", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Sheet", "Sheet", "A geometry that will be projected on XY plane", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Random Placement", "RndPlace", "If true, the next place is random", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Random Object", "RndObj", "if true at each step a random object is choosen on the list", GH_ParamAccess.item, true);
            
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Trys", "Trys", "Number of trys [1, 100 000 000]", GH_ParamAccess.item, 1000000);
            pManager.AddIntegerParameter("nDiv", "nDiv", "Number of pixels", GH_ParamAccess.item, 800);
            pManager.AddFieldParameter("Field", "Field", "Field used for orienting geometry", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Index", "Index", "Indexes in flattened list of objects", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "Vector", "Movement of objects, use Item class then Move to place objects", GH_ParamAccess.list);
            pManager.AddMeshParameter("Pixels", "Pixels", "Positions included in a mesh (hidden)", GH_ParamAccess.item);
            // Hides output 2, so the pixel mesh is not drawn in the viewport.
            pManager.HideParameter(2);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {


            Stopwatch stp = new Stopwatch();
            stp.Start();

            #region inputs getting
            //check input
            GH_Structure<IGH_GeometricGoo> usedMeshStructure = new GH_Structure<IGH_GeometricGoo>();
            // If the tree cannot be read, the solve ends with no outputs set.
            if(!DA.GetDataTree(0,out usedMeshStructure))
            {
                return;
            }
            DataTree<IGH_GeometricGoo> allMesh_dataTree = GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(usedMeshStructure);

            // make data tree of mesh
            DataTree<Mesh> lst_meshData = new DataTree<Mesh>();
            // Rebuilds the tree under paths {0}, {1}, … in branch order, so any original path
            // structure is replaced by sequential indexes.
            for (int i=0 ; i < allMesh_dataTree.BranchCount; i++)
            {
                for (int j = 0; j < allMesh_dataTree.Branch(i).Count; j++)
                {
                    Mesh mesh_j = null;
                    if (GH_Convert.ToMesh(allMesh_dataTree.Branch(i)[j], ref mesh_j, GH_Conversion.Both))
                    {
                        lst_meshData.Add(mesh_j, new GH_Path(i));
                    }
                    else
                    {
                        // A single item that cannot be converted aborts the whole solve with an
                        // exception instead of being skipped.
                        throw new Exception($"not possible to convert geometry to mesh in branch n°{i} and index={j}");
                    }
                }
            }
            IGH_GeometricGoo encompassing_geo = null;
            DA.GetData(1, ref encompassing_geo);
            Mesh encompassingMesh = null;
            // A sheet that does not convert to a mesh ends the solve silently with no outputs.
            if (!GH_Convert.ToMesh(encompassing_geo, ref encompassingMesh, GH_Conversion.Both))
            {
                return;
            }

            // components
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // my components
            // random placement
            bool rndPlace = true;
            int index = 2;
            // The toggle helper runs only when nothing is wired into input 2; it receives the
            // input index, the value 11 and the current default. DA.GetData then reads whatever
            // value the input holds.
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11, rndPlace);
            }
            DA.GetData(index, ref rndPlace);

            // random object
            bool rndObj = true;
            index = 3;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.ToggleButton(ref Component, ref GrasshopperDocument, index, 11, rndObj);
            }
            DA.GetData(index, ref rndObj);

            //seed
            int my_seed = 1;
            DA.GetData(4, ref my_seed);
            //ntrys
            int ntrys = 100000000;
            DA.GetData(5, ref ntrys);
            // Clamps the number of tries to [1, 100000000]; for example, 0 becomes 1 and 200000000
            // becomes 100000000.
            ntrys = Math.Min(100000000, Math.Max(1, ntrys));
            //NDiv
            int nDiv = 800;
            DA.GetData(6, ref nDiv);
            // Clamps the pixel count to [10, 2000]; for example, 5 becomes 10 and 5000 becomes
            // 2000.
            nDiv = Math.Min(2000, Math.Max(10, nDiv));

            //Field
            GH_Field field = new GH_Field();
            // A field is required; without one the solve returns with no outputs.
            if (!DA.GetData(7, ref field))
            {
                return;
            }
            #endregion

            #region intermediate calculation
            // The stopwatch is stopped, read and restarted around each stage, so each reported
            // time covers only that stage.
            stp.Stop(); TimeSpan ts = stp.Elapsed;
            String messageTime = $"Time taken for inputs h:m:s:: " + $"{ts.ToString("m\\:ss\\.fff")}";
            stp.Reset();
            stp.Start();
            // Item1 gives the translation of each placement, Item2 and Item3 give the index pair
            // for each placement, and Item4 gives the points that become the pixel mesh.
            Tuple<List<Point3d>, List<int>, List<int>, List<Point3d>, List<int>> result = Wordle.WordleNesting(lst_meshData,
                        encompassingMesh, field, ntrys, rndPlace, rndObj, seed: my_seed, nDiv: nDiv);
            stp.Stop(); ts = stp.Elapsed;
            messageTime += $"\nTime taken for calculation h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
            stp.Reset();
            stp.Start();
            #endregion

            #region output computing

            List<int> indexes = result.Item2;
            List<int> branchIndex = result.Item3;
            // Each placement becomes Item2 * geoPerBranch + Item3; with 4 meshes per branch, Item2
            // = 2 and Item3 = 1 give 2 * 4 + 1 = 9. An empty first branch would make every index
            // equal Item3.
            int geoPerBranch = lst_meshData.Branch(0).Count;
            List<int> indexesOut = new List<int>();
            for (int i = 0; i < indexes.Count; i++)
            {
                indexesOut.Add(indexes[i]*geoPerBranch + branchIndex[i]);
            }


            #endregion
            #region outputs
            // set data
            DA.SetDataList(0, indexesOut);
            // These points are translation vectors stored as points, not absolute positions.
            DA.SetDataList(1, result.Item1);
            // Only vertices are added and no faces, so the mesh serves as a point container.
            Mesh msh = new Mesh();
            msh.Vertices.AddVertices(result.Item4);
            DA.SetData(2, msh);
            #endregion
            stp.Stop(); ts = stp.Elapsed;
            messageTime += $"\nTime taken for outputs h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
            // The timing text is attached as a Blank-level message, so it is shown without marking
            // the component as a warning or an error.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, messageTime);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.WordleFieldDocument;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("AEF923B5-E0E0-4A58-84E9-40F43C2F83E7"); }
        }
    }
}

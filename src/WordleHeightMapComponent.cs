/*
 * Places geometry variants on a sheet according to a height-map mesh through
 * Wordle.WordleNestingHeightMap, but only on solves where the Calculate input is true. A
 * calculating solve converts the Objects tree to meshes, reads the options, clamps them and
 * derives a height domain. It then turns each placement into a flat index and builds translated
 * copies of the chosen geometry. The results are stored in instance fields, and every solve that
 * gets past reading Calculate writes those fields to the outputs. A non-calculating solve
 * therefore repeats the last results, or empty lists before the first calculation.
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
    public class WordleHeightMapComponent : GH_Component
    {
        /// <summary>
        /// Set from OnPingDocument at the start of each solve and passed by ref to the InputTools
        /// button helpers.
        /// </summary>
        GH_Document GrasshopperDocument;
        /// <summary>
        /// Holds this component typed as IGH_Component, so it can be passed by ref to InputTools.
        /// </summary>
        IGH_Component Component;

        /// <summary>
        /// Flattened copy of the original Objects input, in branch order, from the last
        /// calculation; the flat indexes point into this list.
        /// </summary>
        List<IGH_GeometricGoo> out_lst_geometries; 
        /// <summary>
        /// Flat indexes into out_lst_geometries, one per placement.
        /// </summary>
        List<int> out_lst_indexes;
        /// <summary>
        /// Translation for each placement, stored as a point; it stays parallel to out_lst_indexes.
        /// </summary>
        List<Point3d> out_lst_positions;

        /// <summary>
        /// One translated duplicate per placement, built from
        /// out_lst_geometries[out_lst_indexes[j]] and out_lst_positions[j].
        /// </summary>
        List<IGH_GeometricGoo> out_lst_geometriesPlaced;

        /// <summary>
        /// Timing text shown on each emitting solve; it keeps its last value between solves.
        /// </summary>
        String messageTime;

        /// <summary>
        /// Initializes a new instance of the WordleHeightMapComponent class.
        /// </summary>
        public WordleHeightMapComponent()
          : base("Wordle and Height Map", "WordleMap",
              "Place randomly different objects on sheet represented by an the projection on XY plane of an object, objects are placed depending on an height map",
              "Nautilus", "xTest")
        {
            // Starting with empty lists lets the output stage run before any calculation without
            // null outputs.
            out_lst_geometries = new List<IGH_GeometricGoo>();
            out_lst_indexes = new List<int>();
            out_lst_positions = new List<Point3d>();
            out_lst_geometriesPlaced = new List<IGH_GeometricGoo>();

            messageTime = "No calculation";
        }

        public override GH_Exposure Exposure
        {
            get
            {
                return GH_Exposure.quarternary;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be placed, on each branch put a list of rotated objects, first object is for X direction then turn anticlockwize. SAME NUMBER ON EACH BRANCH", GH_ParamAccess.tree);
            pManager.AddGeometryParameter("Sheet", "Sheet", "A geometry that will be projected on XY plane", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Random Placement", "RndPlace", "If true, the next place is random", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Random Object", "RndObj", "if true at each step a random object is choosen on the list", GH_ParamAccess.item, true);

            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Trys", "Trys", "Number of trys [1, 100 000 000]", GH_ParamAccess.item, 1000000);
            pManager.AddIntegerParameter("nDiv", "nDiv", "Number of pixels", GH_ParamAccess.item, 800);
            pManager.AddMeshParameter("Mesh Height Map", "Mesh", "Mesh representing an Height Map, only positive height is used", GH_ParamAccess.item);
            // When no domain is supplied, SolveInstance uses [0, highest Z of the height map].
            pManager.AddIntervalParameter("Interval Height", "Domain", "Domain representing the height that will be used for indexing geometry, on each point on XY plane, the tool will measure the maximum positive height of the mesh and it will be converted to an index using the domain, by default domain is ", GH_ParamAccess.item);
            pManager[8].Optional = true;
            // Defaults to false, so no placement is computed until Calculate is set to true.
            pManager.AddBooleanParameter("Calculate", "Calc", "If true calculate", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects as list", GH_ParamAccess.list);
            // Hides the source objects output, so the unplaced geometry is not drawn over the
            // result.
            pManager.HideParameter(0);
            pManager.AddIntegerParameter("Index", "Index", "Indexes in flattened list of objects", GH_ParamAccess.list);
            
            pManager.AddPointParameter("Points", "Vector", "Movement of objects, use Item class then Move to place objects", GH_ParamAccess.list);
            pManager.HideParameter(2);
            pManager.AddGeometryParameter("Result", "Result", "Objects places", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // components
            Component = this;
            GrasshopperDocument = OnPingDocument();

            Stopwatch stp = new Stopwatch();
            bool myCalculationNeeded = false;
            // my components
            // calculate button
            int index = 9;
            // When nothing is wired into Calculate (input 9), InputTools.Button is called with the
            // index and the value 11.
            if (Params.Input[index].SourceCount == 0)
            {
                InputTools.Button(ref Component, ref GrasshopperDocument, index, 11);
            }
            // If Calculate cannot be read, the solve ends before any output is set, cached or not.
            if (!DA.GetData(index, ref myCalculationNeeded))
            {
                return;
            }

            // Only a true value recomputes; a false value skips straight to writing the cached
            // fields.
            if (myCalculationNeeded)
            {
                stp.Start();

                #region inputs getting
                //check input
                GH_Structure<IGH_GeometricGoo> usedMeshStructure = new GH_Structure<IGH_GeometricGoo>();
                if (!DA.GetDataTree(0, out usedMeshStructure))
                {
                    // Early returns inside the calculation leave the cached fields as they were,
                    // but they also skip the output stage, so this solve emits nothing.
                    return;
                }
                DataTree<IGH_GeometricGoo> allMesh_dataTree = GrasshopperTools.GH_Structure_GeometricGoo_to_DataTree(usedMeshStructure);

                // make data tree of mesh
                DataTree<Mesh> lst_meshData = new DataTree<Mesh>();
                for (int i = 0; i < allMesh_dataTree.BranchCount; i++)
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
                            // A single item that cannot be converted to a mesh aborts the solve
                            // with an exception.
                            throw new Exception($"not possible to convert geometry to mesh in branch n°{i} and index={j}");
                        }
                    }
                }
                IGH_GeometricGoo encompassing_geo = null;
                DA.GetData(1, ref encompassing_geo);
                Mesh encompassingMesh = null;
                if (!GH_Convert.ToMesh(encompassing_geo, ref encompassingMesh, GH_Conversion.Both))
                {
                    return;
                }

                // my components
                // random placement
                bool rndPlace = true;
                index = 2;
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
                // Clamps tries to [1, 100000000] and pixels to [10, 2000]; for example, a pixel
                // count of 3 becomes 10.
                ntrys = Math.Min(100000000, Math.Max(1, ntrys));
                //NDiv
                int nDiv = 800;
                DA.GetData(6, ref nDiv);
                nDiv = Math.Min(2000, Math.Max(10, nDiv));

                //heightMap
                Mesh heightMap = new Mesh();
                if (!DA.GetData(7, ref heightMap))
                {
                    return;
                }
                // Uses an accurate bounding box, so zMax is the true top of the height map.
                var bbox = heightMap.GetBoundingBox(true);
                var zMax = bbox.Max.Z;
                // Only positive height is used, so a map whose highest point is at or below zero
                // cannot drive placement.
                if(zMax <= 0.0)
                {
                    messageTime += "Mesh is always above 0, not possible to make calculation";
                    return;
                }

                stp.Stop(); TimeSpan ts = stp.Elapsed;
                stp.Reset();
                // Assignment rather than appending, so the timing text restarts on each
                // calculation.
                messageTime = $"Time taken for inputs h:m:s:: " + $"{ts.ToString("m\\:ss\\.fff")}";
                //Domain
                Interval Domain = default(Interval);
                // When the optional domain is absent, a map with zMax = 12 gives the domain [0,
                // 12].
                if (!DA.GetData(8, ref Domain))
                {
                    Domain = new Interval(0, zMax);
                }
                #endregion

                #region intermediate calculation
                stp.Start();
                Tuple<List<Point3d>, List<int>, List<int>, List<Point3d>> result = Wordle.WordleNestingHeightMap(lst_meshData,
                            encompassingMesh, heightMap, Domain, ntrys, rndPlace, rndObj, seed: my_seed, nDiv: nDiv);
                stp.Stop(); ts = stp.Elapsed;
                messageTime += $"\nTime taken for calculation h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
                stp.Reset();

                #endregion

                #region output computing
                stp.Start();

                List<int> indexes = new List<int>();
                List<int> indexesOut = result.Item2;
                List<int> branchIndex = result.Item3;

                // Flat index = Item2 * geoPerBranch + Item3; with 3 items per branch, Item2 = 1
                // and Item3 = 2 give 5, which is the sixth entry of out_lst_geometries.
                int geoPerBranch = lst_meshData.Branch(0).Count;
                for (int i = 0; i < indexesOut.Count; i++)
                {
                    indexes.Add(indexesOut[i] * geoPerBranch + branchIndex[i]);
                }

                // Flattens the original goo (not the converted meshes) in the same
                // branch-then-item order, so the flat indexes select the input geometry itself.
                out_lst_geometries = new List<IGH_GeometricGoo>();
                for (int i = 0; i < allMesh_dataTree.BranchCount; i++)
                {
                    for (int j = 0; j < allMesh_dataTree.Branch(i).Count; j++)
                    {
                        out_lst_geometries.Add(allMesh_dataTree.Branch(i)[j]);
                    }
                }
                out_lst_indexes = indexes;
                out_lst_positions = result.Item1;

                out_lst_geometriesPlaced = new List<IGH_GeometricGoo>();
                for (int j=0; j < out_lst_indexes.Count; j++)
                {
                    // Duplicates before translating, so the shared entry in out_lst_geometries is
                    // not moved when the same index is placed several times.
                    var geo = out_lst_geometries[out_lst_indexes[j]].DuplicateGeometry();
                    // The point is reinterpreted as a vector; a position of (10, 5, 0) moves the
                    // copy by 10 along X and 5 along Y.
                    geo.Transform(Transform.Translation((Vector3d)out_lst_positions[j]));
                    out_lst_geometriesPlaced.Add(geo);
                }
                stp.Stop(); ts = stp.Elapsed;
                messageTime += $"\nTime taken for outputs h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
            }
            #endregion
            #region outputs
            // set data
            DA.SetDataList(0, out_lst_geometries);
            DA.SetDataList(1, out_lst_indexes);
            DA.SetDataList(2, out_lst_positions);
            DA.SetDataList(3, out_lst_geometriesPlaced);
            // Shows the timing text from the last calculation, or "No calculation" if none has run
            // yet.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, messageTime);
            #endregion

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
            get { return new Guid("03ABA9F0-9D1A-4D3D-9782-B4A931D0AAF5"); }
        }
    }
}

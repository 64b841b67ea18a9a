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

namespace Nautilus
{
    /// <summary>
    /// Places objects, repeated as needed, over the XY projection of a sheet. Outputs the chosen
    /// object indices, their moves and the covered pixel positions.
    /// </summary>
    public class WordleComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;

        /// <summary>
        /// Initializes a new instance of the WordleComponent class.
        /// </summary>
        public WordleComponent()
          : base("Wordle", "Wordle",
              "Place randomly different object on sheet represented by an the projection on XY plane of an object, object can be repeated",
              "Nautilus", "Populate")
        {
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
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be placed", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Sheet", "Sheet", "A geometry that will be projected", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Random Placement", "RndPlace", "If true, the next place is random", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Random Object", "RndObj", "if true at each step a random object is choosen on the list", GH_ParamAccess.item, true);

            
            pManager.AddIntegerParameter("Seed", "Seed", "Seed", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Trys", "Trys", "Number of trys [1, 100 000 000]", GH_ParamAccess.item, 1000000);
            pManager.AddIntegerParameter("nDiv", "nDiv", "Number of pixels", GH_ParamAccess.item, 800);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Indexes", "Index", "Indexes of objects", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "Vector", "Movement of objects", GH_ParamAccess.list);
            pManager.AddMeshParameter("Pixels", "Pixels", "Positions included in a mesh (hidden)", GH_ParamAccess.item);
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

            #region inputs
            //check input
            List<IGH_GeometricGoo> lst_Wordle = new List<IGH_GeometricGoo>();
            List<Mesh> lst_WordleMesh = new List<Mesh>();
            if(!DA.GetDataList(0, lst_Wordle))
            {
                return;
            }
            // make index list
            int[] arrIndexes = new int[lst_Wordle.Count];
            // Maps each converted mesh back to its position in Objects. For inputs [mesh, point,
            // brep] where the point fails, this holds [0, 2].
            List<int> lst_myIndexes = new List<int>();
            int current_index = 0;
            for (int j =0; j < lst_Wordle.Count; j++)
            {
                arrIndexes[j] = -1;
                Mesh c_mesh = null;
                if (GH_Convert.ToMesh(lst_Wordle[j], ref c_mesh, GH_Conversion.Both))
                {
                    arrIndexes[j] = current_index;
                    lst_myIndexes.Add(j);               
                    lst_WordleMesh.Add(c_mesh);
                    current_index++;
                }
            }
            // When no object converts to a mesh, nothing is output.
            if (lst_WordleMesh == null || lst_WordleMesh.Count == 0)
            {
                return;
            }

            IGH_GeometricGoo encompassing_geo = null;
            DA.GetData(1, ref encompassing_geo);
            Mesh encompassingMesh = null;
            // A sheet that does not convert to a mesh ends the solve with no output.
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
            // A toggle is attached only while the input is unconnected.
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
            ntrys = Math.Min(100000000, Math.Max(1, ntrys));
            //NDiv
            int nDiv = 800;
            DA.GetData(6, ref nDiv);
            // Pixel count is kept within 10 to 2000, so 5000 becomes 2000 and 0 becomes 10.
            nDiv = Math.Min(2000, Math.Max(10, nDiv));
            #endregion


            #region intermediate calculation
            // computation
            stp.Stop(); TimeSpan ts = stp.Elapsed;
            String messageTime = $"Time taken for inputs h:m:s:: " + $"{ts.ToString("m\\:ss\\.fff")}";
            // The stopwatch is reset between phases, so each reported time covers one phase only.
            stp.Reset();
            stp.Start();
            Tuple<List<Point3d>, List<int>, List<Point3d>> result = Wordle.WordleNesting(lst_WordleMesh,
                 encompassingMesh, ntrys, rndPlace, rndObj, seed: my_seed, nDiv: nDiv);

            List<int> lst_geoIndex = result.Item2;
            List <int> indexes_Return = new List<int>();
            for (int i =0; i < lst_geoIndex.Count; i++)
            {
                // Converts mesh indices back to positions in Objects: mesh index 1 in the example
                // above becomes input 2.
                indexes_Return.Add(lst_myIndexes[lst_geoIndex[i]]);
            }
            #endregion

            stp.Stop(); ts = stp.Elapsed;
            messageTime += $"\nTime taken for calculation h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
            stp.Reset();
            stp.Start();


            #region outputs
            // set data
            DA.SetDataList(0, indexes_Return);
            DA.SetDataList(1, result.Item1);
            Mesh msh = new Mesh();
            // The pixel positions are stored as a mesh of vertices only, with no faces.
            msh.Vertices.AddVertices(result.Item3);
            DA.SetData(2, msh);
            #endregion
            stp.Stop(); ts = stp.Elapsed;
            messageTime += $"\nTime taken for outputs h:m:s: : " + $"{ts.ToString("m\\:ss\\.fff")}";
            // Shows the per-phase timings as a blank-level message on the component.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, messageTime);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.WordleDocument;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("26D1899A-B899-424B-BF99-5BA1FDD79EC7"); }
        }
    }
}

/*
 * Hidden variant of the extended Kruskal maze component. It has the same name, inputs and maze
 * call as MazeAdvancedComponent, but only three outputs: path lines, wall lines and an optional
 * mesh. It is registered under its own GUID so definitions that already contain it can still be
 * opened. SolveInstance reads the inputs in registration order and may call
 * Nautilus.InputTools.DriversList when the Driver input is unwired. It then calls
 * ELDEREX.MazeTools.MakeKruzkalMazeFromMesh and sets no output for the per-edge path flags that
 * the call fills.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper;
using ELDEREX;

namespace Nautilus
{
    public class MazeAdvancedComponentObsolete : GH_Component
    {
        /// <summary>
        /// Both fields are assigned during SolveInstance right before the driver check and are
        /// handed to DriversList by reference.
        /// </summary>
        private Grasshopper.Kernel.GH_Document GrasshopperDocument;
        private IGH_Component Component;

        public MazeAdvancedComponentObsolete()
            : base(
                  "Maze Kruskal Extended",
                  "KruskalMazeEx", 
                  "Make simple maze using Kruskal algorithm",  
                  "Nautilus", 
                  "CurveOnMesh")
        { }

        /// <summary>
        /// Hidden exposure keeps it off the panel, while saved files that reference its GUID can
        /// still create it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {         
            pManager.AddMeshParameter("Mesh", "M", "Mesh that supports the Maze", GH_ParamAccess.item);

            // Index 1 is marked optional by position; when nothing is wired, the maze builder gets
            // an empty vector list.
            pManager.AddVectorParameter("Directions", "Di", "Directions on each vertice of mesh, by default X", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Directionality", "Df", "Factor fo directionality", GH_ParamAccess.item, 0.5); 
            pManager.AddIntegerParameter("Number", "N", "Number of directions stored", GH_ParamAccess.item, 1);
            // Driver must remain at input 4, because SolveInstance checks that index directly.
            pManager.AddIntegerParameter("Driver", "Dr", "Driver type, ", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Thickness", "T", "Relative thickness of wall if mesh", GH_ParamAccess.item, 0.5);
            pManager.AddNumberParameter("Height", "H", "Height of wall if Mesh", GH_ParamAccess.item, 1.0);         
            // SolveInstance sets the Mesh output only when this flag is true.
            pManager.AddBooleanParameter("OutputMesh", "B", "If True output a mesh", GH_ParamAccess.item, false);

            pManager.AddIntegerParameter("Seed", "S", "Seed used to generate random maze", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Paths", "P", "Path as a polylines", GH_ParamAccess.list);
            pManager.AddLineParameter("Walls", "W", "Walls as a polylines", GH_ParamAccess.list);
            // The mesh is output 2 here, not 3, because this variant has no edge-flag output;
            // existing wires depend on this layout.
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int licenceLevel = ELDEREX.SingletonLicence.Instance.GetLicenceLevel();
            // A licence level below 1 produces an error message, but the solve continues and still
            // builds the maze.
            if (licenceLevel < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            // Inputs
            // 1. Mesh
            Mesh mesh = null;
            // Without a mesh there is nothing to build on, so the solve returns and sets no
            // output.
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }

            List<Vector3d> vectors = new List<Vector3d>();
            // Its return value is ignored, so an unwired input simply leaves the list empty.
            DA.GetDataList(1, vectors);


            double directionality = 0.5;
            DA.GetData(2, ref directionality);

            int nd = 1;
            DA.GetData(3, ref nd);

            // The component and document are captured first because DriversList needs both passed
            // by reference.
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int driverIndex = 4;
            // DriversList runs only when no source is connected to the Driver input, and receives
            // that index together with 11f.
            if (Component.Params.Input[driverIndex].SourceCount == 0)
            {
                Nautilus.InputTools.DriversList(ref Component, ref GrasshopperDocument, driverIndex, 11f);
            }
            int driverType = 0;
            // When nothing is read, driverType keeps 0, the same as the registered default.
            DA.GetData(4, ref driverType);

            double thickness = 1.0;
            DA.GetData(5, ref thickness);

            double height = 1.0;
            DA.GetData(6, ref height);

            bool isOutputMesh = false;
            DA.GetData(7, ref isOutputMesh);

            int iseed = 1;
            DA.GetData(8, ref iseed);

            List<Line> lst_paths = null, lst_walls = null;
            List<Point3d> lst_origins = null;
            DataTree<int> vertexOriginIndices = null, vertexDestinyIndices = null;
            List<Vector3d> lst_vectors = null;
            Point3d originMaze = default(Point3d);
            Mesh newMesh = null;
            bool[] isEdgePath = null;
            // The ref arguments take walls before paths, the opposite of the output order below,
            // so keep the two names straight when editing.
            ELDEREX.MazeTools.MakeKruzkalMazeFromMesh(mesh, 
                                                    iseed, 
                                                    vectors, 
                                                    directionality, 
                                                    nd, 
                                                    driverType, 
                                                    thickness, 
                                                    height, 
                                                    isOutputMesh, 
                                                    ref lst_walls, 
                                                    ref lst_paths, 
                                                    ref lst_origins, 
                                                    ref vertexOriginIndices, 
                                                    ref vertexDestinyIndices, 
                                                    ref lst_vectors, 
                                                    ref originMaze, 
                                                    ref newMesh,
                                                    ref isEdgePath);

            // the path 
            DA.SetDataList(0, lst_paths); 
            DA.SetDataList(1, lst_walls);
            // When this is false, output 2 stays empty even if newMesh was produced.
            if (isOutputMesh == true)
            {
                DA.SetData(2, newMesh);
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.MazeAdvancedComponent;
            }
        }

        public override Guid ComponentGuid
        {
            // A distinct GUID from MazeAdvancedComponent lets both classes coexist under the same
            // display name.
            get { return new Guid("BAE53D8D-1F5E-403E-B200-41E59FB81128"); }
        }
    }
}

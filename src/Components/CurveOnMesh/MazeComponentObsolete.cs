/*
 * Hidden two-output variant of the Kruskal maze component. It builds ELDEREX.MazeKruskal from a
 * mesh and a seed and outputs only its path lines and wall lines, under its own GUID, so files
 * that contain it can still be opened.
 */
using Grasshopper.Kernel;
using System;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class MazeComponentObsolete : GH_Component
    {
        public MazeComponentObsolete()
            : base(
                  "Kruskal Maze",
                  "KruskalMaze", 
                  "Make simple perfect maze using Kruskal algorithm",  
                  "Nautilus", 
                  "CurveOnMesh")
        { }

        /// <summary>
        /// Hidden exposure keeps it off the panel while its GUID stays loadable.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh that supports the Maze", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Seed", "S", "Seed used to generate random maze", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Paths", "P", "Path as a polylines", GH_ParamAccess.list);
            // With no edge-flag output, only GetPaths and GetWalls are read in SolveInstance.
            pManager.AddLineParameter("Walls", "W", "Walls as a polylines", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            // Inputs
            // 1. Mesh
            Mesh mesh = null;
            // Without a mesh the solve returns and sets no output.
            if (!DA.GetData(0, ref mesh))
            {
                return;
            }
            // 2. Seed
            int seed = 1;
            // The seed stays 1 when nothing is read, the same as the registered default.
            DA.GetData(1, ref seed);

            // Main part
            ELDEREX.MazeKruskal maze = new ELDEREX.MazeKruskal(mesh, seed);
            // the path 
            DA.SetDataList(0, maze.GetPaths()); 
            // Walls come from the same maze instance as the paths set just before.
            DA.SetDataList(1, maze.GetWalls());
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.MazeComponent;
            }
        }

        public override Guid ComponentGuid
        {
            // This GUID is distinct from MazeComponent's, so both can exist under the same name.
            get { return new Guid("95391377-8BB8-44D1-8D5F-2E1C834E09E9"); }
        }
    }
}

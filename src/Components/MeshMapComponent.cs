/*
 * Maps points lying near one mesh onto a second mesh with the same vertex and face counts, keeping
 * the input tree structure. SolveInstance checks the counts, converts the point tree to a
 * DataTree, builds one MeshPingPong from the two meshes and calls GetPointsFromTo on each branch
 * with the search distance and project flag. Results go under the same path as their source
 * branch. Any Point3d.Unset in the output raises a remark rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Grasshopper.Kernel.Data;

namespace Nautilus
{
    public class MeshMapComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the MeshMapComponent class.
        /// </summary>
        public MeshMapComponent()
          : base("Mesh Map", "MeshMap3d",
              "Map points from one triangular mesh to another triangular mesh havaing the same topology, same as MeshMap from Kangaroo but take also the height of the point",
              "Nautilus", "Mesh")
        { }
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh From", "Mfrom", "Mesh to map from", GH_ParamAccess.item);
            pManager.AddMeshParameter("Mesh To", "Mto", "Mesh to map to", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "PtFrom", "Points that are near the Mesh From", GH_ParamAccess.tree);
            pManager.AddNumberParameter("Distance", "D", "MAximum search distance", GH_ParamAccess.item, 10);
            pManager.AddBooleanParameter("Project", "P", "If true points will be projected on the mesh, so the tool will be like MeshMap from Kangaroo", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Points To", "PtTo", "Cut Meshes", GH_ParamAccess.tree);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh meshFrom = null;
            if (!DA.GetData("Mesh From", ref meshFrom)) { return; }
            Mesh meshTo = null;
            if (!DA.GetData("Mesh To", ref meshTo)) { return; }
            // Only the counts are compared; two meshes with equal counts but different face
            // connectivity pass this check.
            if (meshTo.Vertices.Count != meshFrom.Vertices.Count || meshTo.Faces.Count != meshFrom.Faces.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Meshes MUST have the same topology, same number of vertices and same number of faces");
                return;
            }
            GH_Structure<GH_Point> pointsFrom;
            if (!DA.GetDataTree("Points", out pointsFrom)) { return; }

            double distance = 10;
            DA.GetData("Distance", ref distance);

            bool project = false;
            DA.GetData("Project", ref project);

            // Built once before the loop and reused for every branch.
            MeshPingPong ping = new MeshPingPong(meshFrom, meshTo);
            var listPointsFrom = GrasshopperTools.GH_Structure_Point_to_DataTree (pointsFrom);
            DataTree<Point3d> dataOut = new DataTree<Point3d>();
            bool isUnset = false;
            for (int i = 0; i < listPointsFrom.BranchCount; i++)
            {
                // Each branch is mapped as a whole and added under its original path, so input
                // branch {0;2} comes out as {0;2}.
                var list = ping.GetPointsFromTo(listPointsFrom.Branch (i), distance, project);
                dataOut.AddRange(list, listPointsFrom.Path (i));
                // This scan only decides whether to show the remark; unset points stay in the
                // output.
                foreach (Point3d point in list)
                    if (point == Point3d.Unset) 
                    {
                        isUnset = true;
                        // Exits only this branch's scan; the outer loop goes on mapping the
                        // remaining branches.
                        break;
                    }
            }
            // Issued as a remark, so the tree is still output with its unset points in place.
            if (isUnset)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Some points are undefined, they must be too far from the Mesh From");
            DA.SetDataTree("Points To", dataOut);

        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MeshMapComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("01128DC4-A9C0-4B8F-A135-473B6C6C550C"); }
        }
    }
}

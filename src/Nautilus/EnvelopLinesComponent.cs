/*
 * Builds meshes around a network of lines given as points plus two integer topology trees.
 * SolveInstance reads the inputs in order and normalises them: it fills missing normals from a
 * best-fit plane, repeats the last normal and width until each point has one, and clamps the
 * section count, striction and fan count. It then passes everything to MeshTools.EnvelopLines and
 * outputs the returned mesh tree unchanged. Width is the only input whose absence ends the solve
 * with an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ELDEREX;

namespace Nautilus
{
    public class EnvelopLinesComponent : GH_Component
    {
        public EnvelopLinesComponent()
            : base("Envelop Lines", "EnvelopLines",
                  "Envelop lines network with meshes",
                  "Nautilus", "Tree")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("LinePoints", "LP", "Line Points Topology", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("PointPoints", "PP", "Point Points topology", GH_ParamAccess.tree);
            pManager.AddVectorParameter("Normals", "N", "Normal at Points", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Widths", "W", "Widths at Points", GH_ParamAccess.list);
            pManager.AddIntegerParameter("SectionsNumber", "SN", "Number of sections (>= 2)", GH_ParamAccess.item, 2);
            pManager.AddNumberParameter("Strictions", "St", "Striction", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("LatCoord", "LC", "Lateral coordinate", GH_ParamAccess.list);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("HeCoord", "HC", "Height coordinate", GH_ParamAccess.list);
            pManager[8].Optional = true;
            pManager.AddIntegerParameter("nFans", "nF", "Number of fans at the end (>= 2)", GH_ParamAccess.item, 2);
            pManager.AddBooleanParameter("zBool", "Z", "If true the mesh is not flat", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The licence check only adds a warning, and the solve carries on either way.
            if (ELDEREX.SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Licence < 1 => Component will output partial results");
            }
            //Data
            List<Point3d> points = new List<Point3d>();
            if (!DA.GetDataList(0, points)) { return; }

            GH_Structure<GH_Integer> branchPointsGH;
            if (!DA.GetDataTree(1, out branchPointsGH)) { return; }
            // The GH_Structure of wrapped integers is converted to a plain DataTree<int> because
            // that is the form passed to EnvelopLines; the second topology tree below is converted
            // the same way.
            DataTree<int> branchPoints = ELDEREX.GrasshopperTools.GH_Structure_Int_to_DataTree(branchPointsGH, false);

            GH_Structure<GH_Integer> pointBranchesGH;
            if (!DA.GetDataTree(2, out pointBranchesGH)) { return; }
            DataTree<int> pointBranches = ELDEREX.GrasshopperTools.GH_Structure_Int_to_DataTree(pointBranchesGH, false);

            List<Vector3d> normals = new List<Vector3d>();
            DA.GetDataList(3, normals);
            // With no normal input, one normal is derived: the normal of the plane fitted through
            // all points, or the world Z axis if the fit fails. The padding below then copies it
            // to every point.
            if(normals.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No normal provided, normal calculated with mean plane through points");
                if(Plane.FitPlaneToPoints(points, out Plane planeOut) == PlaneFitResult.Failure)
                {
                    normals.Add(Vector3d.ZAxis);
                }else
                {
                    normals.Add(planeOut.Normal);
                }
            }

            // Pads with the last supplied normal so there is at least one per point. For example,
            // 2 normals for 5 points adds 3 copies of normals[1]. Normals beyond the point count
            // are kept.
            if (normals.Count < points.Count)
            {
                int last = normals.Count - 1;
                for (int i = normals.Count; i <= points.Count - 1; i++)
                {
                    normals.Add(normals[last]);
                }
            }
            

            List<double> widths = new List<double>();
            DA.GetDataList(4, widths);
            // Unlike normals, widths have no fallback, so an empty list stops the solve before any
            // meshing.
            if (widths.Count < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "You must provide at minimum one width");
                return;
            }
            // Same padding as for normals: the last width is repeated up to the point count, so a
            // single width applies to every point.
            if (widths.Count < points.Count)
            {
                int last = widths.Count - 1;
                for (int i = widths.Count; i <= points.Count - 1; i++)
                {
                    widths.Add(widths[last]);
                }
            }

            int numberOfSections = 2;
            DA.GetData(5, ref numberOfSections);
            // Values below 2 are raised to 2 with a remark; for example, 1 becomes 2.
            if(numberOfSections < 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No or not enough NumberOfSections, default = 2");
                numberOfSections = 2;
            }

            double striction = 0.0;
            DA.GetData(6, ref striction);
            // Striction is clamped to [-3, 3]; for example, 5.0 becomes 3.0 and -4.0 becomes -3.0.
            if (striction <= -3.0) { striction = -3.0; };
            if (striction >= 3.0) { striction = 3.0; };

            List<double> xCoords = new List<double>();
            DA.GetDataList(7, xCoords);

            List<double> zCoords = new List<double>();
            DA.GetDataList(8, zCoords);

            // Only a remark is raised here. xCoords and zCoords are passed on as they are, even
            // when empty or of unequal length.
            if(xCoords.Count < 2 || zCoords.Count < 2 || xCoords.Count != zCoords.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No points for sections provided, by default an arc is created with 6 points");
            }

            // The local fallback of 4 is replaced by the registered default of 2 whenever the
            // input yields a value. Anything below 2 is raised to 2 without a message.
            int numberFans = 4;
            DA.GetData(9, ref numberFans);
            if(numberFans < 2)
            {
                numberFans = 2;
            }

            bool zBool = true;
            DA.GetData(10, ref zBool);

            //Solve
            DataTree<Mesh> meshesTree = MeshTools.EnvelopLines(points, branchPoints, pointBranches, normals, widths, numberOfSections, striction, xCoords, zCoords, numberFans, zBool);

            //Output
            DA.SetDataTree(0, meshesTree);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.EnvelopLinesComponent;
            }
        }

        public override Guid ComponentGuid => new Guid("4D380B05-3321-41D1-9AEE-3E2DDD063076");
    }
}

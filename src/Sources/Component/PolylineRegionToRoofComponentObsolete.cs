/*
 * Converts trees of planar curves into roof breps with ELDEREX.Roof.SandDunePolylines, writing the
 * results of each input branch to that branch's path. InputTools helpers are attached to the angle
 * and roof-type inputs when they are unwired, and the angle is converted to radians when its
 * parameter uses degrees. Branches run in parallel and append to one shared output tree under a
 * lock.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ELDEREX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Nautilus
{
    public class PolylineRegionToRoofComponentObsolete : GH_Component
    {
        Grasshopper.Kernel.GH_Document GrasshopperDocument;
        IGH_Component Component;
        public PolylineRegionToRoofComponentObsolete()
          : base("Polyline Region To Roof ", "RegionToRoof",
              "Transform a planar polyline region to a roof",
              "Nautilus", "Surface")
        {
        }
        /// <summary>
        /// Hidden exposure keeps this component off the toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Planar curves", GH_ParamAccess.tree);
            pManager.AddAngleParameter("Angle of Roof", "A", "Angle [-85°, 85°]", GH_ParamAccess.item, 0.7853975);
            pManager.AddIntegerParameter("Roof type", "R", "", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used to transform curbe to polyline", GH_ParamAccess.item, 0.1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Roof", "R", "Roof as Brep", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Curve> curves;
            if (!DA.GetDataTree(0, out curves))
                return;
            DataTree<Rhino.Geometry.Curve> dt_curves = GrasshopperTools.GH_Structure_Curve_to_DataTree(curves);

            Component = this;
            GrasshopperDocument = OnPingDocument();

            // When the angle input has no source, a slider is added through InputTools and the
            // parameter is then marked as using degrees.
            int index = 1;
            Boolean inputUseDegree = false; 
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, index, 11, -85, 85, 1, 45);
                inputUseDegree = true;
            }
            double angleOfRoof = 0.1;
            DA.GetData(1, ref angleOfRoof);
            Grasshopper.Kernel.Parameters.Param_Number angle = Component.Params.Input[1] as Grasshopper.Kernel.Parameters.Param_Number;

            if (inputUseDegree)
            { 
                angle.UseDegrees = true;
            }
            // Degree values are turned into radians; for example 45 becomes about 0.785.
            if (angle.UseDegrees)
            {
                angleOfRoof = Rhino.RhinoMath.ToRadians(angleOfRoof);

            }

            index = 2;
            if (Component.Params.Input[index].SourceCount == 0)
            {
                InputTools.SelectRoofType(ref Component, ref GrasshopperDocument, index, 11);
            }
            int roofType = 0;
            DA.GetData(2, ref roofType);

            double tolerance = 0.1;
            DA.GetData(3, ref tolerance);


            // Both flags are passed unchanged to every SandDunePolylines call.
            Boolean MergeCoplanarFaces = true;
            Boolean parallel = true;

            GH_Structure<GH_Brep> gh_breps = new GH_Structure<GH_Brep>();
            object brepsLock = new object();
            // Each branch is an independent iteration; the only shared state is gh_breps.
            System.Threading.Tasks.Parallel.For(0, dt_curves.BranchCount, branchIndex =>
            {
                // The same tolerance is given for both tolerance arguments.
                var convert = PrintTools.SortCurvesToPolyline3D(dt_curves.Branch(branchIndex), tolerance, tolerance);

                // With more than one polyline group, each group gets its own roof call. Otherwise
                // the branch's curves are passed directly.
                if (convert.Item1.Count > 1)
                {
                    foreach (List<Rhino.Geometry.Polyline> polylines in convert.Item1)
                    {
                        foreach (Rhino.Geometry.Brep roof in ELDEREX.Roof.SandDunePolylines(polylines, roofType, tolerance, angleOfRoof, MergeCoplanarFaces, parallel))
                        {
                            // Appends from different threads are serialized on brepsLock, because
                            // all branches write into the one tree.
                            lock (brepsLock)
                            {
                                gh_breps.Append(new GH_Brep(roof), dt_curves.Path(branchIndex));
                            }
                        }
                    }
                }
                else
                {
                    // All roofs from either path land on the input branch's own path, so groups
                    // from one branch share an output branch.
                    foreach (Rhino.Geometry.Brep roof in ELDEREX.Roof.SandDunePolylines(dt_curves.Branch(branchIndex), roofType, tolerance, angleOfRoof, MergeCoplanarFaces, parallel))
                    {
                        lock (brepsLock)
                        {
                            gh_breps.Append(new GH_Brep(roof), dt_curves.Path(branchIndex));
                        }
                    }
                }
            }
            );

            DA.SetDataTree(0, gh_breps);

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.RegionToRoof;

        public override Guid ComponentGuid
        {
            get { return new Guid("41C016F9-2088-450E-AC16-5CEE3B864C7A"); }
        }
    }
}

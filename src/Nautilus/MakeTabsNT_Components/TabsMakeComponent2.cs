/*
 * Grasshopper component that cuts finger joints into closed planar polylines and previews the
 * result as coloured sheets of the joint object's thickness. The solve casts a finger-joint object
 * to TabsAbstract, optionally reorients the curves, and runs the polygon tabbing routine. It then
 * extrudes each closed tabbed contour into a capped Brep for output and into face and side meshes
 * for display. Those meshes, their colours and a growing bounding box live in fields that are
 * cleared and refilled on every solve, then read by ClippingBox and DrawViewportMeshes.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using ELDEREX;
using Grasshopper.Kernel.Data;
using ELDEREX.MakeSlice;
using System.Drawing;

namespace Nautilus
{
    public class TabsMake2Component : GH_Component
    {
        public TabsMake2Component()
          : base("Make Finger Joint 2", "FingerJoint2",
              "Make Finger Joint on polygon described by closed planar polylines ",
              "Nautilus", "Make")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curves as closed planar polylines", GH_ParamAccess.list);
            pManager.AddGenericParameter("FingerObject", "Finger", "Instance of a Finger Joint object (Regular, Two Fingers or Bits Coded)", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Boolean", "B", "If true, calculate unions of curves", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Clipper", "C", "If true, use clipper instead use Rhino", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("AddCutters", "A", "If true, add lateral cutters", GH_ParamAccess.item, true);
             
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance used Clipper, divided by 10 for Rhino", GH_ParamAccess.item, 0.01);
            
            // Given how the solve tests this value, anything above 2 acts like 1 and anything
            // below 1 acts like 0.
            pManager.AddIntegerParameter("Orient", "O", "If 0 curves orientation is not changed, if 1 consistant orientation, if 2 consistant orientation flipped", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Corner", "Corner", "If true will add a tab in 90° Cubic Corner ", GH_ParamAccess.item, false);

            // These are the bounds for the random colour channels; the solve clamps them to 0–255
            // and swaps them if they are reversed.
            pManager.AddIntegerParameter("MinRGB", "MinRGB", "", GH_ParamAccess.item, 30);
            pManager.AddIntegerParameter("MaxRGB", "MaxRGB", "", GH_ParamAccess.item, 230);
            pManager.AddNumberParameter("Coeff", "Coeff", "Coeff to darken the side of the objects", GH_ParamAccess.item, 0.5);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Contours", "C", "Contours for a face in each branch", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Negative", "N", "Negative curves (for cutting)", GH_ParamAccess.tree);
            pManager.AddPlaneParameter("Planes", "P", "Plane for a face in each branch", GH_ParamAccess.tree);
            pManager.AddBrepParameter("Breps", "B", "3d objects as brep", GH_ParamAccess.list);

            Params.HideParameter(0);
            Params.HideParameter(1);
            Params.HideParameter(2);
            Params.HideParameter(3);
        }

        /// <summary>
        /// _previewMeshes and _previewColors are parallel lists. Every add pushes one of each, and
        /// DrawViewportMeshes pairs them by index.
        /// </summary>
        private List<Mesh> _previewMeshes = new List<Mesh>();
        private List<Mesh> _previewMeshesSides = new List<Mesh>();

        private List<Color> _previewColors = new List<Color>();
        private List<Color> _previewColorsSides = new List<Color>();

        /// <summary>
        /// This box grows with every preview mesh, and ClippingBox returns it so the viewport does
        /// not clip the preview.
        /// </summary>
        private BoundingBox _previewBounds = BoundingBox.Empty;

        /// <summary>
        /// These three keep the last solve's clamped values; each solve overwrites them from inputs
        /// 8 to 10, whose defaults are 30, 230 and 0.5.
        /// </summary>
        int minRGB = 30;
        int maxRGB = 230;
        double coeff = 0.5;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
           // Clearing first means a solve that returns early leaves an empty preview instead of
           // stale meshes.
           _previewMeshes.Clear();
            _previewColors.Clear();
            _previewMeshesSides.Clear();
            _previewColorsSides.Clear();
            _previewBounds = BoundingBox.Empty;

            var curves = new List<Curve>();
            if (!DA.GetDataList(0, curves)) return;
            
            TabsAbstract curve_factory = null;
            IGH_Goo tabsObject = null; 
            // curve_factory stays null if the input is missing or cannot be cast. The tabbing call
            // still receives it, but Breps and preview are then skipped.
            if (DA.GetData(1, ref tabsObject))
            {

                // Attempt to cast to TabsAbstract
                TabsAbstract T = null;
                if (tabsObject != null && tabsObject.CastTo(out T))
                {
                    curve_factory = T;



                }
               
            }

            bool boolean = true;
            DA.GetData(2, ref boolean);

            bool use_rhino_intersection = true;

            bool clipper = true; DA.GetData(3, ref clipper);

            bool lateral = true; DA.GetData(4, ref lateral);
           
            double tol = 0.01; DA.GetData(5, ref tol);

            int orient = 0; DA.GetData(6, ref orient);

            bool corner = false; DA.GetData(7, ref corner);

            DA.GetData(8, ref minRGB);
            // Values are clamped first and swapped afterwards, e.g. inputs 250 and 20 end up as
            // min 20 and max 250.
            minRGB = Math.Min(Math.Max(minRGB, 0), 255);

            DA.GetData(9, ref maxRGB);
            maxRGB = Math.Min(Math.Max(maxRGB, 0), 255);

            if (maxRGB < minRGB)
            {
                int temp = maxRGB; maxRGB = minRGB; minRGB = temp;
            }

            DA.GetData(10, ref coeff);

            // Limiting coeff to [0, 1] means a side channel is never brighter than the value drawn
            // for it.
            coeff = Math.Min(Math.Max(coeff, 0.0), 1.0);




            // The polygon tolerance is tol divided by 100, e.g. 0.01 becomes 0.0001; the undivided
            // tol goes to orientation and tabbing.
            var polygon = new PlanarPolygonWithTabs(curves, tol / 100);

            // For orient 1 or more, the curves are reoriented consistently and the polygon built
            // above is replaced. For orient 2, each result is also reversed in place first.
            if (orient > 0)
            {
                var polies = CurveTools.OrientPolylinesConsistently(curves, tol);
                var orientedCurves = new List<Curve>();
                foreach (var crv in polies)
                {
                    if (orient == 2)
                    {
                        crv.Reverse();
                    }

                    orientedCurves.Add(crv);
                }

                polygon = new PlanarPolygonWithTabs(orientedCurves, tol / 100);
            }


            Tuple<DataTree<Curve>, DataTree<Plane>, DataTree<Curve>> tabbed = null;

            if (use_rhino_intersection)
            {
                tabbed = polygon.GetTabedUsingUnion(curve_factory, tol, clipper, lateral, boolean, corner);
            }
            else
            {
               tabbed = polygon.GetTabed(curve_factory, tol, clipper, boolean);
            }

            // The tuple slots map to outputs as follows: Item1 contours go to output 0, Item2
            // planes to output 2, and Item3 cutters to output 1.
            DA.SetDataTree(0, tabbed.Item1);
            DA.SetDataTree(2, tabbed.Item2);
            DA.SetDataTree(1, tabbed.Item3);

            var objects = new List<Brep>();

            if (curve_factory != null && tabbed.Item1 != null && tabbed.Item2 != null)
            {
                double thickness = curve_factory.Thickness;
                // This document tolerance is used for planar Brep creation, with 0.001 as the
                // fallback when no document is open.
                double t = (RhinoDoc.ActiveDoc != null) ? RhinoDoc.ActiveDoc.ModelAbsoluteTolerance : 0.001;

                // The fixed seed gives every branch the same colour on each recompute, as long as
                // the branch count and order stay the same.
                Random R = new Random(1337);

                for (int c = 0; c < tabbed.Item1.Branches.Count; c++)
                {
                    var polylineList = tabbed.Item1.Branches[c];

                    // A branch is skipped when its plane branch is missing or empty, since the top
                    // face uses that branch's first plane.
                    var planeList = (c < tabbed.Item2.Branches.Count)? tabbed.Item2.Branches[c] : null;

                    if (polylineList == null || polylineList.Count == 0) continue;
                    if (planeList == null || planeList.Count == 0) continue;

                    // Random.Next excludes its upper bound, so each channel falls in [minRGB,
                    // maxRGB); when both bounds are equal, the channel is simply minRGB.
                    var r = R.Next(minRGB, maxRGB);
                    var g = R.Next(minRGB, maxRGB);
                    var b = R.Next(minRGB, maxRGB);

                    // Side channels come from separate draws scaled by coeff, e.g. 0.5 × 200 gives
                    // 100, so they share only the range with the face colour.
                    var r2 = (int)(coeff * R.Next(minRGB, maxRGB));
                    var g2 = (int)(coeff * R.Next(minRGB, maxRGB));
                    var b2 = (int)(coeff * R.Next(minRGB, maxRGB));

                    Color faceColor = Color.FromArgb(255, r, g, b);
                    Color sideColor = Color.FromArgb(255, r2, g2, b2);

                    foreach (var poly in polylineList)
                    {
                        if (poly == null || !poly.IsClosed) continue;

                        // This capped extrusion is the solid sent to the Breps output; a null
                        // extrusion is simply left out.
                        var BrepExtruded = Extrusion.Create(poly, thickness, true)?.ToBrep();

                        if (BrepExtruded != null) objects.Add(BrepExtruded);
                        

                        var planarBreps = Brep.CreatePlanarBreps(poly, t);
                        // The uncapped extrusion gives only the side walls. The preview also needs
                        // the planar face, so both must succeed before any preview mesh is added.
                        var side = Extrusion.Create(poly, thickness, false);

                        if (planarBreps != null && planarBreps.Length > 0 && side!=null)
                        {
                             var sides = Mesh.CreateFromBrep(side.ToBrep(), MeshingParameters.FastRenderMesh);

                            if (sides != null)
                            {
                                foreach (var m in sides)
                                {
                                    _previewMeshes.Add(m);
                                    _previewColors.Add(sideColor);
                                    _previewBounds.Union(m.GetBoundingBox(true));
                                }
                            }
                            

                               
                            // Only the first planar Brep is meshed, and it serves as the bottom
                            // face.
                            var br = planarBreps[0];
                            var meshes = Mesh.CreateFromBrep(br, MeshingParameters.FastRenderMesh);
                            if (meshes != null)
                            {
                                foreach (var m in meshes)
                                {
                                    _previewMeshes.Add(m);
                                    _previewColors.Add(faceColor);
                                    _previewBounds.Union(m.GetBoundingBox(true));
                                }
                            }

                            var br_duplicated = br.DuplicateBrep();

                            // The copy becomes the top face, moved by the thickness along the
                            // branch's first plane Z axis, so every curve in a branch is offset in
                            // the same direction.
                            br_duplicated.Transform(Transform.Translation(planeList[0].ZAxis * thickness));

                            var meshes_2 = Mesh.CreateFromBrep(br_duplicated, MeshingParameters.FastRenderMesh);
                            if (meshes_2 != null)
                            {
                                foreach (var m in meshes_2)
                                {
                                    _previewMeshes.Add(m);
                                    _previewColors.Add(faceColor);
                                    _previewBounds.Union(m.GetBoundingBox(true));
                                }
                            }

                        }
                    }
                  
                }
            }

            
            DA.SetDataList(3, objects);
        }

        /// <summary>
        /// Returning the accumulated bounds lets the viewport fit the preview meshes; after a solve
        /// that returned early, this box is empty.
        /// </summary>
        public override BoundingBox ClippingBox  // for preview purpose
        {
            get
            {
                return _previewBounds;
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args) // for preview purpose
        {
            // Nothing is drawn while the component is locked or its preview is hidden.
            if (this.Locked || this.Hidden) return;

            for (int i = 0; i < _previewMeshes.Count; i++)
            {
                var clr = _previewColors[i];

                // A new material is built for each mesh from its paired colour.
                var material = new Rhino.Display.DisplayMaterial(clr);

                args.Display.DrawMeshShaded(_previewMeshes[i], material);
            }
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.tabs_Make2;

        public override Guid ComponentGuid => new Guid("699F716C-EFB0-4FAC-8FB3-F14193030C50");
    }
}

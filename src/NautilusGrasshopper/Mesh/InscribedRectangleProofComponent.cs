/*
 * Grasshopper component that takes a closed planar curve, a distance-type code, a Minkowski power
 * and a division count, and hands them to ELDEREX.InscribedRectangle. It picks a distance delegate
 * by switching on the code. It then fills the four outputs from that one object: the up, down and
 * both-side meshes and the curve plane. Each solve stores the component and its document in
 * fields, so they can be passed by reference to InputTools helpers when inputs 1 or 2 have nothing
 * wired.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

namespace Nautilus
{
    public class MeshFromInscribedRectangleProofComponent : GH_Component
    {
        /// <summary>
        /// Refilled at the start of every solve from OnPingDocument. It is kept as a field so it
        /// can be passed by ref to the InputTools helpers.
        /// </summary>
        GH_Document GrasshopperDocument;
        /// <summary>
        /// Set to this on every solve. It is typed as IGH_Component because the helpers take that
        /// interface by ref.
        /// </summary>
        IGH_Component Component;
        public MeshFromInscribedRectangleProofComponent()
          : base("Mesh From Inscribed Rectangle Proof", "InsRect",
              "Generate a mesh based on the proof of Inscribed rectangle from a planar closed Curve, " +
              "3Blue1Brown https://www.youtube.com/watch?v=IQqtsm-bBRU, " +
              "David Rutten initial script https://www.grasshopper3d.com/photo/inscribed-rectangle-proof?context=latest and " +
              "mine https://www.grasshopper3d.com/forum/topics/inscribed-rectangle-proof-samples-examples",
              "Nautilus", "Mesh") { }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("PlanarCurve", "C", "Planar Curve (but could be slightly not planar", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Distance Type", "DistType", "Radius of the disk (0 = Euclidian, ...)", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Power", "Pow", "Power for Minkowski distance, > 0, 2 by default", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Divisions", "nDiv", "Number of division of the curve > 10", GH_ParamAccess.item, 100);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Top Mesh", "Top M", "Top Mesh (hidden)", GH_ParamAccess.item);
            pManager.AddMeshParameter("Down Mesh", "Down M", "Down Mesh (hidden)", GH_ParamAccess.item);
            pManager.AddMeshParameter("Both Side Mesh", "BothM", "Both Side Mesh", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Plane", "Pln", "Plane used (hidden)", GH_ParamAccess.item);
            // Hides the preview of outputs 1 to 3 (down mesh, both-side mesh, plane), so only
            // output 0 draws in the viewport by default.
            pManager.HideParameter(1);
            pManager.HideParameter(2);
            pManager.HideParameter(3);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = this.OnPingDocument();
            // Without a curve the solve ends and no output is set.
            Rhino.Geometry.Curve curve = null; if (!DA.GetData(0, ref curve)) { return; }
            // The InputTools helper for input 1 is called only while nothing is wired into that
            // input.
            if (Component.Params.Input[1].SourceCount == 0)
            {
                InputTools.DistanceType(ref Component, ref GrasshopperDocument, 1, 11);
            }
            int i = 0; DA.GetData(1, ref i);
            // The raw integer is cast with no range check. A value that matches none of the four
            // cases below keeps the Euclidean delegate set before the switch.
            ELDEREX.DistanceType distanceType = (ELDEREX.DistanceType)i;

            // Euclidean is the fallback, because the switch has no default branch.
            ELDEREX.DistanceFunction distanceFunction = ELDEREX.DistanceDelegate.Euclidean;
            switch (distanceType)
            {
                case (ELDEREX.DistanceType.Euclidean):
                    distanceFunction = ELDEREX.DistanceDelegate.Euclidean;
                    break;
                case (ELDEREX.DistanceType.Manhattan):
                    distanceFunction = ELDEREX.DistanceDelegate.Manhattan;
                    break;
                case (ELDEREX.DistanceType.Chebyshev):
                    distanceFunction = ELDEREX.DistanceDelegate.Chebyshev;
                    break;
                // The power read below goes to InscribedRectangle for every distance type, not
                // only this one.
                case (ELDEREX.DistanceType.Minkowski):
                    distanceFunction = ELDEREX.DistanceDelegate.Minkowski;
                    break;
            }

            if (Component.Params.Input[2].SourceCount == 0)
            {
                InputTools.Slider(ref Component, ref GrasshopperDocument, 2, 11, 0.1, 10, 1, 2);
            }
            // 2.0 survives only if GetData fails. The input has a registered default, so the wired
            // value or that default normally overwrites it.
            double minkowskiPower = 2.0;
            DA.GetData(2, ref minkowskiPower);
            // nDiv is passed on as read; no lower bound is enforced here.
            int nDiv = 100; DA.GetData(3, ref nDiv);

            // All four outputs are read from this single instance, built fresh on each solve.
            ELDEREX.InscribedRectangle inscribedRectangle = new ELDEREX.InscribedRectangle(curve, nDiv, distanceFunction, minkowskiPower);
            DA.SetData(0, inscribedRectangle.GetMeshUp());
            DA.SetData(1, inscribedRectangle.GetMeshDown());
            DA.SetData(2, inscribedRectangle.GetMeshBothSides());
            DA.SetData(3, inscribedRectangle.CurvePlane);
        }

        protected override System.Drawing.Bitmap Icon => Nautilus.Properties.Resources.InscribedRectangleProof;
        public override Guid ComponentGuid => new Guid("8738301B-51BD-4E32-8F5D-37D60B57040D");
    }
}

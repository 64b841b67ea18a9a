/*
 * Traces curves on a mesh along a sampled Grasshopper field, with an optional backward trace.
 * Unlike the other flow components, it uses CurveFollowingField with a fixed distance limit of 10,
 * fixed step arguments and a user-given epsilon. The field samples are not unitized. When Reverse
 * is on, the forward curve and the reversed backward curve are joined with a tolerance taken from
 * the mesh size. The component also stores itself and its document in fields so that
 * InputTools.ToggleButton can act on the Reverse input.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Nautilus
{
    public class MeshFlowFieldLineComponentObsolete : GH_Component
    {
        /// <summary>
        /// Both fields are reassigned on every solve and passed by reference to
        /// InputTools.ToggleButton; Component holds this component itself.
        /// </summary>
        private Grasshopper.Kernel.GH_Document GrasshopperDocument;
        IGH_Component Component;
        public MeshFlowFieldLineComponentObsolete()
          : base("Flow on Mesh along Tangential Vector Field", "MeshFlowField",
              "Compute trajectory of particle staying on a mesh and following a Tangential Vector Field ",
              "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.quarternary; }
        }

        /// <summary>
        /// The inputs are read by index, and index 4 (Reverse) is also used by ToggleButton, so the
        /// order must stay as it is.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddFieldParameter("Field", "F", "Field to evaluate", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "P", "Points to start from (must not be at distance more than 10 to the mesh)", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Samples", "N", "Number of samples (parts of curve on mesh)", GH_ParamAccess.item, 1000);
            pManager.AddBooleanParameter("Reverse", "R", "If true will calculate the descending and climbing trajectories", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Epsilon", "E", "A relative tolerance ", GH_ParamAccess.item, 1e-9);

        }

        // Register output parameters.
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "Curve approximation of field line through P", GH_ParamAccess.list);
        }

        // Solve the instance.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rhino.Geometry.Mesh mesh = null;
            if (!DA.GetData(0, ref mesh))
                return;

            Rhino.Geometry.BoundingBox bb = mesh.GetBoundingBox(false);
            // The join tolerance is one ten-thousandth of the bounding-box diagonal: a diagonal of
            // 50 gives 0.005.
            double joinTolerance = bb.Diagonal.Length / 10000;

            Grasshopper.Kernel.Types.GH_Field field = new Grasshopper.Kernel.Types.GH_Field();
            if (!DA.GetData(1, ref field))
                return;

            List<Rhino.Geometry.Point3d> lst_points = new List<Rhino.Geometry.Point3d>();
            if (!DA.GetDataList(2, lst_points))
                return;

            int numberOfItterations = 1000;
            DA.GetData<int>(3, ref numberOfItterations);

            bool reverse = false;
            Component = this;
            GrasshopperDocument = OnPingDocument();
            int reverseid = 4;
            // ToggleButton is called only while nothing is wired into Reverse. The value is read
            // after that call, so it reflects whatever feeds the input at that point.
            if (Component.Params.Input[reverseid].SourceCount == 0)
            { 
            InputTools.ToggleButton(ref Component, ref GrasshopperDocument, reverseid, 11, reverse);
            }
            DA.GetData<bool>(reverseid, ref reverse);

            double epsilon = 1e-9;
            DA.GetData<double>(5, ref epsilon);

            double dMax = 10;

            // Epsilon goes to the cutter unchanged; this component does not clamp it.
            ELDEREX.MeshCutter mc = new ELDEREX.MeshCutter(mesh, epsilon);

            Grasshopper.Kernel.Types.GH_Curve[] curves = new Grasshopper.Kernel.Types.GH_Curve[lst_points.Count];
            Rhino.Geometry.Vector3d[] tab_vectors = new Rhino.Geometry.Vector3d[mesh.Vertices.Count];
            for(int i = 0; i < mesh.Vertices.Count; i++)
            {
                // The field samples keep their magnitude here, because they are not unitized.
                tab_vectors[i] = field.TensorAt(mesh.Vertices[i]);             
            }
            Rhino.Geometry.Vector3d[] tab_vectors_reversed = new Rhino.Geometry.Vector3d[tab_vectors.Length];
            for (int i = 0; i < tab_vectors.Length; i++)
            {
                // Vector3d is a struct, so this assignment copies the vector, and reversing rev
                // leaves tab_vectors[i] unchanged.
                Rhino.Geometry.Vector3d rev = tab_vectors[i];
                rev.Reverse();
                tab_vectors_reversed[i] = rev;
            }


            Parallel.For(0, lst_points.Count, i =>
            {
                // Start points are not checked for Unset here; every point is traced.
                Rhino.Geometry.Curve curve1 = new Rhino.Geometry.PolylineCurve(mc.CurveFollowingField(tab_vectors, lst_points[i], dMax, numberOfItterations, 100, 0.25));
                if (reverse)
                {
                    Rhino.Geometry.Curve curve2 = new Rhino.Geometry.PolylineCurve(mc.CurveFollowingField(tab_vectors_reversed, lst_points[i], dMax, numberOfItterations, 100, 0.25));

                    // With both curves valid they are joined, but only the first join result is
                    // kept. With just one valid curve, that curve is output alone, and a backward
                    // curve is still reversed first.
                    if (curve1.IsValid)
                    {
                        if (curve2.IsValid)
                        {
                            curve2.Reverse();
                           
                            // Passing true keeps the direction of the inputs, so the reversed
                            // backward curve is joined as given.
                            Rhino.Geometry.Curve[] jcurves = Rhino.Geometry.Curve.JoinCurves(new List<Rhino.Geometry.Curve> {  curve1, curve2 }, joinTolerance, true);
                            if (jcurves.Length > 0)
                            {
                                curves[i] = new Grasshopper.Kernel.Types.GH_Curve(jcurves[0]);
                            }
                        }
                        else
                        {
                            curves[i] = new Grasshopper.Kernel.Types.GH_Curve(curve1);
                        }
                    }
                    else if (curve2.IsValid)
                    {
                        curve2.Reverse();
                        curves[i] = new Grasshopper.Kernel.Types.GH_Curve(curve2);
                        
                    }

                }
                else if (curve1.IsValid)
                        {
                            curves[i] = new Grasshopper.Kernel.Types.GH_Curve(curve1);
                        }

               
            });

                    DA.SetDataList(0, curves);
            
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.MeshFlowFieldComponent;
            }
        }


        /// <summary>
        /// Fixed Guid identifying this component in saved files.
        /// </summary>
        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("25FE767F-93C9-492C-818A-38F9E8F52EF5");
            }
        }


    }
}

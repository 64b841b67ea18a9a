/*
 * Grasshopper component that converts the input geometry to a mesh and, for each input circle,
 * meshes a cylinder long enough to cover the geometry's bounding box as measured from the first
 * circle's plane. Each cylinder is split by the geometry mesh. Only the pieces whose first face
 * centre lies strictly inside the geometry are kept, and the kept pieces from every circle are
 * appended into one output mesh. Unconvertible geometry or an empty circle list throws an
 * exception, which Grasshopper shows as a component error.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Nautilus.Properties;
using ELDEREX;
using ELDEREX.Make;
using Rhino.Geometry;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;


namespace Nautilus.Make.Slices
{
    public class ObjectTCylindersComponent1 : GH_Component
    {
        public ObjectTCylindersComponent1()
          : base("Object To Cylinders", "ToCylinders",
            "Description",
            "Nautilus", "Make")
        {
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "Geom", "Solid as Brep or Mesh", GH_ParamAccess.item);
            pManager.AddCircleParameter("Circles", "Circles", "List of circle that will be used to make cylinders", GH_ParamAccess.list);
            pManager.AddNumberParameter("Thickness", "Th", "Thickness of the cylinders", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, .01);
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Meshes", "Ms", "Cylinder cutted ass Mesh", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_GeometricGoo obj = null;
            DA.GetData(0, ref obj);
            Mesh geom = null;
            // Breps and meshes are both accepted; anything GH_Convert cannot turn into a mesh
            // stops the solve.
            if (!GH_Convert.ToMesh(obj, ref geom, GH_Conversion.Both))
            {
                throw new Exception("Input geometry could not be converted to a mesh.");
            }

            List<Circle> circles = new List<Circle>();
            DA.GetDataList(1, circles);
            double thickness = 1;
            DA.GetData(2, ref thickness);
            double tol = .01;
            DA.GetData(3, ref tol);

            // An empty list must be rejected here because circles[0] is read next.
            if (circles.Count == 0)
            {
                throw new Exception("No circles provided.");
            }

            Circle inCircle = circles[0];
            Plane circlePlane = inCircle.Plane;
            BoundingBox bb = geom.GetBoundingBox(true);
            // Both bounds start at 0, so the height range always includes the circle plane. For
            // example, corners at signed distances 2 to 5 give dMin 0 and d 5.
            double d = 0;
            double dMin = 0;
            for (int i = 0; i < bb.GetCorners().Length; i++)
            {
                Point3d p = bb.GetCorners()[i];

                // Plane.DistanceTo returns a signed distance, which is positive on the side of the
                // plane normal.
                double distance = circlePlane.DistanceTo(p);
                if (distance > d)
                {
                    d = distance;
                }
                if (distance < dMin)
                {
                    dMin = distance;
                }
            }


            Mesh finalM = new Mesh();
            for (int i = 0; i < circles.Count; i++)
            {
                // Each cylinder runs from dMin to d along its own circle's normal, meshed with 1
                // vertical segment and 40 around.
                MeshCutter meshCutter = new MeshCutter(Mesh.CreateFromCylinder(new Cylinder(circles[i]) { Height1 = dMin, Height2 = d }, 1, 40), 0.000000001);

                meshCutter.AddCutter(geom);
                // The split tolerance is made relative to the model size and then clamped to
                // between 0.000001 and 0.1. For example, a tolerance of 0.01 with a diagonal of
                // 100 gives 0.0001.
                double thi = tol / bb.Diagonal.Length;

                thi = Math.Max(0.000001, Math.Min(0.1, thi));

                foreach (Mesh m in meshCutter.GetSplittedMeshes(thi, tol))
                {
                    // The face count check keeps GetFaceCenter(0) from running on an empty piece.
                    // The inside test uses a tolerance of 0.01 and strict containment.
                    if (m.Faces.Count > 0 && geom.IsPointInside(m.Faces.GetFaceCenter(0), 0.01, true))
                    {
                        finalM.Append(m);
                    }
                }

                // This runs once per circle with the growing mesh, so the last call carries the
                // pieces from every circle.
                DA.SetData(0, finalM);
            }


        }


        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        public override Guid ComponentGuid => new Guid("9D4E1D41-DAD7-4E32-9AA4-6D3FF851CF00");
    }



}

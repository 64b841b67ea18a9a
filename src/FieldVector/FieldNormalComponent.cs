using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ELDEREX;

using System.Linq;

namespace Nautilus.FieldVector
{
    /// <summary>
    /// GH_Component - FieldNormalVectorFromObjectNormalComponent
    /// </summary>
    public class VectorFieldFromObjectNormalComponent : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the FieldNormalVectorFromObjectNormalComponent class.
        /// </summary>
        public VectorFieldFromObjectNormalComponent()
          : base("Normal Vector Field", "Normal VF",
              "Generate a normal vector field from a geometry",
          "Nautilus", "Field Vector")
        {
        }

        /// <summary>
        /// Hide or show component
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used and transformed to a single" +
                " mesh, then the Vector Field wil output the mesh normal at closest point on mesh", GH_ParamAccess.list);
            pManager.AddNumberParameter("Angle To Slope Deg", "aS", "Angle to Slope in degree, 0 for normal, 90 for slope ... ", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle Around Deg", "aA", "Angle to turn around Normal", GH_ParamAccess.item);
            pManager.AddGenericParameter("F(d)", "F(d)", "Falloff function versus distance, "+
                "Agnostic function y = f(x), Func<double, double>,  but could be a GraphMapper(don't forget to put a number as input of Graph Mapper), a curve in XY plane, a number, by default Exp(-d²)", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddFieldParameter("Field", "F", "Field", GH_ParamAccess.item);
            pManager.AddGenericParameter("Agnostic Field", "agF", "Agnostic Field Func<Point3d, ", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<IGH_GeometricGoo> goos = new List<IGH_GeometricGoo>();
            // An empty or missing object list stops the solve with no outputs.
            if (!DA.GetDataList(0, goos)) return;
            double angle_1_deg = 0;
            DA.GetData(1, ref angle_1_deg);
            double angle_2_deg = 0;
            DA.GetData(2, ref angle_2_deg);
            IGH_Goo goo_falloff = null;
            // The falloff input may yield nothing, leaving the goo null and skipping conversion.
            DA.GetData(3, ref goo_falloff);
            Func<double, double> fucntion_fall_off_magnitude_vs_distance = null;
            if (goo_falloff != null)
                fucntion_fall_off_magnitude_vs_distance = GrasshopperTools.GetAgnosticFunctionFromParam(Params.Input[3], goo_falloff, 100);
            // This fallback applies whether the falloff is missing or not convertible: Exp(-d²),
            // so d=0 gives 1 and d=1 gives about 0.368.
            if (fucntion_fall_off_magnitude_vs_distance == null)
                fucntion_fall_off_magnitude_vs_distance = t => Math.Exp(-t * t);
            
            Mesh mesh = new Mesh();
            for (int i = 0;i<goos.Count;i++)
            {
                // Null items and items that GH_Convert cannot turn into a mesh are skipped without
                // any message.
                if(goos[i]!=null)
                {
                    Mesh currentMesh = null;
                    if(GH_Convert.ToMesh(goos[i], ref currentMesh, GH_Conversion.Both))
                    {
                        // All inputs are merged into one mesh, so each closest-point query
                        // searches every object at once.
                        mesh.Append(currentMesh);
                    }
                }    
            }

            // If no item converted to a mesh with vertices, neither output is set.
            if (mesh.Vertices.Count > 0)
            {
                // Normals are rebuilt when their count does not match the vertex count, so
                // NormalAt has per-vertex normals to interpolate.
                if (mesh.Vertices.Count != mesh.Normals.Count)
                    mesh.RebuildNormals();
                Func<Point3d, Vector3d> agnosticField = p =>
                {
                    // A maximum distance of 0 puts no limit on the search, so every point finds a
                    // closest mesh point.
                    MeshPoint mp = mesh.ClosestMeshPoint(p, 0);
                    Vector3d v = mesh.NormalAt(mp);
                    var distance = p.DistanceTo(mesh.PointAt(mp));
                    // perp is the horizontal axis perpendicular to the normal; when the normal is
                    // parallel to Z it is zero and both rotations are skipped, so the plain normal
                    // is returned.
                    var perp = Vector3d.CrossProduct(v, Vector3d.ZAxis);
                    Vector3d vdef = v;
                    if (perp.Length > double.Epsilon)
                    {
                        // The vector is tilted about the horizontal axis first and then spun about
                        // the original normal; swapping the two steps changes the result. Degrees
                        // become radians here, so 90 gives π/2.
                        vdef.Rotate(angle_1_deg * Math.PI / 180.0, perp);
                        vdef.Rotate(angle_2_deg * Math.PI / 180, v);
                    }
                    // Magnitude is scaled by the falloff of the distance from p to its closest
                    // mesh point.
                    return vdef * fucntion_fall_off_magnitude_vs_distance(distance);
                };
                GH_Field field = new GH_Field();
                // Both outputs are built from the same merged mesh, falloff function and angles.
                field.Elements.Add(new FieldNormal(mesh, fucntion_fall_off_magnitude_vs_distance,
                    angle_1_deg, angle_2_deg));
                DA.SetData(0, field);
                DA.SetData(1, agnosticField);
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.IconForThisComponent;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2D303324-CC6D-48BB-A4DD-8B7B24820590");
    }
}

using System;
using System.Drawing;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino.Geometry;

namespace Nautilus;

public class ZebraTubeGhComponent : GH_Component
{
    /// <summary>
    ///     Initializes a new instance of the ZebraTubeComponent class.
    /// </summary>
    public ZebraTubeGhComponent()
        : base("Zebra Tube Gh", "ZebraTubeGh", "Create a Zebra texture, using Points and Normals (rêpresenting pixels texture in 3D space)",
            "Nautilus", "ImageColors")
    {
    }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    ///     Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddMeshParameter("Mesh", "mPN", "Mesh for Points and Normals (replace PointCloud that is supported in Rh7)", GH_ParamAccess.item);
        pManager.AddPointParameter("Point Of View", "PoV", "Position of the viewer", GH_ParamAccess.item,
            new Point3d(-10, 0, 10));
        pManager.AddPlaneParameter("Plane", "Pl", "Plane representing the reference for the Zebra tube (aligned with Z axis)",
            GH_ParamAccess.item, Plane.WorldXY);
        pManager.AddBooleanParameter("Cylinder", "Cyl", "If true ininite cylinder, if false dome", GH_ParamAccess.item, true);
        pManager.AddIntegerParameter("Number of Strips", "NS", "", GH_ParamAccess.item, 10);
        
        pManager.AddColourParameter("Color1", "C1", "Color 1 for stripe", GH_ParamAccess.item, Color.White);
        pManager.AddColourParameter("Color2", "C2", "Color 2 for stripe", GH_ParamAccess.item, Color.Red);
    }

    /// <summary>
    ///     Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddMeshParameter("Mesh", "mPNC", "Mesh with Points, Normals and Colors, no Faces !, replace PointCloud that is not supported in Rh7", GH_ParamAccess.item);
    }

    /// <summary>
    ///     This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        Mesh m = null;
        if (!DA.GetData(0, ref m)) return;
        // One normal per vertex is required; otherwise nothing is output.
        if (m.Vertices.Count != m.Normals.Count) return;

        var points = m.Vertices.ToPoint3dArray();
        var normals = new Vector3d[points.Length];

        for(int i = 0; i < m.Normals.Count; i++)
        {
            normals[i] = m.Normals[i];
        }




        var pointOfView = new Point3d(-10, 0, 10);
        DA.GetData(1, ref pointOfView);

        var zebraPlane = Plane.WorldXY;
        DA.GetData(2, ref zebraPlane);

        var infiniteCylinder = true;
        DA.GetData(3, ref infiniteCylinder);

        var nStrips = 10;
        DA.GetData(4, ref nStrips);

        var color1 = Color.White;
        DA.GetData(5, ref color1);

        var color2 = Color.Red;
        DA.GetData(6, ref color2);


        var colorPoints = new Color[points.Length];

        if (points != null && normals != null && points.Length == normals.Length)
        {
            // The vertices are split into 6 chunks of Length / 6 + 2 items. This covers every
            // index, and indices past the end are skipped. The chunks do not overlap, so each
            // color slot is written by one thread only.
            var work = 6;
            var nitems = points.Length / work;
            nitems = nitems + 2;
            // w is the stripe width as a fraction of a full turn. With 0 strips, w is infinite and
            // every vertex gets Color1.
            var w = 1.0 / nStrips;
            var Nmax = points.Length;
            Parallel.For(0, work, i =>
            {
                int indexp;
                for (var p = 0; p < nitems; p++)
                {
                    indexp = p + i * nitems;
                    if (indexp < Nmax)
                    {
                        var w_i = points[indexp] - pointOfView;
                        
                        w_i.Unitize();

                        var normal = normals[indexp];
                        normal.Unitize();
                        // This reflects the unit view direction about the unit normal: r = d -
                        // 2(d.n)n.
                        var w_r = w_i - 2.0 * (w_i * normal) * normal;
                        w_r.Unitize();
                        double rX;
                        double rY;
                        // Only the in-plane coordinates are kept, so the stripe depends on the
                        // reflected direction's turn around the plane's Z axis.
                        zebraPlane.ClosestParameter(zebraPlane.Origin + w_r, out rX,out rY);


                        double alpha;
                        // The angle runs over the full turn from X around Z, so after division it
                        // lies in [0, 1).
                        alpha = Vector3d.VectorAngle(new Vector3d(rX, rY, 0), Vector3d.XAxis, Vector3d.ZAxis);
                        alpha /= 2 * Math.PI;

                        // Example: 10 strips give w = 0.1; alpha 0.42 leaves 0.02, which is in the
                        // first half of the stripe, so Color1.
                        alpha = alpha % w;

                        if (alpha <= w / 2)
                            colorPoints[indexp] = color1;
                        else
                            colorPoints[indexp] = color2;
                    }
                }
            });
        }
        // The colors are appended to a copy, so the mesh received on the input keeps no vertex
        // colors from this component. Colors follow vertex order, one per vertex.
        m = m.DuplicateMesh();
        m.VertexColors.AppendColors(colorPoints);
        DA.SetData(0, m);
    }

    /// <summary>
    ///     The Exposure property controls where in the panel a component icon
    ///     will appear. There are seven possible locations (primary to septenary),
    ///     each of which can be combined with the GH_Exposure.obscure flag, which
    ///     ensures the component will only be visible on panel dropdowns.
    /// </summary>
    protected override System.Drawing.Bitmap Icon => Resources.ZebraTubeComponent;

    /// <summary>
    ///     Gets the unique ID for this component. Do not change this ID after release.
    /// </summary>
    public override Guid ComponentGuid => new Guid("01F0795A-3112-4631-A759-D0C62C45D61D");
}

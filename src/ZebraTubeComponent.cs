using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using Nautilus.Properties;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Nautilus;

public class ZebraTubeComponent : GH_Component
{
    /// <summary>
    ///     Initializes a new instance of the ZebraTubeComponent class.
    /// </summary>
    public ZebraTubeComponent()
        : base("Zebra Tube", "ZebraTube", "Description", "Nautilus", "ImageColors")
    {
    }

    public override GH_Exposure Exposure => GH_Exposure.hidden;

    /// <summary>
    ///     Registers all the input parameters for this component.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddPointParameter("Points", "P", "Points", GH_ParamAccess.list);
        pManager.AddVectorParameter("Normals", "N", "Normals associated with points", GH_ParamAccess.list);
        pManager.AddPointParameter("Point Of View", "POV", "Position of the viewer", GH_ParamAccess.item,
            new Point3d(-10, 0, 10));
        pManager.AddPlaneParameter("Plane", "Pl", "Plane representing the reference for the Zebra tube (aligned with Z axis)",
            GH_ParamAccess.item, Plane.WorldXY);
        pManager.AddIntegerParameter("Number of strips", "Ns", "", GH_ParamAccess.item, 10);
    }

    /// <summary>
    ///     Registers all the output parameters for this component.
    /// </summary>
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddNumberParameter("Values", "Vp", "Value representing the angle [0, 1]", GH_ParamAccess.list);
        pManager.AddColourParameter("Colors", "Cp", "Colors of strips", GH_ParamAccess.list);
    }

    /// <summary>
    ///     This is the method that actually does the work.
    /// </summary>
    /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        var points = new List<Point3d>();
        if (!DA.GetDataList(0, points)) return;

        var vectors = new List<Vector3d>();
        if (!DA.GetDataList(1, vectors)) return;

        var pointOfView = new Point3d(-10, 0, 10);
        DA.GetData(2, ref pointOfView);

        var zebraPlane = Plane.WorldXY;
        DA.GetData(3, ref zebraPlane);

        var nStrips = 10;
        DA.GetData(4, ref nStrips);


        var factor = new double[points.Count];
        var colorPoints = new Point3d[points.Count];

        // Black and white are written as points with coordinates -1 and 1.
        var black = new Point3d(-1.0, -1.0, -1.0);
        var white = new Point3d(1.0, 1.0, 1.0);
        // If the counts differ, both outputs are still points.Count long, with 0 values and origin
        // points.
        if (points != null && vectors != null && points.Count == vectors.Count)
        {
            // The points are split into 12 chunks of points.Count / 12 + 2 items. The +2 covers
            // the remainder of the division. Example: 100 points give chunks of 10, which cover
            // indices 0 to 119, and indices 100 and above are skipped. The chunks do not overlap,
            // so each index is written once.
            var work = 12;
            var nitems = points.Count / work;
            nitems = nitems + 2;
            // w is the width of one stripe as a fraction of a full turn. With 0 strips, w is
            // infinite and every point is black.
            var w = 1.0 / nStrips;
            var Nmax = points.Count;
            Parallel.For(0, work, i =>
            {
                int indexp;
                for (var p = 0; p < nitems; p++)
                {
                    indexp = p + i * nitems;
                    if (indexp < Nmax)
                    {
                        var w_i = points[indexp] - pointOfView;
                        var normal = vectors[indexp];
                        w_i.Unitize();
                        normal.Unitize();
                        // This is the view direction reflected about the unit normal: r = d -
                        // 2(d.n)n.
                        var w_r = w_i - 2.0 * (w_i * normal) * normal;
                        double rX;
                        double rY;
                        // Only the in-plane coordinates are kept. The part along the plane normal
                        // (the tube axis) is dropped, leaving the direction around the tube.
                        zebraPlane.ClosestParameter(zebraPlane.Origin + w_r, out rX, out rY);

                        double alpha;
                        // The angle is measured from X around Z over the full turn, so dividing by
                        // 2π maps it to [0, 1).
                        alpha = Vector3d.VectorAngle(new Vector3d(rX, rY, 0), Vector3d.XAxis, Vector3d.ZAxis);
                        alpha /= 2 * Math.PI;
                        factor[indexp] = alpha;
                        // This gives the position inside the current stripe. Example: 10 strips
                        // give w = 0.1; alpha 0.37 leaves 0.07, which is above 0.05, so the point
                        // is white.
                        alpha = alpha % w;

                        if (alpha <= w / 2)
                            colorPoints[indexp] = black;
                        else
                            colorPoints[indexp] = white;
                    }
                }
            });
        }

        DA.SetDataList(0, factor);
        DA.SetDataList(1, colorPoints);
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
    public override Guid ComponentGuid => new Guid("54F583B7-44D8-4CD3-A4FF-DB388212DCA1");
}

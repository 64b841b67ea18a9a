/*
 * Cuts a mesh into parallel slices spaced by the connector's sheet distance, places connectors
 * between slices that lie on adjacent levels, and outputs the slice curves, the connector curves
 * and the connector Breps. Each slice level becomes one branch of RegionCurves. Every pair of
 * regions on two neighbouring levels is passed to the populate model, which returns matching hole
 * positions. Each position is turned into connector geometry and into no-cut zones on both
 * regions. The slice outputs are built last, so they already include those forbidden zones.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using ELDEREX;
using Plane = Rhino.Geometry.Plane;
using Nautilus.Properties;
using ELDEREX.Make;
using Grasshopper.Kernel.Types;
using ELDEREX.MakeSlice; // <-- For populate with forbidden zones

namespace Nautilus.Make
{
    /// <summary>
    /// Grasshopper component shown under Nautilus &gt; Make; all of its work happens in
    /// SolveInstance.
    /// </summary>
    public class ConnectedSlicesComponent : GH_Component
    {
        public ConnectedSlicesComponent()
            : base("Slices Connected", "ConnectedSlices",
                "Slices that are connected with connectors",
                "Nautilus", "Make")
        {
        }

        /// <summary>
        /// Places the component in the fifth group of the ribbon tab.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.quinary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Geometry", "Geom", "Solid as Brep or Mesh", GH_ParamAccess.item);
            pManager.AddPlaneParameter("First Plane", "Pln", "First plane used", GH_ParamAccess.item, Plane.WorldXY);
            // Read at index 2 and cast to SliceConnector; its sheet thickness and sheet distance
            // drive the slicing.
            pManager.AddGenericParameter("Connector", "C", "Connector that will be used to connect the slices",
                GH_ParamAccess.item);
            // Index 3 must cast to ConnectorPopulate and index 4 to ConnectorOrient, otherwise the
            // solve ends with no output.
            pManager.AddGenericParameter("Populate", "Pop", "Population model", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector Orient", " ConnectorOrient", "Connector Orient Objects",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // One branch per slice region, holding its cut curves followed by its forbidden zones.
            pManager.AddCurveParameter("Slices", "Ss", "Slices as Curves that are unioned ", GH_ParamAccess.tree);
            // Connector outputs use the branch index of the lower of the two levels that a
            // connector joins.
            pManager.AddCurveParameter("Connectors Curve", "C  Crv", "Connectotrs ", GH_ParamAccess.tree);
            pManager.AddBrepParameter("Connectors Brep", "C Brep", "Connectotrs ", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_GeometricGoo geometry = null;
            DA.GetData(0, ref geometry);

            Mesh mesh = null;
            // A failed conversion throws, which Grasshopper shows as an error on the component.
            if (!GH_Convert.ToMesh(geometry, ref mesh, GH_Conversion.Primary))
            {
                throw new Exception("Input geometry could not be converted to a mesh.");
            }

            Plane plane = Plane.WorldXY;
            DA.GetData(1, ref plane);

            IGH_Goo obj0 = null;
            DA.GetData(2, ref obj0);

            SliceConnector connector;
            // A failed cast returns before any output is set, so all three outputs stay empty.
            if (!obj0.CastTo(out connector))
            {
                return;
            }

            IGH_Goo obj1 = null;
            DA.GetData(3, ref obj1);

            ConnectorPopulate conPop;
            if (!obj1.CastTo(out conPop))
            {
                return;
            }

            IGH_Goo obj2 = null;
            DA.GetData(4, ref obj2);

            ConnectorOrient connectorOrient;
            if (!obj2.CastTo(out connectorOrient))
            {
                return;
            }

            // The plane-aligned bounding box is returned in plane coordinates, and boxPln receives
            // the same box in world coordinates.
            var bbPlnWorld = mesh.GetBoundingBox(plane, out var boxPln);
            double tol = (bbPlnWorld.Diagonal.Length) / 1000000;

            // Slicing uses a fixed tolerance of 0.001 in place of the size-based value above.
            tol = 0.001;


            // Corners 0 and 4 of the box differ only along the plane's Z axis, so their distance
            // is the mesh's extent along that axis.
            var corners = boxPln.GetCorners();
            var p0 = corners[0];
            var p1 = corners[4];
            double thickness = connector.GetSheetThickness();
            double dist = connector.GetSheetDistance();
            double height = p0.DistanceTo(p1);

            // The count check uses sheet thickness, not sheet distance: a height of 500 with a
            // thickness of 0.4 gives 1250 and stops the solve with a warning.
            if (height / thickness > 1000)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"The number of slices is too high (> 1000), thickness is augmented then augmented by a large amount" +
                    $" but you could still enter your own value if less that height/1000");
                return;
            }

            var index = 0;
            var sliceCentre = new DataTree<RegionCurves>();

            double d = 0;
            // Cutting planes start at the input plane's origin and step by dist; a height of 250
            // with dist 100 cuts at 0, 100 and 200, which gives branches 0 to 2.
            while (d < height)
            {
                var pln = new Plane(plane.Origin + d * plane.ZAxis, plane.ZAxis);
                var hull = MakeSlits.GetSlices(mesh, pln, tol);
                sliceCentre.AddRange(hull, new GH_Path(index));
                index++;
                d += dist;
            }

            var curveHole_DT = new DataTree<Curve>();
            var BrepHoles_DT = new DataTree<Brep>();

            // Stops one branch early so that Branch(i + 1) always exists; each i pairs a level
            // with the one above it.
            for (int i = 0; i < sliceCentre.BranchCount - 1; i++)
            {
                if (sliceCentre.Branch(i).Count > 0 && sliceCentre.Branch(i + 1).Count > 0)
                {
                    for (int j = 0; j < sliceCentre.Branch(i).Count; j++)
                    {
                        var f1 = sliceCentre.Branch(i)[j];

                        // Every region on level i is paired with every region on level i + 1.
                        for (int k = 0; k < sliceCentre.Branch(i + 1).Count; k++)
                        {
                            var f2 = sliceCentre.Branch(i + 1)[k];

                            var holes = conPop.GetHolesPosition(connector, connectorOrient, f1, f2);

                            var holesP1 = holes.Item1;
                            var holesP2 = holes.Item2;
                            // Item2 is read with the same index p as Item1, so the populate model
                            // must return a counterpart in Item2 for each entry in Item1.
                            for (int p = 0; p < holesP1.Count; p++)
                            {
                                curveHole_DT.AddRange(connector.GetCurve3D(holesP1[p]), new GH_Path(i));
                                BrepHoles_DT.AddRange(connector.GetObject3D(holesP1[p]), new GH_Path(i));
                                // These calls change the RegionCurves objects held in sliceCentre,
                                // so they must run before the output loop below reads
                                // ForbiddenZones.
                                f1.AddForbiddenZones(connector.GetNoCut3D(holesP1[p]));
                                f2.AddForbiddenZones(connector.GetNoCut3D(holesP2[p]));
                            }
                        }
                    }
                }
            }
            
            var curveSlices_DT = new DataTree<Curve>();
            var cCounter = 0;
            // cCounter numbers the regions across all levels, so the output paths no longer show
            // which level a region came from.
            for (int i = 0; i < sliceCentre.BranchCount; i++)
            {
                foreach (var f in sliceCentre.Branch(i))
                {
                    curveSlices_DT.AddRange(f.GetCurves(), new GH_Path(cCounter));
                    curveSlices_DT.AddRange(f.ForbiddenZones, new GH_Path(cCounter));
                    cCounter++;
                }
            }

            DA.SetDataTree(0, curveSlices_DT);
            DA.SetDataTree(1, curveHole_DT);
            DA.SetDataTree(2, BrepHoles_DT);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.NewComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // The ID is stored in saved definitions and identifies the component when they are
            // reopened.
            get { return new Guid("C50F9594-525E-4F62-979F-CD43222FD337"); }
        }
    }
}

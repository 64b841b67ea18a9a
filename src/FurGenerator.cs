/*
 * Reads the component's inputs and turns each optional field input into a delegate, then hands
 * those delegates and the scalar settings to a FurGenerator. The generator's GenerateFur result
 * supplies a mesh and a list of spine polylines for the two outputs. Base width and length fall
 * back to a constant 1.0 when unconnected. Width variation falls back to a linear taper. Each
 * solve builds a new generator, so nothing carries over between solves.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus.MeshMake
{
    /// <summary>
    /// All work happens in SolveInstance, which reads inputs by position and delegates the geometry
    /// to FurGenerator.
    /// </summary>
    public class FurGeneratorComponent1: GH_Component
    {
        public FurGeneratorComponent1()
          : base("Fur Generator", "FurGen", "Fur generator but that can be grass ...", "Nautilus", "xTest")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by index 0 to 9, and the Optional flags below target
            // indices 1, 2, 3, 4 and 7, so reordering these registrations would silently pair
            // values with the wrong settings.
            pManager.AddPointParameter("Points", "", "List of points", GH_ParamAccess.list);
            pManager.AddGenericParameter("Direction VF", "DirVF", "Direction Vector Field", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddGenericParameter("Base Width", "W", "Base width as Scalar Field", GH_ParamAccess.item);
            pManager[2].Optional = true;
            // Besides its value, this input's parameter object (Params.Input[3]) is passed to
            // GetAgnosticFunctionFromParam in SolveInstance.
            pManager.AddGenericParameter("Width variation", "Wf", "Width variation along length, Agnostic function y = f(x), Func<double, double>,  but could be a GraphMapper(don't forget to put a number as input of Graph Mapper), a curve in XY plane, a number, by default 1", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddGenericParameter("Length", "Lf", "Length Scalar Field", GH_ParamAccess.item);
            pManager[4].Optional = true;
            // Inputs 5, 6, 8 and 9 have registered defaults, so GetData fills them even when
            // nothing is connected.
            pManager.AddNumberParameter("Length Variation", "LVar", "Length variation", GH_ParamAccess.item, 0.0);
            pManager.AddIntegerParameter("N Segments", "N", "Number of segments", GH_ParamAccess.item, 10);
            pManager.AddGenericParameter("Force Field", "F Fl", "Force Vector field for wind/gravity", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("F Mult", "F m", "Force field multiplier", GH_ParamAccess.item, 1.0);
            pManager.AddNumberParameter("Twist", "T", "Number of twists", GH_ParamAccess.item, 0.0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "Mesh", "Fur As Mesh ", GH_ParamAccess.item);
            pManager.AddCurveParameter("Spines", "Sp", "Polylines representing the spince", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> furBasePoints = new List<Point3d>();
            DA.GetDataList(0, furBasePoints);

            IGH_Goo dirGoo = null;
            DA.GetData(1, ref dirGoo);
            // GetAgnosticVectorField is called even when dirGoo is still null, with Vector3d.Zero
            // given as its fallback value.
            Func<Point3d, Vector3d> dirF = GrasshopperTools.GetAgnosticVectorField(dirGoo, Vector3d.Zero);

            IGH_Goo baseWidthGoo = null;
            DA.GetData(2, ref baseWidthGoo);
            Func<Point3d, double> baseWidthF = t => 1.0;
            // The constant 1.0 width is replaced only when something is connected.
            if (baseWidthGoo != null)
            {
                baseWidthF = GrasshopperTools.GetAgnosticScalarField(baseWidthGoo, 1.0);
            }

            IGH_Goo widthVariationGoo = null;
            DA.GetData(3, ref widthVariationGoo);
            Func<double, double> widthVariationF = null;
            if (widthVariationGoo != null)
            {
                // The helper receives both the input parameter and its goo, plus the argument 100;
                // its result may be null, which the check below covers.
                widthVariationF = GrasshopperTools.GetAgnosticFunctionFromParam(Params.Input[3], widthVariationGoo, 100);
            }
            if (widthVariationF == null)
            {
                // Fallback taper: if t runs from 0 to 1 along the spine, the factor goes from
                // 1.001 to 0.001, so the tip keeps a tiny nonzero width.
                widthVariationF = t => 1.001 - t;
            }


            IGH_Goo lengthGoo = null;
            DA.GetData(4, ref lengthGoo);
            Func<Point3d, double> lengthF = t => 1.0;
            if (lengthGoo != null)
            {
                lengthF = GrasshopperTools.GetAgnosticScalarField(lengthGoo, 1.0);
            }

            double lengthVariation = 0.0;
            DA.GetData(5, ref lengthVariation);

            // The registered default is also 10, so this initial value matters only if GetData
            // fails.
            int nSegments = 10;
            DA.GetData(6, ref nSegments);

            IGH_Goo forceFieldGoo = null;
            DA.GetData(7, ref forceFieldGoo);
            Func<Point3d, Vector3d> forceF = GrasshopperTools.GetAgnosticVectorField(forceFieldGoo, Vector3d.Zero);

            double bendingForceFactor = 1.0;
            DA.GetData(8, ref bendingForceFactor);

            double twistFactor = 0.0;
            DA.GetData(9, ref twistFactor);

            // Constructor order is width variation, force, length, base width, direction, which
            // differs from the input order; swapping two delegates of the same type (lengthF and
            // baseWidthF, or forceF and dirF) would still compile but mix up the fields.
            FurGenerator generator = new FurGenerator(widthVariationF, forceF, lengthF, baseWidthF, dirF)
            {
                BasePoints = furBasePoints,
                Segments = nSegments,
                GravityBendingFactor = bendingForceFactor,
                CurlFactor = twistFactor,
                LengthVariation = lengthVariation
            };



            // GenerateFur returns a tuple: Item1 is the mesh, Item2 the spine polylines.
            var outputs = generator.GenerateFur();
            Mesh meshFur = outputs.Item1;
            List<Polyline> spines = outputs.Item2;

            DA.SetData(0, meshFur);
            DA.SetDataList(1, spines);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.NewComponent;

        /// <summary>
        /// Grasshopper identifies the component type in saved definitions by this GUID.
        /// </summary>
        public override Guid ComponentGuid => new Guid("8C321941-341F-4F1D-A0D4-5B055A77C092");
    }
}

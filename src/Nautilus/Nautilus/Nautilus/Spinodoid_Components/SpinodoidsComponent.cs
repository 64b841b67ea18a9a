/*
 * Computes spinodoid weights at the vertices of a mesh used as a point cloud. Each plane has its
 * own wavelength, phase, amplitude and radius, and one power is shared by all. Every per-plane
 * list is expanded to the plane count before SpinodoidPlanes is built, so the lists line up by
 * index with the planes. The weights come from WeightsSinus and are output both as numbers and as
 * a mesh colored in grey scale by MeshTools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Nautilus.Properties; //for connection to external ressources, Grasshopper icons
using ELDEREX;
using Rhino;

namespace Nautilus
{
    public class SpinodoidsComponent : GH_Component
    {
        public SpinodoidsComponent() : base("Spinodoids", "Spinodoids",
            "Spinodoid weights on cloud of Points carried by a Mesh, Equations from Marten Olsby https://discourse.mcneel.com/t/isopod-implicit-surface-tools/188951/78",
            "Nautilus", "MeshCalc")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Points", "mP", "Mesh used for its points", GH_ParamAccess.item);
            // WorldYZ is the registered default, and SolveInstance adds it again when no planes
            // are read.
            pManager.AddPlaneParameter("Planes", "Pl", "Planes, by default Plane YZ", GH_ParamAccess.list, Plane.WorldYZ);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Wavelengths", "Wl", "Wavelength (s), on value for all or multpliple values, by default 1, if list as less values than the number of planes, last value is repeated", GH_ParamAccess.list, new List<double>() { 1 });
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Phases", "Ph", "Phases, by default 0, if list as less values than the number of planes, last value is repeated", GH_ParamAccess.list, new List<double>() { 0 });
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Amplitudes", "Amp", "Amplitudes, by default 1, if list as less values than the number of planes, last value is repeated", GH_ParamAccess.list, new List<double>() { 1 });
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Radiuses", "R", "Radiuses of effect, 1 by default, if list as less values than the number of planes, last value is repeated", GH_ParamAccess.list, new List<double>() { 1 });
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Power", "P", "Power of the Bump Function", GH_ParamAccess.item, 2);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "mPC", "Colored Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Weights", "wP", "Weigths on Points", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;

            List<Plane> planes = new List<Plane>();
            // A failed read leaves the list empty, so the single default is added. The plane count
            // then sets the length of every other list.
            if (!DA.GetDataList(1, planes)) planes.Add(Plane.WorldYZ);

            List<double> wl = new List<double>();
            if (!DA.GetDataList(2, wl)) wl.Add(1);
            // Expanded to one wavelength per plane with 1 as the fallback; with three planes and
            // wavelengths {2, 5}, the input text gives {2, 5, 5}.
            wl = Tools.FillListRepeatLast(wl, planes.Count, 1);

            List<double> ph = new List<double>();
            if (!DA.GetDataList(3, ph)) ph.Add(0);
            // Phases follow the same rule, with 0 as the default.
            ph = Tools.FillListRepeatLast(ph, planes.Count, 0);

            List<double> amp = new List<double>();
            if (!DA.GetDataList(4, amp)) amp.Add(1);
            // Amplitudes and, below, radiuses are expanded the same way, with 1 as the default.
            amp = Tools.FillListRepeatLast(amp, planes.Count, 1);

            List<double> radius = new List<double>();
            if (!DA.GetDataList(5, radius)) radius.Add(1);
            radius = Tools.FillListRepeatLast(radius, planes.Count, 1);

            double power = 2;
            // A single value shared by all planes; it stays 2 unless another is supplied.
            DA.GetData(6, ref power);

            SpinodoidPlanes spinodois = new SpinodoidPlanes(planes, wl, ph, amp, radius, power);
            // The same array colors the mesh and becomes the Weights output, so the two outputs
            // always match.
            double[] vertexSpinodoids = spinodois.WeightsSinus(mesh, true);
            DA.SetData(0, MeshTools.ColorMeshListGreyScale(mesh, vertexSpinodoids.ToList()));
            DA.SetDataList(1, vertexSpinodoids);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override Bitmap Icon => Resources.SpinodoidsComponent;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("EC4E59A1-B486-44BC-BC8F-561872583B0A");
    }
}

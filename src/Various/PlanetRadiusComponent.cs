/*
 * Emits a fixed table of solar-system body names with their radii in metres, taken from
 * CelestialCoordinates.PlanetRadius; with no inputs, the output is the same on every solution.
 */
using Grasshopper.Kernel;
using ELDEREX;
using Nautilus.Properties;
using System;
using System.Collections.Generic;

namespace Nautilus.Various
{
    public class PlanetRadiusComponent : GH_Component
    {
        public PlanetRadiusComponent() : base("Planet Radius", "PlanetRadius", "Output the planets name (English) and radius (m)", "Nautilus", "Various") { }
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Planet name", "N", "Name of planets of solar system (English)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Planet radius", "R", "Radius of planets of solar system (m)", GH_ParamAccess.list);
        }

        /// <summary>
        /// The eleven names are fixed here, and radii is filled in the same order, so item i of the
        /// second output is the radius of item i of the first.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // 1. Define the list of names
            var names = new List<string> { "Earth", "Moon", "Sun", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };

            // 2. Calculate radii for all names in the list
            var radii = new List<double>();
            foreach (string name in names)
            {
                radii.Add(CelestialCoordinates.PlanetRadius(name));
            }

            // 3. Set multiple outputs at once
            DA.SetDataList(0, names);  // Outputs List<string>
            // Setting both lists in one solution keeps them the same length for index matching
            // downstream.
            DA.SetDataList(1, radii);  // Outputs List<double>
        }

        protected override System.Drawing.Bitmap Icon => Resources.PlanetNamesComponent;
        public override Guid ComponentGuid => new Guid("74BF5CED-CE3E-4F52-AB95-21C7995DEB79");
    }
}

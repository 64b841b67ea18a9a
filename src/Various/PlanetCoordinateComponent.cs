/*
 * Reports where a named body sits in the local sky for a given UTC instant and observer position.
 * Missing inputs fall back to the current UTC time, a fixed default longitude and latitude, and
 * "Sun". The computation is delegated to CelestialCoordinates. Its azimuth, altitude and distance
 * go straight to the outputs, alongside the body's radius.
 */
using System;

using Grasshopper.Kernel;
using ELDEREX;
using Rhino.Geometry;

using Nautilus.Properties;
namespace Nautilus.Various
{
    public class PlanetCoordinateComponent : GH_Component
    {
        public PlanetCoordinateComponent() : base("Planet Coordinate", "PlanetCoordinate",
            "Planets horizontal coordinates (Azimuth (0° for Norh, 90°East, Altitude (0° on horizon, 90° Zenith), Distance), relative to a Date and Time, a location on Earth (Latitude Longitude), Code from https://code.example/celestial-coordinates, " +
            "https://www.timeanddate.com/astronomy/horizontal-coordinate-system.html",
            "Nautilus", "Various")
        { }
        public override GH_Exposure Exposure => GH_Exposure.senary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTimeParameter("Date", "Date", "UTC Date and Time, by default the time now", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Longitude", "Long", "Longitude in degree", GH_ParamAccess.item, -1.1672);
            pManager.AddNumberParameter("Latitude", "Lat", "Latitude in degree", GH_ParamAccess.item, 44.3945);
            pManager.AddTextParameter("Planet name", "Name", "Planet name Sun, Moon, Mercury, Venus, Mars, Jupiter, Saturn, Uranus, Neptune, or Pluto", GH_ParamAccess.item, "Sun");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Azimuth", "Az", "Azimuth in local coordinate (°)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Altitude", "Al", "Altitude/Elevation/height in the sky in local coordinate (°)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "D", "Distance (m)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radius", "R", "Planet radius (m)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // 1. Retrieve inputs 
            DateTime date = DateTime.UtcNow;
            // The date input is optional, so when it is empty GetData leaves date at the UtcNow
            // read just before, and each solution uses the moment it runs.
            DA.GetData(0, ref date);
            // These defaults match the registered parameter defaults, and both angles are passed
            // on in degrees as entered.
            double Long = -1.1672;
            DA.GetData(1, ref Long);
            double Lat = 44.3945;
            DA.GetData(2, ref Lat);
            // The name is passed unchanged to both calls, so its spelling and case must match what
            // CelestialCoordinates accepts.
            string PlanetName = "Sun";
            DA.GetData(3, ref PlanetName);
            
            var coordinates = CelestialCoordinates.CalculateHorizontalCoordinates(date, Long, Lat, PlanetName);
            // 3. Set multiple outputs at once
            DA.SetData(0, coordinates.azimuthDegree);
            DA.SetData(1, coordinates.altitudeDegree);
            DA.SetData(2, coordinates.distanceMeter);
            // The radius depends only on the name, not on date or location.
            DA.SetData(3, CelestialCoordinates.PlanetRadius(PlanetName));
            
        }

        protected override System.Drawing.Bitmap Icon => Resources.PlanetCoordinates;

        public override Guid ComponentGuid => new Guid("6EEE5853-8363-4A49-BF97-D0D8ED091A71");
    }
}

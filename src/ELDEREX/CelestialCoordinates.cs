/*
 * Computes azimuth, altitude and distance of the Sun, Moon, planets and Pluto for a date and a
 * place. The position of the Sun seen from Earth comes from the Sun row. A planet's heliocentric
 * position from Orbit is added to it, while the Moon comes directly from Moon in geocentric terms.
 * The result is then rotated by the obliquity into equatorial coordinates and by hour angle and
 * latitude into horizontal coordinates. All angles are in degrees, and the local trigonometric
 * helpers convert. PlanetRadius is a separate lookup in the radius table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELDEREX
{
    /// <summary>
    /// Where the Sun, the Moon and the planets stand in the sky of a place on Earth at a UTC date: low-precision orbital
    /// elements (Paul Schlyter, "How to compute planetary positions"; about 1-2 arc minutes, Moon a few), then ecliptic to
    /// equatorial to horizontal coordinates. Azimuth 0° North, 90° East; altitude 0° on the horizon, 90° at the zenith.
    /// </summary>
    public static class CelestialCoordinates
    {
        /// <summary>
        /// Scales the Sun and planet distances, which Orbit gives in AU, to metres.
        /// </summary>
        private const double AstronomicalUnit = 149597870700.0;
        /// <summary>
        /// The Moon's distance comes out in Earth radii and is scaled to metres by this value.
        /// </summary>
        private const double EarthEquatorialRadius = 6378137.0;

        // Mean radii (m).
        private static readonly Dictionary<string, double> Radii = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Earth", 6371000 }, { "Moon", 1737400 }, { "Sun", 695700000 }, { "Mercury", 2439700 }, { "Venus", 6051800 }, { "Mars", 3389500 },
            { "Jupiter", 69911000 }, { "Saturn", 58232000 }, { "Uranus", 25362000 }, { "Neptune", 24622000 }, { "Pluto", 1188300 }
        };

        // N, i, w, a, e, M at day 0 and their rates per day (angles in degrees, a in AU, Moon's in Earth radii).
        private static readonly Dictionary<string, double[]> Elements = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Sun", new[] { 0, 0, 0, 0, 282.9404, 4.70935E-5, 1.0, 0, 0.016709, -1.151E-9, 356.0470, 0.9856002585 } },
            { "Moon", new[] { 125.1228, -0.0529538083, 5.1454, 0, 318.0634, 0.1643573223, 60.2666, 0, 0.054900, 0, 115.3654, 13.0649929509 } },
            { "Mercury", new[] { 48.3313, 3.24587E-5, 7.0047, 5.00E-8, 29.1241, 1.01444E-5, 0.387098, 0, 0.205635, 5.59E-10, 168.6562, 4.0923344368 } },
            { "Venus", new[] { 76.6799, 2.46590E-5, 3.3946, 2.75E-8, 54.8910, 1.38374E-5, 0.723330, 0, 0.006773, -1.302E-9, 48.0052, 1.6021302244 } },
            { "Mars", new[] { 49.5574, 2.11081E-5, 1.8497, -1.78E-8, 286.5016, 2.92961E-5, 1.523688, 0, 0.093405, 2.516E-9, 18.6021, 0.5240207766 } },
            { "Jupiter", new[] { 100.4542, 2.76854E-5, 1.3030, -1.557E-7, 273.8777, 1.64505E-5, 5.20256, 0, 0.048498, 4.469E-9, 19.8950, 0.0830853001 } },
            { "Saturn", new[] { 113.6634, 2.38980E-5, 2.4886, -1.081E-7, 339.3939, 2.97661E-5, 9.55475, 0, 0.055546, -9.499E-9, 316.9670, 0.0334442282 } },
            { "Uranus", new[] { 74.0005, 1.3978E-5, 0.7733, 1.9E-8, 96.6612, 3.0565E-5, 19.18171, -1.55E-8, 0.047318, 7.45E-9, 142.5905, 0.011725806 } },
            { "Neptune", new[] { 131.7806, 3.0173E-5, 1.7700, -2.55E-7, 272.8461, -6.027E-6, 30.05826, 3.313E-8, 0.008606, 2.15E-9, 260.2471, 0.005995147 } },
            // J2000 mean elements (JPL, Standish), node and perihelion moved by the precession of the equinoxes.
            { "Pluto", new[] { 110.30387997, 3.791538E-05, 17.14001206, 1.319097E-09, 113.76498063, -7.883532E-07, 39.48211676, -8.650513E-09, 0.24882730, 1.415469E-09, 14.85415701, 3.976685E-03 } }
        };

        /// <summary>
        /// Lookup is case-insensitive and ignores surrounding whitespace; a null or unknown name
        /// throws with the list of valid names. Earth has a radius but no elements row, so
        /// CalculateHorizontalCoordinates rejects it.
        /// </summary>
        public static double PlanetRadius(string name)
        {
            if (name == null || !Radii.TryGetValue(name.Trim(), out var radius))
            {
                throw new ArgumentException("Unknown planet name " + name + ", use one of " + string.Join(", ", Radii.Keys));
            }
            return radius;
        }

        public static (double azimuthDegree, double altitudeDegree, double distanceMeter) CalculateHorizontalCoordinates(DateTime date, double longitude, double latitude, string name)
        {
            // A null name becomes an empty string, which the check below rejects.
            var body = name?.Trim() ?? "";
            if (!Elements.ContainsKey(body))
            {
                throw new ArgumentException("Unknown planet name " + name + ", use one of " + string.Join(", ", Elements.Keys));
            }
            // Local times are converted to UTC; Unspecified times are taken as already being UTC.
            var utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
            // Fractional days from the epoch of the elements, negative before it. Every rate in
            // Elements is per day of this count.
            var d = (utc - new DateTime(1999, 12, 31, 0, 0, 0, DateTimeKind.Utc)).TotalDays;

            // The Sun seen from the Earth (its orbit is the Earth's); its mean longitude gives the sidereal time.
            var sun = Orbit("Sun", d, out var sunAnomaly, out var sunPerihelion);
            // Mean longitude is mean anomaly plus argument of perihelion; both the sidereal time
            // and the Moon's elongation use it.
            var sunMeanLongitude = sunAnomaly + sunPerihelion;
            // The Sun row has zero inclination, so the Sun's z is zero.
            double x = sun.x, y = sun.y, z = 0;
            var distanceUnit = AstronomicalUnit;
            if (body.Equals("Moon", StringComparison.OrdinalIgnoreCase))
            {
                (x, y, z) = Moon(d, sunAnomaly, sunMeanLongitude);
                distanceUnit = EarthEquatorialRadius;
            }
            else if (!body.Equals("Sun", StringComparison.OrdinalIgnoreCase))
            {
                // Adding the planet's heliocentric position to the Sun's geocentric position gives
                // the planet's geocentric position. z is the planet's alone because the Sun's is
                // zero.
                var planet = Orbit(body, d, out _, out _);
                (x, y, z) = (x + planet.x, y + planet.y, planet.z);
            }

            // Ecliptic to equatorial.
            var obliquity = 23.4393 - 3.563E-7 * d;
            var xe = x;
            var ye = y * Cos(obliquity) - z * Sin(obliquity);
            var ze = y * Sin(obliquity) + z * Cos(obliquity);
            // These are right ascension and declination in degrees. The rotation leaves the
            // distance unchanged, in AU or, for the Moon, Earth radii.
            var rightAscension = Atan2(ye, xe);
            var declination = Atan2(ze, Math.Sqrt(xe * xe + ye * ye));
            var distance = Math.Sqrt(xe * xe + ye * ye + ze * ze);

            // Equatorial to horizontal through the local sidereal time.
            var siderealTime = sunMeanLongitude + 180 + utc.TimeOfDay.TotalHours * 15 + longitude;
            // Sidereal time is the Sun's mean longitude + 180° + 15° per UTC hour + east
            // longitude. Example: at 12h UTC on longitude 0 this equals the mean longitude modulo
            // 360, so the Sun's hour angle is close to 0.
            var hourAngle = siderealTime - rightAscension;
            var hx = Cos(hourAngle) * Cos(declination);
            var hy = Sin(hourAngle) * Cos(declination);
            var hz = Sin(declination);
            // Tilting by latitude turns the frame so z points to the zenith, with x toward the
            // south and y toward the west.
            var xh = hx * Sin(latitude) - hz * Cos(latitude);
            var zh = hx * Cos(latitude) + hz * Sin(latitude);
            // Atan2 measures from the south; adding 180° and normalizing gives 0 to 360 from the
            // north. Example: a body on the meridian south of the zenith has hy = 0 and xh > 0,
            // which gives azimuth 180.
            var azimuth = Normalize(Atan2(hy, xh) + 180);
            var altitude = Atan2(zh, Math.Sqrt(xh * xh + hy * hy));
            // Only the Moon goes through this branch. 1/distance in Earth radii is the sine of its
            // horizontal parallax; at about 60 radii that parallax is about 0.95°, which is
            // subtracted in full on the horizon and not at all at the zenith.
            if (distanceUnit == EarthEquatorialRadius)
            {
                // The Moon seen from the surface rather than from the centre of the Earth.
                altitude -= Asin(1 / distance) * Cos(altitude);
            }
            // Distance is returned in metres.
            return (azimuth, altitude, distance * distanceUnit);
        }

        // Position on the orbit (ecliptic, heliocentric; geocentric for the Moon) from the elements at day d.
        private static (double x, double y, double z, double r) Orbit(string body, double d, out double meanAnomaly, out double perihelion)
        {
            // A row holds a value and a daily rate for each of N, i, w, a, e and M, so element k
            // is e[2k] + e[2k+1] * d.
            var e = Elements[body];
            var node = e[0] + e[1] * d;
            var inclination = e[2] + e[3] * d;
            perihelion = e[4] + e[5] * d;
            var a = e[6] + e[7] * d;
            var eccentricity = e[8] + e[9] * d;
            meanAnomaly = Normalize(e[10] + e[11] * d);
            var m = meanAnomaly * Math.PI / 180;
            // Starts from a first guess for the eccentric anomaly and refines it with Newton's
            // method on E - e sin E = M, working in radians. It stops once a step is below 1e-12
            // or after 20 steps.
            var anomaly = m + eccentricity * Math.Sin(m) * (1 + eccentricity * Math.Cos(m));
            for (var k = 0; k < 20; k++)
            {
                var step = (anomaly - eccentricity * Math.Sin(anomaly) - m) / (1 - eccentricity * Math.Cos(anomaly));
                anomaly -= step;
                if (Math.Abs(step) < 1e-12)
                {
                    break;
                }
            }
            // This is the position in the orbital plane, with perihelion on the x axis.
            var xv = a * (Math.Cos(anomaly) - eccentricity);
            var yv = a * Math.Sqrt(1 - eccentricity * eccentricity) * Math.Sin(anomaly);
            var trueAnomaly = Atan2(yv, xv);
            var r = Math.Sqrt(xv * xv + yv * yv);
            var u = trueAnomaly + perihelion;
            // Rotates by the argument of latitude u, the inclination and the node into ecliptic
            // coordinates. r is returned unchanged, and Moon uses it as its base distance.
            var x = r * (Cos(node) * Cos(u) - Sin(node) * Sin(u) * Cos(inclination));
            var y = r * (Sin(node) * Cos(u) + Cos(node) * Sin(u) * Cos(inclination));
            var z = r * Sin(u) * Sin(inclination);
            if (body.Equals("Jupiter", StringComparison.OrdinalIgnoreCase) || body.Equals("Saturn", StringComparison.OrdinalIgnoreCase))
            {
                // The great inequality of Jupiter and Saturn, on the ecliptic longitude.
                var mj = Normalize(19.8950 + 0.0830853001 * d);
                var ms = Normalize(316.9670 + 0.0334442282 * d);
                var dl = body.Equals("Jupiter", StringComparison.OrdinalIgnoreCase)
                    ? -0.332 * Sin(2 * mj - 5 * ms - 67.6) - 0.056 * Sin(2 * mj - 2 * ms + 21) + 0.042 * Sin(3 * mj - 5 * ms + 21) - 0.036 * Sin(mj - 2 * ms)
                    : 0.812 * Sin(2 * mj - 5 * ms - 67.6) - 0.229 * Cos(2 * mj - 4 * ms - 2) + 0.119 * Sin(mj - 2 * ms - 3) + 0.046 * Sin(2 * mj - 6 * ms - 69) + 0.014 * Sin(mj - 3 * ms + 32);
                var rxy = Math.Sqrt(x * x + y * y);
                var lon = Atan2(y, x) + dl;
                (x, y) = (rxy * Cos(lon), rxy * Sin(lon));
            }
            return (x, y, z, r);
        }

        // The Moon's geocentric ecliptic position with its largest perturbations.
        private static (double x, double y, double z) Moon(double d, double sunAnomaly, double sunMeanLongitude)
        {
            // Takes the plain orbit and adds periodic terms, in degrees to longitude and latitude
            // and in Earth radii to distance. The terms are built from the Moon's and Sun's mean
            // anomalies, the elongation (Moon mean longitude minus Sun mean longitude) and the
            // argument of latitude.
            var p = Orbit("Moon", d, out var moonAnomaly, out var moonPerihelion);
            var e = Elements["Moon"];
            var node = e[0] + e[1] * d;
            var moonLongitudeMean = node + moonPerihelion + moonAnomaly;
            var elongation = moonLongitudeMean - sunMeanLongitude;
            var argument = moonLongitudeMean - node;
            var lon = Atan2(p.y, p.x);
            var lat = Atan2(p.z, Math.Sqrt(p.x * p.x + p.y * p.y));
            var r = p.r;
            lon += -1.274 * Sin(moonAnomaly - 2 * elongation) + 0.658 * Sin(2 * elongation) - 0.186 * Sin(sunAnomaly)
                - 0.059 * Sin(2 * moonAnomaly - 2 * elongation) - 0.057 * Sin(moonAnomaly - 2 * elongation + sunAnomaly)
                + 0.053 * Sin(moonAnomaly + 2 * elongation) + 0.046 * Sin(2 * elongation - sunAnomaly) + 0.041 * Sin(moonAnomaly - sunAnomaly)
                - 0.035 * Sin(elongation) - 0.031 * Sin(moonAnomaly + sunAnomaly) - 0.015 * Sin(2 * argument - 2 * elongation) + 0.011 * Sin(moonAnomaly - 4 * elongation);
            lat += -0.173 * Sin(argument - 2 * elongation) - 0.055 * Sin(moonAnomaly - argument - 2 * elongation) - 0.046 * Sin(moonAnomaly + argument - 2 * elongation)
                + 0.033 * Sin(argument + 2 * elongation) + 0.017 * Sin(2 * moonAnomaly + argument);
            r += -0.58 * Cos(moonAnomaly - 2 * elongation) - 0.46 * Cos(2 * elongation);
            return (r * Cos(lon) * Cos(lat), r * Sin(lon) * Cos(lat), r * Sin(lat));
        }

        /// <summary>
        /// Sin and Cos take degrees; Asin and Atan2 return degrees.
        /// </summary>
        private static double Sin(double degree) => Math.Sin(degree * Math.PI / 180);

        private static double Cos(double degree) => Math.Cos(degree * Math.PI / 180);

        private static double Asin(double x) => Math.Asin(x) * 180 / Math.PI;

        private static double Atan2(double y, double x) => Math.Atan2(y, x) * 180 / Math.PI;

        /// <summary>
        /// Maps any angle into [0, 360); Floor makes negative angles wrap upward. Example: -30
        /// gives 330 and 725 gives 5.
        /// </summary>
        private static double Normalize(double degree) => degree - 360 * Math.Floor(degree / 360);
    }
}

// Stand-in for CoordinateSharp's Coordinate and Celestial (sun only): NOAA/Meeus solar formulas, UTC times.
using System;

namespace CoordinateSharp
{
    public enum CelestialStatus { RiseAndSet, DownAllDay, UpAllDay, NoRise, NoSet }

    public class Coordinate
    {
        /// <summary>
        /// CoordinateSharp throws for a latitude outside -90 to 90 or a longitude outside -180 to
        /// 180, but this stub takes any value. Its Coordinate also offers only CelestialInfo,
        /// without the library's Latitude and Longitude.
        /// </summary>
        public Coordinate(double lat, double longi, DateTime date) => CelestialInfo = new Celestial(lat, longi, date);

        public Celestial CelestialInfo { get; }
    }

    public class Celestial
    {
        private const double Horizon = -0.833; // refraction and the sun's radius at rise and set
        private const double Rad = Math.PI / 180;
        private static readonly DateTime J2000 = new(2000, 1, 1, 12, 0, 0);

        /// <summary>The date is taken as UTC; rise and set are the ones within its UTC day.</summary>
        public Celestial(double lat, double longi, DateTime geoDate)
        {
            (SunAltitude, SunAzimuth) = Position(lat, longi, geoDate);
            IsSunUp = SunAltitude > Horizon;
            SunRise = Event(lat, longi, geoDate.Date, -1);
            SunSet = Event(lat, longi, geoDate.Date, 1);
            SunCondition = (SunRise, SunSet) switch
            {
                (not null, not null) => CelestialStatus.RiseAndSet,
                (not null, null) => CelestialStatus.NoSet,
                (null, not null) => CelestialStatus.NoRise,
                _ => IsSunUp ? CelestialStatus.UpAllDay : CelestialStatus.DownAllDay,
            };
        }

        public bool IsSunUp { get; }

        /// <summary>Degrees above the horizon (geometric).</summary>
        public double SunAltitude { get; }

        /// <summary>Degrees from north, clockwise.</summary>
        public double SunAzimuth { get; }

        public CelestialStatus SunCondition { get; }

        public DateTime? SunRise { get; }

        public DateTime? SunSet { get; }

        /// <summary>Declination (degrees) and equation of time (minutes) at a UTC time.</summary>
        private static (double decl, double eot) Sun(DateTime utc)
        {
            double t = (utc - J2000).TotalDays / 36525;
            double l0 = (280.46646 + t * (36000.76983 + t * 0.0003032)) % 360 * Rad;
            double m = (357.52911 + t * (35999.05029 - 0.0001537 * t)) * Rad;
            double e = 0.016708634 - t * (0.000042037 + 0.0000001267 * t);
            double c = Math.Sin(m) * (1.914602 - t * (0.004817 + 0.000014 * t)) + Math.Sin(2 * m) * (0.019993 - 0.000101 * t) + Math.Sin(3 * m) * 0.000289;
            double omega = (125.04 - 1934.136 * t) * Rad;
            double lambda = l0 + (c - 0.00569 - 0.00478 * Math.Sin(omega)) * Rad;
            double eps = (23 + (26 + (21.448 - t * (46.815 + t * (0.00059 - t * 0.001813))) / 60) / 60 + 0.00256 * Math.Cos(omega)) * Rad;
            double y = Math.Pow(Math.Tan(eps / 2), 2);
            double eot = 4 / Rad * (y * Math.Sin(2 * l0) - 2 * e * Math.Sin(m) + 4 * e * y * Math.Sin(m) * Math.Cos(2 * l0)
                - 0.5 * y * y * Math.Sin(4 * l0) - 1.25 * e * e * Math.Sin(2 * m));
            return (Math.Asin(Math.Sin(eps) * Math.Sin(lambda)) / Rad, eot);
        }

        private static (double altitude, double azimuth) Position(double lat, double lng, DateTime utc)
        {
            var (decl, eot) = Sun(utc);
            double h = ((utc.TimeOfDay.TotalMinutes + eot + 4 * lng) / 4 - 180) * Rad;
            double phi = lat * Rad, d = decl * Rad;
            double altitude = Math.Asin(Math.Sin(phi) * Math.Sin(d) + Math.Cos(phi) * Math.Cos(d) * Math.Cos(h)) / Rad;
            double azimuth = Math.Atan2(Math.Sin(h), Math.Cos(h) * Math.Sin(phi) - Math.Tan(d) * Math.Cos(phi)) / Rad + 180;
            return (altitude, azimuth % 360);
        }

        /// <summary>Sunrise (sign -1) or sunset (+1) falling within the UTC day, or null.</summary>
        private static DateTime? Event(double lat, double lng, DateTime day, int sign)
        {
            for (int k = -1; k <= 1; k++)
            {
                DateTime t = day.AddDays(k + 0.5);
                for (int i = 0; i < 3 && t != default; i++)
                {
                    var (decl, eot) = Sun(t);
                    double phi = lat * Rad, d = decl * Rad;
                    double cosH = (Math.Sin(Horizon * Rad) - Math.Sin(phi) * Math.Sin(d)) / (Math.Cos(phi) * Math.Cos(d));
                    t = Math.Abs(cosH) > 1 ? default : day.AddDays(k).AddMinutes(720 - 4 * (lng - sign * Math.Acos(cosH) / Rad) - eot);
                }

                if (t != default && t >= day && t < day.AddDays(1))
                {
                    return t;
                }
            }

            return null;
        }
    }
}

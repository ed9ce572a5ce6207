using System;
using System.Linq;
using System.Text;

namespace WELNEVEL.SystemEx
{
    /// <summary>
    /// Represents a coordinate (position on the earth's surface).
    /// </summary>
    public class Coordinate
    {
        #region Constants
        private const string D_FORMAT_STRING = @"{0:0#.00000}° {1}";
        private const string DM_FORMAT_STRING = @"{0:0#}° {1:0#.0000}' {2}";
        private const string DMS_FORMAT_STRING = @"{0:0#}° {1:0#}' {2:0#.00}"" {3}";

        private const string NORTH_FORMAT = @"N";
        private const string SOUTH_FORMAT = @"S";
        private const string EAST_FORMAT = @"E";
        private const string WEST_FORMAT = @"W";

        private const string D_FORMAT_NAME = @"D";
        private const string DM_FORMAT_NAME = @"DM";
        private const string DMS_FORMAT_NAME = @"DMS";

        /// <summary>
        /// Mean earth radius in kilometres, so DistanceHaversine returns kilometres, not metres;
        /// TranslateByDegree and CrossTrackDistance convert to and from metres around it.
        /// </summary>
        private const double R = 6371;
        /// <summary>
        /// Degrees to radians (pi / 180); DEG is the inverse, 180 / pi.
        /// </summary>
        private const double RAD = 0.017453292519943295;
        private const double DEG = 57.29577951308232;
        /// <summary>
        /// Metres per nautical mile.
        /// </summary>
        private const double NAUTICAL_MILE = 1852;
        #endregion //Constants

        #region Private fields
        private double latitudeValue; 
        private double longitudeValue; 
        #endregion //Private fields

        public Coordinate()
            : this(0.0, 0.0)
        {
        }

        /// <summary>
        /// Longitude comes first here, the reverse of the usual latitude, longitude order; no range
        /// check or wrap is applied to either value.
        /// </summary>
        public Coordinate(double longitude, double latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        /// <summary>
        /// Throws NullReferenceException when coordinate is null.
        /// </summary>
        public Coordinate(Coordinate coordinate)
        {
            Longitude = coordinate.Longitude;
            Latitude = coordinate.Latitude;
        }

        #region Public Properties

        /// <summary>
        /// The latitude (i.e. the coordinate's distance north/south of the equator) of this point.
        /// </summary>
        /// <remarks>
        /// Measured in decimal degrees.  Positive values are north of the equator.
        /// Valid latitude values: -90 >= Latitude <= 90.
        /// </remarks>
        public double Latitude
        {
            get { return latitudeValue; }
            set { latitudeValue = value; }
        }

        /// <summary>
        /// The longitude (i.e. the coordinate's distance east/west of the prime meridian) of this point.
        /// </summary>
        /// <remarks> 
        /// Measured in decimal degrees.  Positive values are east of the prime meridian.
        /// Valid longitude values: -180 >= Longitude <= 180.
        /// </remarks>
        public double Longitude
        {
            get { return longitudeValue; }
            set { longitudeValue = value; }
        }

        #endregion //Public Properties

        #region Equality

        /// <summary>
        /// Compares with exact double equality, so positions that differ only by rounding are
        /// unequal. GetHashCode follows the same values, so equal coordinates meet in hashed
        /// collections.
        /// </summary>
        public static bool operator ==(Coordinate c1, Coordinate c2)
        {
            if (ReferenceEquals(c1, c2))
            {
                return true;
            }

            if (((object)c1 == null) || ((object)c2 == null))
            {
                return false;
            }

            return (c1.Latitude == c2.Latitude)
                && (c1.Longitude == c2.Longitude);
        }


        public static bool operator !=(Coordinate c1, Coordinate c2)
        {
            return !(c1 == c2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Coordinate))
                return false;
            else
                return (this == (Coordinate)obj);
        }

        public override int GetHashCode()
        {
            return Latitude.GetHashCode() ^ Longitude.GetHashCode();
        }
        #endregion //Equality

        #region Distance and Bearing

        /// <summary>
        /// Computes the distance from this Coordinate to the provided Coordinate.
        /// </summary>
        /// <param name="other">The Coordinate to measure. </param>
        /// <returns>The distance between the two Coordinates, in meters.</returns>
        public double Distance(Coordinate other)
        {
            // Both longitudes are negated; only their difference is used, and the sine is squared,
            // so the sign flip does not change the result.
            var lon1 = RAD * -Longitude;
            var lat1 = RAD * Latitude;
            var lon2 = RAD * -other.Longitude;
            var lat2 = RAD * other.Latitude;
            // Haversine formula giving the central angle d in radians.
            var d = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((lat1 - lat2) / 2),2)
                  + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((lon1 - lon2) / 2),2)));
            // d / RAD turns the angle into degrees, and one degree of arc is taken as 60 nautical
            // miles, 60 * 1852 = 111120 m. Example: d = RAD (one degree) gives 111120 m.
            return (double)(111120 * d / RAD);
        }

        /// <summary>
        /// Returns kilometres because R is in kilometres. Atan2 keeps the result stable for
        /// near-antipodal points, where Asin can lose precision.
        /// </summary>
        public double DistanceHaversine(Coordinate other)
        {
            var dLat = (other.Latitude - Latitude) * RAD;
            var dLon = (other.Longitude - Longitude) * RAD;
            var lat1 = Latitude * RAD;
            var lat2 = other.Latitude * RAD;
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat1) * Math.Cos(lat2);
            return (2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a))) * R;
        }

        /// <summary>
        /// Translates a coordinate a given distance in a given bearing.
        /// </summary>
        /// <param name="dist">The distance in meters.</param>
        /// <param name="brng">The bearing in degrees.</param>
        /// <returns>The coordinate the specified distance in the specified bearing</returns>
        public Coordinate TranslateByDegree(double dist, double brng)
        {
            Coordinate c = new Coordinate();

            // Metres to kilometres, so that dist / R is the angular distance in radians.
            dist = dist / 1000.0;
            c.Latitude = Math.Asin(Math.Sin(Latitude * RAD) * Math.Cos(dist / R) +
                         Math.Cos(Latitude * RAD) * Math.Sin(dist / R)
                         * Math.Cos(brng * RAD)) * DEG;
            // The longitude is not wrapped, so crossing the antimeridian can give values outside
            // -180..180.
            c.Longitude = (Longitude * RAD + Math.Atan2(Math.Sin(brng * RAD)
                        * Math.Sin(dist / R) * Math.Cos(Latitude * RAD),
                           Math.Cos(dist / R) - Math.Sin(Latitude * RAD)
                        * Math.Sin(c.Latitude * RAD))) * DEG;
            return c;
        }

        /// <summary>
        /// Computes the bearing (angular heading direction) between two Coordinates, in radians.
        /// </summary>
        /// <param name="other">The coordinate to measure.</param>
        /// <returns>The heading direction from this Coordinate to the other Coordinate, in radians.</returns>
        private double BearingInRad(Coordinate other)
        {
            var dLon = (other.Longitude - Longitude) * RAD;
            var lat1 = Latitude * RAD;
            var lat2 = other.Latitude * RAD;
            var y = Math.Sin(dLon) * Math.Cos(lat2);
            var x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            // Atan2 yields -pi..pi; Bearing maps this to 0..360 degrees.
            return Math.Atan2(y, x);
        }

        /// <summary>
        /// Computes the bearing (angular heading direction) between two Coordinates in degrees.
        /// </summary>
        /// <param name="other">The Coordinate to measure.</param>
        /// <returns>The heading from this Coordinate to the other Coordinate, in degrees.</returns>
        /// <returns>A number between 0 and 360 degrees</returns>
        public double Bearing(Coordinate other)
        {
            var angleRadians = this.BearingInRad(other);
            // Adding 360 before the modulo turns negative angles positive. Example: -90 degrees
            // gives 270.
            return ((360 + (angleRadians * DEG)) % 360);
        }

        /// <summary>
        /// Get the distance of this point from the great-circle (track) between two positions (p1 and p2)
        /// </summary>
        /// <param name="p1">From position</param>
        /// <param name="p2">To Position</param>
        /// <returns>Cross Track Distance</returns>
        public double CrossTrackDistance(Coordinate p1, Coordinate p2)
        {
            // Kilometres from DistanceHaversine, matching R in the next step.
            double distance13 = p1.DistanceHaversine(this);
            double bearing13 = p1.BearingInRad(this);
            double bearing12 = p1.BearingInRad(p2);
            // Sign shows the side of the track, positive to the right of p1->p2. The trailing *
            // 1000 gives metres.
            double crossTrackDistance = Math.Asin(Math.Sin(distance13 / R) * Math.Sin(bearing13 - bearing12)) * R * 1000;
            return crossTrackDistance;
        }

        /// <summary>
        /// Find the intersection of two great-circle (navigational) tracks.
        /// See http://www.mathworks.de/matlabcentral/newsreader/view_thread/293212
        /// </summary>
        /// <param name="other">The other Coordinate.</param>
        /// <param name="brngThis">The bearing of this Coordinate in degrees.</param>
        /// <param name="brngOther">The bearing of the other Coordinate in degrees.</param>
        /// <returns></returns>
        public Coordinate Intersection(Coordinate other, double brngThis, double brngOther)
        {
            // Bearings are initial courses in degrees from this point and from other. Returns null
            // when the points coincide, the courses coincide, or the courses diverge with no
            // intersection ahead.
            double lat1 = this.Latitude * RAD;
            double lat2 = other.Latitude * RAD;
            double lon1 = this.Longitude * RAD;
            double lon2 = other.Longitude * RAD;
            double crs12 = brngThis * RAD;
            double crs21 = brngOther * RAD;
            double dLon = (other.Longitude - this.Longitude) * RAD;
            double dLat = (other.Latitude - Latitude) * RAD;
            // angular difference p1-p2
            double dist12 = 2 * Math.Asin(Math.Sqrt(Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2)));
            if (dist12 == 0)
                return null;
            // initial/final bearings between points
            // The cosines are kept within -1..1, which rounding can leave for points on one meridian.
            double brngA = Math.Acos(Math.Max(-1, Math.Min(1, (Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(dist12)) / (Math.Sin(dist12) * Math.Cos(lat1)))));
            if (double.IsNaN(brngA)) // left only for NaN input, as rounding is clamped above
                brngA = 0d;
            double brngB = Math.Acos(Math.Max(-1, Math.Min(1, (Math.Sin(lat1) - Math.Sin(lat2) * Math.Cos(dist12)) / (Math.Sin(dist12) * Math.Cos(lat2)))));
            double brng12, brng21;
            // Chooses the initial bearing 1->2 and 2->1 depending on whether other lies east or
            // west of this point.
            if (Math.Sin(dLon) > 0) // do not understand; copied from Matlab
            {
                brng12 = brngA;
                brng21 = 2 * Math.PI - brngB;
            }
            else
            {
                brng12 = 2 * Math.PI - brngA;
                brng21 = brngB;
            }
            // The C# % keeps the sign of the dividend, so for angles below -pi this does not fully
            // wrap into -pi..pi.
            double alpha1 = (crs12 - brng12 + Math.PI) % (2 * Math.PI) - Math.PI; // angle 2-1-3
            double alpha2 = (brng21 - crs21 + Math.PI) % (2 * Math.PI) - Math.PI; // angle 1-2-3
            if (Math.Sin(alpha1) == 0 && Math.Sin(alpha2) == 0)
                return null; // infinite intersections
            // Opposite signs mean the tracks meet only behind one of the start points.
            if (Math.Sin(alpha1) * Math.Sin(alpha2) < 0)
                return null;   // ambiguous intersection in other direction (impossible)
            double alpha3 = Math.Acos(-Math.Cos(alpha1) * Math.Cos(alpha2) + Math.Sin(alpha1) * Math.Sin(alpha2) * Math.Cos(dist12));
            double dist13 = Math.Atan2(Math.Sin(dist12) * Math.Sin(alpha1) * Math.Sin(alpha2), Math.Cos(alpha2) + Math.Cos(alpha1) * Math.Cos(alpha3));
            double lat3 = Math.Asin(Math.Sin(lat1) * Math.Cos(dist13) + Math.Cos(lat1) * Math.Sin(dist13) * Math.Cos(crs12));
            double dLon13 = Math.Atan2(Math.Sin(crs12) * Math.Sin(dist13) * Math.Cos(lat1), Math.Cos(dist13) - Math.Sin(lat1) * Math.Sin(lat3));
            double longitudeIntersection = lon1 + dLon13;
            // Adding 3pi keeps the dividend positive before %, so the result lands in -pi..pi.
            // Example: 190 degrees becomes -170.
            longitudeIntersection = (longitudeIntersection + 3 * Math.PI) % (2 * Math.PI) - Math.PI; // normalise to +-180 degrees
            return new Coordinate(longitudeIntersection * DEG, lat3 * DEG);
        }


        #endregion //Distance and Bearing

        #region Formatting Methods
        /// <summary>
        /// Signs are returned as flags; degrees and minutes are taken from absolute values.
        /// Example: -12.5 gives 12 degrees, 30 minutes, north = false.
        /// </summary>
        internal void GetDM(out int latDeg, out double latMin, out bool north,
                                out int lonDeg, out double lonMin, out bool east)
        {
            // Rounded to the printed 0.0001 minute first, so minutes never show as 60.0000.
            north = this.Latitude >= 0.0;
            double lat = Math.Round(Math.Abs(this.Latitude) * 600000.0) / 600000.0;
            latDeg = (int)Math.Floor(lat);
            latMin = (lat - latDeg) * 60.0;

            east = this.Longitude >= 0.0;
            double lon = Math.Round(Math.Abs(this.Longitude) * 600000.0) / 600000.0;
            lonDeg = (int)Math.Floor(lon);
            lonMin = (lon - lonDeg) * 60.0;
        }

        internal void GetDMS(out int latDeg, out int latMin, out double latSec, out bool north,
                                out int lonDeg, out int lonMin, out double lonSec, out bool east)
        {
            // Rounded to the printed 0.01 second first; what is past the degree becomes a whole
            // count of hundredths of a second, so seconds never show as 60.00.
            north = this.Latitude >= 0.0;
            double lat = Math.Round(Math.Abs(this.Latitude) * 360000.0) / 360000.0;
            latDeg = (int)Math.Floor(lat);
            lat = Math.Round((lat - latDeg) * 360000.0);
            latMin = (int)Math.Floor(lat / 6000.0);
            // Example: 0.5125 degrees gives 30 minutes and 45 seconds.
            latSec = lat % 6000.0 / 100.0;

            east = this.Longitude >= 0.0;
            double lon = Math.Round(Math.Abs(this.Longitude) * 360000.0) / 360000.0;
            lonDeg = (int)Math.Floor(lon);
            lon = Math.Round((lon - lonDeg) * 360000.0);
            lonMin = (int)Math.Floor(lon / 6000.0);
            lonSec = lon % 6000.0 / 100.0;
        }

        /// <summary>
        /// Converts coordinate into decimal degrees as a string.
        /// </summary>
        public override string ToString()
        {
            return ToString(null);
        }
        /// <summary>
        /// Converts coordinate into provided format.
        /// </summary>
        public string ToString(string format)
        {
            return ToString(format, null);
        }
        /// <summary>
        /// Converts coordinate into provided format.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (double.IsNaN(this.Latitude) || double.IsNaN(this.Longitude))
            {
                return null;
            }

            StringBuilder sb = new StringBuilder(String.Empty);

            // default is "D"
            if (String.IsNullOrEmpty(format))
                format = "D";

            int latDeg, lonDeg;
            double latMin, lonMin;
            bool north, east;
            int latMin1, lonMin1;
            double latSec, lonSec;

            // The format name is matched case-insensitively. Latitude and longitude are appended
            // with no separator between them.
            switch (format.ToUpper())
            {
                case D_FORMAT_NAME:
                    // decimal degrees
                    sb.AppendFormat(formatProvider, D_FORMAT_STRING, Math.Abs(this.Latitude), (this.Latitude >= 0.0) ? NORTH_FORMAT : SOUTH_FORMAT);
                    sb.AppendFormat(formatProvider, D_FORMAT_STRING, Math.Abs(this.Longitude), (this.Longitude >= 0.0) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                case DM_FORMAT_NAME:
                    // decimal degrees and minutes
                    this.GetDM(out latDeg, out latMin, out north, out lonDeg, out lonMin, out east);
                    sb.AppendFormat(formatProvider, DM_FORMAT_STRING, latDeg, latMin, (north) ? NORTH_FORMAT : SOUTH_FORMAT);
                    sb.AppendFormat(formatProvider, DM_FORMAT_STRING, lonDeg, lonMin, (east) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                case DMS_FORMAT_NAME:
                    // decimal degrees, minutes and seconds
                    this.GetDMS(out latDeg, out latMin1, out latSec, out north, out lonDeg, out lonMin1, out lonSec, out east);
                    sb.AppendFormat(formatProvider, DMS_FORMAT_STRING, latDeg, latMin1, latSec, (north) ? NORTH_FORMAT : SOUTH_FORMAT);
                    sb.AppendFormat(formatProvider, DMS_FORMAT_STRING, lonDeg, lonMin1, lonSec, (east) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                default:
                    // invalid format string
                    throw new ArgumentException("Coordinate.ToString(): Invalid formatting string.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts Latitude into provided format.
        /// </summary>
        public string LatitudeToString(string format, IFormatProvider formatProvider)
        {
            if (double.IsNaN(this.Latitude))
            {
                return null;
            }

            StringBuilder sb = new StringBuilder(String.Empty);

            // default is "D"
            if (String.IsNullOrEmpty(format))
                format = "D";

            // The longitude outputs are filled only because GetDM and GetDMS return both parts at
            // once.
            int latDeg,lonDeg;
            double latMin, lonMin;
            bool north, east;
            int latMin1, lonMin1;
            double latSec, lonSec;

            switch (format.ToUpper())
            {
                case D_FORMAT_NAME:
                    // decimal degrees
                    sb.AppendFormat(formatProvider, D_FORMAT_STRING, Math.Abs(this.Latitude), (this.Latitude >= 0.0) ? NORTH_FORMAT : SOUTH_FORMAT);
                    break;
                case DM_FORMAT_NAME:
                    // decimal degrees and minutes
                    this.GetDM(out latDeg, out latMin, out north, out lonDeg, out lonMin, out east);
                    sb.AppendFormat(formatProvider, DM_FORMAT_STRING, latDeg, latMin, (north) ? NORTH_FORMAT : SOUTH_FORMAT);
                    break;
                case DMS_FORMAT_NAME:
                    // decimal degrees, minutes and seconds
                    this.GetDMS(out latDeg, out latMin1, out latSec, out north, out lonDeg, out lonMin1, out lonSec, out east);
                    sb.AppendFormat(formatProvider, DMS_FORMAT_STRING, latDeg, latMin1, latSec, (north) ? NORTH_FORMAT : SOUTH_FORMAT);
                    break;
                default:
                    // invalid format string
                    throw new ArgumentException("Coordinate.ToString(): Invalid formatting string.");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Converts Longitude into provided format.
        /// </summary>
        public string LongitudeToString(string format, IFormatProvider formatProvider)
        {
            if (double.IsNaN(this.Longitude))
            {
                return null;
            }

            StringBuilder sb = new StringBuilder(String.Empty);

            // default is "D"
            if (String.IsNullOrEmpty(format))
                format = "D";

            int latDeg, lonDeg;
            double latMin, lonMin;
            bool north, east;
            int latMin1, lonMin1;
            double latSec, lonSec;

            switch (format.ToUpper())
            {
                case D_FORMAT_NAME:
                    // decimal degrees
                    sb.AppendFormat(formatProvider, D_FORMAT_STRING, Math.Abs(this.Longitude), (this.Longitude >= 0.0) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                case DM_FORMAT_NAME:
                    // decimal degrees and minutes
                    this.GetDM(out latDeg, out latMin, out north, out lonDeg, out lonMin, out east);
                    sb.AppendFormat(formatProvider, DM_FORMAT_STRING, lonDeg, lonMin, (east) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                case DMS_FORMAT_NAME:
                    // decimal degrees, minutes and seconds
                    this.GetDMS(out latDeg, out latMin1, out latSec, out north, out lonDeg, out lonMin1, out lonSec, out east);
                    sb.AppendFormat(formatProvider, DMS_FORMAT_STRING, lonDeg, lonMin1, lonSec, (east) ? EAST_FORMAT : WEST_FORMAT);
                    break;
                default:
                    // invalid format string
                    throw new ArgumentException("Coordinate.ToString(): Invalid formatting string.");
            }

            return sb.ToString();
        }
        #endregion //Formatting Methods
    }
}

/*
 * Checks Coordinate arithmetic and text output: distance, bearing, moving by distance and bearing,
 * cross-track distance, and the intersection of two bearings. It also checks the D, DM and DMS
 * formats and the NMEA conversions. The constructor takes longitude first and then latitude, as
 * Coordinate(1, 0) lying one degree east shows.
 */
using System;
using System.Globalization;
using WELNEVEL.SystemEx.Extension.NMEAExtensions;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class CoordinateTests
    {
        // One degree of arc on a sphere of 6371 km, in metres.
        private const double OneDegreeMetres = 6371000 * Math.PI / 180;
        private static readonly Coordinate Origin = new Coordinate(0, 0);

        [Fact]
        public void DistanceAndBearing()
        {
            var east = new Coordinate(1, 0);

            // 60 nautical miles per degree of arc.
            Assert.Equal(111120, Origin.Distance(east), 1e-6);
            // Distance counts 1852 m per arc minute, so 60 × 1852 = 111120 m. DistanceHaversine
            // returns kilometres on the 6371-km sphere, about 111.195 km for the same degree.
            Assert.Equal(OneDegreeMetres / 1000, Origin.DistanceHaversine(east), 1e-9);
            Assert.Equal(90, Origin.Bearing(east), 1e-9);
            Assert.Equal(270, Origin.Bearing(new Coordinate(-1, 0)), 1e-9);
        }

        [Fact]
        public void TranslateCrossTrackAndIntersection()
        {
            // Moving one degree of arc on the 6371-km sphere at bearing 90 from the origin lands
            // on longitude 1.
            Coordinate moved = Origin.TranslateByDegree(OneDegreeMetres, 90);
            Assert.Equal(1, moved.Longitude, 1e-9);
            Assert.Equal(0, moved.Latitude, 1e-9);

            // Track along the equator to the east: north is left (negative), south is right.
            var trackEnd = new Coordinate(10, 0);
            // The point (5, 1) lies one degree north of the track, so the magnitude is one degree
            // of arc.
            Assert.Equal(-OneDegreeMetres, new Coordinate(5, 1).CrossTrackDistance(Origin, trackEnd), 1e-3);
            Assert.Equal(OneDegreeMetres, new Coordinate(5, -1).CrossTrackDistance(Origin, trackEnd), 1e-3);

            // East along the equator meets north along the meridian 5 E at (5, 0).
            Coordinate meeting = Origin.Intersection(new Coordinate(5, -5), 90, 0);
            Assert.Equal(5, meeting.Longitude, 1e-9);
            Assert.Equal(0, meeting.Latitude, 1e-9);
            // Two identical start points give no intersection.
            Assert.Null(Origin.Intersection(new Coordinate(0, 0), 90, 0));

            // Points on one meridian, where rounding takes the bearing ratio past -1 or 1.
            var south = new Coordinate(0, -4);
            var north = new Coordinate(0, 4);
            meeting = south.Intersection(north, 45, 135);
            Assert.Equal(0, meeting.Latitude, 1e-9);
            // Longitude is checked through the two bearings, which must both hold at the meeting
            // point.
            Assert.Equal(45, south.Bearing(meeting), 1e-6);
            Assert.Equal(135, north.Bearing(meeting), 1e-6);
        }

        [Fact]
        public void Text()
        {
            var c = new Coordinate(-7.25, 12.5125);
            var inv = CultureInfo.InvariantCulture;

            // Latitude comes first, and the longitude degrees are padded to two digits, as in
            // "07".
            Assert.Equal("12.51250° N07.25000° W", c.ToString("D", inv));
            Assert.Equal("12° 30.7500' N07° 15.0000' W", c.ToString("dm", inv));
            // 0.5125° × 60 = 30.75', and 0.75' × 60 = 45.00".
            Assert.Equal("12° 30' 45.00\" N07° 15' 00.00\" W", c.ToString("DMS", inv));
            Assert.Equal("12° 30' 45.00\" N", c.LatitudeToString("DMS", inv));
            Assert.Equal("07° 15.0000' W", c.LongitudeToString("DM", inv));
            // 0.55° × 60 = exactly 33', so the seconds print as 00.00.
            Assert.Equal("53° 33' 00.00\" N", new Coordinate(0, 53.55).LatitudeToString("DMS", inv));
            Assert.Throws<ArgumentException>(() => c.ToString("X", inv));
            Assert.Throws<ArgumentException>(() => c.LatitudeToString("X", inv));
            // A NaN part makes the text null rather than throwing.
            Assert.Null(new Coordinate(double.NaN, 1).ToString());
            Assert.Null(new Coordinate(double.NaN, 1).LongitudeToString("D", inv));
        }

        [Fact]
        public void Nmea()
        {
            // NMEA latitude is ddmm.mmmm with two degree digits, and longitude is dddmm.mmmm with
            // three. The sign becomes the direction letter.
            Assert.Equal(new[] { "1230.0000", "S" }, (-12.5).LatitudeDecimalDegreesToString());
            Assert.Equal(new[] { "00715.0000", "E" }, 7.25.LongitudeDecimalDegreesToString());
            // 48 degrees plus 7.038 minutes is 48 + 7.038/60, and W makes the next result
            // negative.
            Assert.Equal(48 + 7.038 / 60, "4807.038".PositionToDecimalDegrees("N"), 1e-12);
            Assert.Equal(-(11 + 31.5 / 60), "01131.5".PositionToDecimalDegrees('W'), 1e-12);

            // An unknown direction char is wrapped in a plain Exception whose inner message quotes
            // the char. A two-letter direction string fails with ParamName "dir".
            Exception wrapped = Assert.Throws<Exception>(() => "4807.038".PositionToDecimalDegrees('X'));
            Assert.Contains("'X'", wrapped.InnerException.Message);
            Assert.Equal("dir", Assert.Throws<ArgumentException>(() => "4807.038".PositionToDecimalDegrees("NE")).ParamName);
            // A three-character position is expected to be refused.
            Assert.Throws<ArgumentException>(() => "807".PositionToDecimalDegrees('N'));
        }
    }
}

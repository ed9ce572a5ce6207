/*
 * Converts between signed decimal degrees and NMEA-style degrees-and-minutes text. Formatting
 * splits a value into whole degrees and minutes to four decimals, returning the text and a
 * hemisphere letter, while parsing reverses this and negates for S or W.
 */
using System;
using System.Globalization;

namespace WELNEVEL.SystemEx.Extension.NMEAExtensions
{
    public static class NMEAExtensions
    {
        /// <summary>
        /// User overrides are off, so parsing always treats '.' as the decimal separator.
        /// </summary>
        private static readonly CultureInfo enUS = new CultureInfo("en-US", false);

        public static string[] LatitudeDecimalDegreesToString(this double dm)
        {
            bool isPositive = dm >= 0;
            // Rounded to the printed 0.0001 minute first, so minutes never show as 60.0000.
            dm = Math.Round(Math.Abs(dm) * 600000) / 600000;
            // The cast truncates to whole degrees, e.g. 12.5 gives d=12 and minutes 30.0000, so
            // "1230.0000" with "N".
            byte d = (byte)dm;
            return new string[]{
                String.Format("{0:00}{1}", d, ((dm - d) * 60).ToString("00.0000", CultureInfo.InvariantCulture)),
                isPositive ? "N" : "S"
            };
        }

        public static string[] LongitudeDecimalDegreesToString(this double dm)
        {
            bool isPositive = dm >= 0;
            dm = Math.Round(Math.Abs(dm) * 600000) / 600000;
            byte d = (byte)dm;
            return new string[]{
                String.Format("{0:000}{1}", d, ((dm - d) * 60).ToString("00.0000", CultureInfo.InvariantCulture)),
                isPositive ? "E" : "W"
            };
        }

        public static double PositionToDecimalDegrees(this string dm, string dir)
        {
            if (String.IsNullOrEmpty(dir) || dir.Length > 1)
                throw new ArgumentException("Argument must be string with length equal to 1", "dir");
            return PositionToDecimalDegrees(dm, Char.Parse(dir));
        }

        public static double PositionToDecimalDegrees(this string dm, char dir)
        {
            if (dm == null)
                throw new ArgumentNullException("dm");
            int dotPosition = dm.IndexOf('.');
            dotPosition = dotPosition == -1 ? dm.Length : dotPosition;
            // Fewer than four characters before the dot leaves fewer than two degree digits.
            if (dotPosition < 4)
            {
                throw new ArgumentException("Position string has invalid length", dm);
            }
            try
            {
                // The last two digits before the dot are minutes, e.g. "4807.038" gives 48 +
                // 7.038/60 = 48.1173.
                Double value_m = Double.Parse(dm.Substring(dotPosition - 2), enUS);
                int value_d = Int32.Parse(dm.Substring(0, dotPosition - 2), enUS);
                if (dir == 'S' || dir == 'W')
                    return -(value_d + value_m / 60);
                else if (dir == 'N' || dir == 'E')
                    return value_d + value_m / 60;
                else
                    throw new Exception(String.Format("Direction value '{0}' is out of range", dir));
            }
            catch (Exception ex)
            {
                // Every failure, including an unknown direction, is rethrown with the input text
                // and the original exception as inner.
                throw new Exception(String.Format("Unable to parse degreesminutes value '{0}'", dm), ex);
            }
        }
    }
}

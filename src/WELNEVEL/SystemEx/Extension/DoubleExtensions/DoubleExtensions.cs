/*
 * Compares doubles within a tolerance and converts between degrees and radians.
 */
using System;

namespace WELNEVEL.SystemEx.Extension.DoubleExtensions
{
    public static class DoubleExtensions
    {
        public static bool EqualsInTolerance(this double a, double b, double tolerance)
        {
            // The comparison is strict: a difference equal to the tolerance counts as unequal, and
            // with a tolerance of 0 nothing is equal.
            return (Math.Abs(a - b) < tolerance);
        }

        public static bool GreatThanInTolerance(this double a, double b, double tolerance)
        {
            // a is greater only when it exceeds b by at least the tolerance; with a tolerance of
            // 0.1, 1.05 is not greater than 1.0.
            return !EqualsInTolerance(a, b, tolerance) && a > b;
        }

        public static bool LessThanInTolerance(this double a, double b, double tolerance)
        {
            return !EqualsInTolerance(a, b, tolerance) && a < b;
        }

        public static double DegreesToRadians(this double deg)
        {
            return deg * Math.PI / 180.0;
        }

        public static double RadiansToDegrees(this double rad)
        {
            return rad * 180.0 / Math.PI;
        }
    }
}

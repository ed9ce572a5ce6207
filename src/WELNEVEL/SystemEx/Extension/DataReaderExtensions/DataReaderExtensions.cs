/*
 * Reads one named column of the reader's current row and converts it. A database null becomes a
 * fixed fallback for each type: null, 0, NaN, DateTime.MinValue or false. ToList instead drains
 * the reader and copies each remaining row into an object array.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace WELNEVEL.SystemEx.Extension.DataReaderExtensions
{
    public static class DataReaderExtensions
    {
        public static int? ToNullableInt(this IDataReader reader, string column)
        {
            object value = reader[column];

            // Null maps to null rather than 0, so callers can tell a missing value from a stored
            // zero.
            if (DBNull.Value.Equals(value))
                return null;
            else
                return Convert.ToInt32(value);
        }

        public static long ToLong(this IDataReader reader, string column)
        {
            object value = reader[column];

            if (DBNull.Value.Equals(value))
                return 0;
            else
                return Convert.ToInt64(value);
        }

        public static double ToDouble(this IDataReader reader, string column)
        {
            object value = reader[column];

            // NaN marks a database null, since a plain double has no null.
            if (DBNull.Value.Equals(value))
                return double.NaN;
            else
                return Convert.ToDouble(value);
        }

        public static int ToInt(this IDataReader reader, string column)
        {
            if (reader[column] != DBNull.Value)
                return Convert.ToInt32(reader[column]);
            else
                return 0;
        }

        public static DateTime ToDateTime(this IDataReader reader, string column)
        {
            if (reader[column] != DBNull.Value)
                return Convert.ToDateTime(reader[column]);
            else
                return DateTime.MinValue;
        }

        /// <summary>
        /// Because object.ToString takes no argument, reader.ToString(column) binds to this
        /// extension.
        /// </summary>
        public static string ToString(this IDataReader reader, string column)
        {
            if (reader[column] != DBNull.Value)
                return reader[column].ToString();
            else
                return null;
        }

        public static bool ToBoolean(this IDataReader reader, string column)
        {
            if (reader[column] != DBNull.Value)
                return Convert.ToBoolean(reader[column]);
            else
                return false;
        }

        public static List<object[]> ToList(this IDataReader reader)
        {
            List<object[]> list = new List<object[]>();
            // FieldCount is read once, so every row array has one slot per column of the current
            // result set.
            int fields = reader.FieldCount;

            // Each Read moves to the next row. Rows read before the call are skipped, and the
            // reader is exhausted at the end.
            while (reader.Read())
            {
                object[] values = new object[fields];

                reader.GetValues(values);
                list.Add(values);
            }

            return list;
        }
    }
}

/*
 * Decodes a whole byte array or a slice of it into a string, using either a given encoding or
 * Encoding.Default, whose code page depends on the runtime and machine.
 */
using System;

namespace System
{
    public static class ByteExtensions
    {
        public static String GetString(this Byte[] value)
        {
            return GetString(value, System.Text.Encoding.Default);
        }
        public static String GetString(this Byte[] value, System.Text.Encoding encoding)
        {
            return encoding.GetString(value);
        }

        public static String GetString(this Byte[] value, int index, int length)
        {
            return GetString(value, index, length, System.Text.Encoding.Default);
        }

        public static String GetString(this Byte[] value, int index, int length, System.Text.Encoding encoding)
        {
            // A slice that covers the whole array is decoded directly, which skips the copy.
            if (index == 0 && value.Length == length)
            {
                return encoding.GetString(value);
            }
            var subset = new byte[length];
            Array.Copy(value, index , subset, 0, length);
            return encoding.GetString(subset);
        }
    }
}

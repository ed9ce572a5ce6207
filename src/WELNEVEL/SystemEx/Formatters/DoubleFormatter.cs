/*
 * Formats arguments for composite formatting, printing a NaN double as the string given to the
 * constructor and everything else normally; GetFormat hands itself out when asked for
 * ICustomFormatter, so String.Format with this provider sends each argument through Format.
 */
using System;

namespace WELNEVEL.SystemEx.Formatters
{
    public class DoubleFormatter : IFormatProvider, ICustomFormatter
    {
        private string _nanRepresentation;

        public DoubleFormatter(string nanRepresentation) {
            _nanRepresentation = nanRepresentation;
        }

        #region IFormatProvider Members

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (arg is double)
            {
                // CompareTo is used because it treats NaN as equal to NaN, whereas arg ==
                // double.NaN would always be false.
                if (double.NaN.CompareTo(arg) == 0)
                {
                    return _nanRepresentation;
                }
            }
            if (arg is IFormattable) return ((IFormattable)arg).ToString(format, formatProvider);
            // Non-formattable values fall back to ToString, and null becomes an empty string.
            return arg == null ? string.Empty : arg.ToString();
        }

        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        #endregion
    }
}

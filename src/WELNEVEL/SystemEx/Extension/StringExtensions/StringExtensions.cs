using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace WELNEVEL.SystemEx.Extension.StringExtensions
{
	/// <summary>
	/// Set of string extension methods.
	/// </summary>
	public static class StringExtensions
	{
                 /// <summary>
                 /// Marked obsolete with the error flag set, so any call fails to compile and the
                 /// message names the overload to use instead.
                 /// </summary>
                 [Obsolete("The method was replaced with overloaded 'ParseDouble' with possibility to define a default value", true)]
		public static double ParseDoubleOrNaN(this string value) {
            double ret;
            // Only a decimal point is allowed, so a sign gives NaN: "-1" gives NaN, while "1,5"
            // becomes "1.5" and gives 1.5.
            if (value == "" || !Double.TryParse(value.Replace(",", "."), NumberStyles.AllowDecimalPoint, new CultureInfo("en-US", false), out ret))
            {
                ret = double.NaN;
            }
            return ret;
		}
        [Obsolete("The method was replaced with overloaded 'ParseInt' with possibility to define a default value", true)]
		public static int ParseIntOrZero(this string str) {
            try
            {
                // Convert.ToInt32 returns 0 for null, and any format or overflow failure is also
                // turned into 0.
                return Convert.ToInt32(str, new CultureInfo("en-US", false));
            }
            catch
            {
                return 0;
            }
        }

        [Obsolete("The method was replaced with overloaded 'ParseLong' with possibility to define a default value", true)]
        public static long ParseLongOrZero(this string str)
        {
            try
            {
                return Convert.ToInt64(str, new CultureInfo("en-US", false));
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks whether the given string represents valid double value
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsNumber(this string s)
        {
            // The text "NaN" counts as not a number, because ParseDouble maps a parsed NaN back to
            // the NaN default.
            return (!double.IsNaN(s.ParseDouble(double.NaN)));
        }

        /// <summary>
        /// Converts string to Boolean representation.
        /// </summary>
        /// <param name="value">Input string.</param>
        /// <returns>Boolean value.</returns>
		public static bool ParseBoolean(this string value)
		{
			// Boolean.Parse accepts only "True" or "False" in any letter case, with surrounding
			// white space; "1", "yes" or null throw.
			return Boolean.Parse(value);
		}

        /// <summary>
        /// Converts string to Boolean representation.
        /// </summary>
        /// <param name="value">Input string.</param>
        /// <param name="def">Default</param>
        /// <returns>Boolean value.</returns>
		public static bool ParseBoolean(this string value, bool def)
		{
			bool ret;
			// Accepts the same words as the overload above; anything else, null included, returns
			// def.
			return Boolean.TryParse(value, out ret)? ret: def;
		}

        /// <summary>
        /// Converts string to double valu ewith the default .. that might fail.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ParseDouble(this string value)
        {
            var ret = 0.0;
            // Tries the current culture first, without group separators, so that under en-US "1,5"
            // is not read as 15; only text that culture rejects is retried under en-US with commas
            // turned into dots. If both fail, a FormatException is thrown, and a null value throws
            // from Replace.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out ret)) ret = double.Parse(value.Replace(',', '.'), new CultureInfo("en-US", false));
            return ret;
        }

		/// <summary>
		/// Converts string to double representation.
		/// </summary>
		/// <param name="value">Input string.</param>
		/// <param name="def">Default value to use if parsing fails.</param>
		/// <returns>double value.</returns>
		public static double ParseDouble(this string value, double def)
		{
		    return ParseDouble(value, def, false);
		}

        /// <summary>
        /// Converts string to double representation.
        /// </summary>
        /// <param name="value">Input string.</param>
        /// <param name="def">Default value to use if parsing fails.</param>
        /// <param name="allowNaN"></param>
        /// <returns>double value.</returns>
        public static double ParseDouble(this string value, double def, bool allowNaN)
        {
            var ret = 0.0;
            // Same two-step order as the single-argument overload, but a failure, null included,
            // gives def instead of throwing. NumberStyles.Any also lets the retry accept signs,
            // exponents and currency symbols.
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out ret)) {
                if (!double.TryParse(value?.Replace(',', '.'), NumberStyles.Any, new CultureInfo("en-US", false), out ret))
                {
                    ret = def;
                }
            }
            // A parsed "NaN" is replaced by def unless allowNaN is set. For example, def = 0 with
            // allowNaN false turns "NaN" into 0.
            return (!allowNaN && double.IsNaN(ret)) ? def : ret;
        }

        /// <summary>
        /// Converts string to byte representation.
        /// </summary>
        /// <param name="str">Input string.</param>
        /// <returns>byte value.</returns>
        public static byte ParseByte(this string str)
        {
            // Null gives 0, while "256" throws OverflowException.
            return Convert.ToByte(str, new CultureInfo("en-US", false));
        }

        /// <summary>
        /// Converts string to byte representation.
        /// </summary>
        /// <param name="str">Input string.</param>
        /// <param name="def">Default value to use if parsing fails.</param>
        /// <returns>byte value.</returns>
        public static byte ParseByte(this string str, byte def)
        {
            byte ret;
            // TryParse uses the current culture here, unlike the en-US parse above; out-of-range
            // text such as "256", or null, gives def.
            return Byte.TryParse(str, out ret) ? ret : def;
        }

		/// <summary>
		/// Converts string to int representation.
		/// </summary>
		/// <param name="str">Input string.</param>
		/// <returns>int value.</returns>
		public static int ParseInt(this string str)
		{
			// Null gives 0; text outside the Int32 range throws OverflowException.
			return Convert.ToInt32(str, new CultureInfo("en-US", false));
		}

		/// <summary>
		/// Converts string to int representation.
		/// </summary>
		/// <param name="str">Input string.</param>
		/// <param name="def">Default value to use if parsing fails.</param>
		/// <returns>int value.</returns>
		public static int ParseInt(this string str, int def)
		{
			int ret;
			// Uses the current culture; any failure, null included, gives def.
			return Int32.TryParse(str, out ret) ? ret : def;
		}

		/// <summary>
		/// Converts string to long representation.
		/// </summary>
		/// <param name="str">Input string.</param>
		/// <returns>long value.</returns>
		public static long ParseLong(this string str)
		{
			return Convert.ToInt64(str, new CultureInfo("en-US", false));
		}

        /// <summary>
        /// Converts string to long representation.
        /// </summary>
        /// <param name="str">Input string.</param>
        /// <returns>long value.</returns>
        public static long ParseLong(this string str, IFormatProvider formatProvider)
        {
            return Convert.ToInt64(str, formatProvider);
        }

        public static long ParseLong(this string str, IFormatProvider formatProvider, NumberStyles numberStyles)
        {
            // Unlike Convert.ToInt64, long.Parse throws ArgumentNullException on null instead of
            // returning 0.
            return long.Parse(str, numberStyles, formatProvider);
        }

        public static long ParseHexToLong(this string str)
        {
            // HexNumber takes bare hex digits with no "0x" prefix and no sign. "FF" gives 255, and
            // sixteen F's give -1 because they fill all 64 bits.
            return long.Parse(str, NumberStyles.HexNumber, new CultureInfo("en-US", false));
        }

		/// <summary>
		/// Converts string to long representation.
		/// </summary>
		/// <param name="str">Input string.</param>
		/// <param name="def">Default value to use if parsing fails.</param>
		/// <returns>long value.</returns>
		public static long ParseLong(this string str, long def)
		{
			long ret;
			// Uses the current culture; any failure gives def.
			return Int64.TryParse(str, out ret) ? ret : def;
		}


		/// <summary>
		/// Removes diacritic from the string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
        public static string ToAscii(this string s)
        {
            string toReturn = "";
            // badChars and goodChars are paired by index, so both must keep the same order and
            // length (58). A letter added to one needs its counterpart at the same position in the
            // other.
            var badChars = new Char[58]{'á','â','ă','ä','č','ć','ď','ě','é','ë','í','ĺ','ľ','ň','ń','ó','ö','ő','ô','ř','š','ť','ú','ů','ű','ü','ý','ž','ź',
                                        'Á','Â','Ă','Ä','Č','Ć','Ď','Ě','É','Ë','Í','Ĺ','Ľ','Ń','Ň','Ó','Ö','Ő','Ô','Ř','Š','Ť','Ú','Ů','Ű','Ü','Ý','Ž','Ź' };
            var goodChars = "aaaaccdeeeillnnoooorstuuuuyzzAAAACCDEEEILLNNOOOORSTUUUUYZZ";

            char c, d;
            int charIndex = -1;

            // s must not be null, because s.Length throws on null.
            for (int i = 0; i < s.Length; i++) {
                c = s[i];
                charIndex = Array.IndexOf(badChars, c);

                // Characters outside the table pass through unchanged. For example, "Příliš"
                // becomes "Prilis", but "ß" stays as it is.
                if (charIndex == -1) toReturn += c;

                else {
                    d = goodChars[charIndex];

                    toReturn += d;
                }
            }

            return toReturn;
        }

		/// <summary>
		/// Evaluates system expressions in the string.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
        public static string EvaluateEnvironmentVariables(this string s) {
			// Null passes through. The placeholders are matched as exact, case-sensitive tokens.
			if (s == null) return null;

			// When BaseDirectory ends with a separator, GetDirectoryName only strips that
			// separator: "C:\App\" becomes "C:\App".
			if (s.Contains("$(APPLICATION_DIRECTORY)")) {
				s = s.Replace("$(APPLICATION_DIRECTORY)",
					Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
			}

			// GetCallingAssembly returns the assembly that called this method, so the result
			// depends on the caller.
			if (s.Contains("$(ASSEMBLY_DIRECTORY)")) {
				s = s.Replace("$(ASSEMBLY_DIRECTORY)",
					Path.GetDirectoryName(new Uri(Assembly.GetCallingAssembly().EscapedCodeBase).LocalPath));
			}

			// Going through Uri.LocalPath turns the escaped file URI into a plain local path.
			if (s.Contains("$(APPLICATION_ASSEMBLY)")) {
				s = s.Replace("$(APPLICATION_ASSEMBLY)",
					new Uri(Assembly.GetEntryAssembly().EscapedCodeBase).LocalPath);
			}

			if (s.Contains("$(APPLICATION_NAME)")) {
				s = s.Replace("$(APPLICATION_NAME)",
					Path.GetFileNameWithoutExtension(new Uri(Assembly.GetEntryAssembly().EscapedCodeBase).LocalPath));
			}

			if (s.Contains("$(APPLICATION_ASSEMBLY_NAME)")) {
				s = s.Replace("$(APPLICATION_ASSEMBLY_NAME)",
					Path.GetFileName(new Uri(Assembly.GetEntryAssembly().EscapedCodeBase).LocalPath));
			}


			// Resolves to the folder one level above the one holding the per-user local config
			// file.
			if (s.Contains("$(APPLICATION_USERLOCAL_DIRECTORY)")) {
				s = s.Replace("$(APPLICATION_USERLOCAL_DIRECTORY)",
					Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath), "..")));
            }
            // The placeholders are replaced before %VAR% expansion, so any %NAME% text inside a
            // substituted path is expanded as well.
            return ExpandEnvironmentVariables(s);
		}

		/// <summary>
		/// Expands the environment variables in the string.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
        public static string ExpandEnvironmentVariables(this string name)
        {
            if (name == null)
                return null;

            // NOTE: using string split as env var value can contain '%'...
            string[] parts = name.Split('%');

            // A string with fewer than two '%' characters cannot enclose a name, so it is returned
            // unchanged.
            if (parts.Length < 3) 
                return name;

            var sb = new StringBuilder(parts[0]);
            // A non-null part holds the value just substituted, which means the next segment is
            // literal text following the closing '%'.
            string part = null;

            // The last segment is never a name, because no closing '%' follows it.
            for (int i = 1; i < parts.Length - 1; i++)
            {
                if (part != null)
                {
                    // Last part was the env var, add this part
                    sb.Append(parts[i]);

                    // make sure we don't chew on this part again
                    part = null;
                }
                else
                {
                    // get the value of the env var
                    part = Environment.GetEnvironmentVariable(parts[i], EnvironmentVariableTarget.Process);
                    // The lookup order is process, then user, then machine; the first hit wins.
                    if (part == null)
                    {
                        // Try for user env var
                        part = Environment.GetEnvironmentVariable(parts[i], EnvironmentVariableTarget.User);
                        if (part == null)
                        {
                            // Try for system env var
                            part = Environment.GetEnvironmentVariable(parts[i], EnvironmentVariableTarget.Machine);
                        }
                    }

                    // An unknown name keeps its opening '%', and its closing '%' then opens the
                    // next candidate name.
                    if (part == null)
                    {
                        sb.Append('%');
                        sb.Append(parts[i]);
                    }
                    else
                    {
                        sb.Append(part);
                    }
                }
            }

            // Restores the closing '%' when the last candidate was not resolved, so "%NOPE%x"
            // comes back unchanged.
            if (part == null)
            {
                sb.Append('%');
            }
            sb.Append(parts[parts.Length - 1]);
            return sb.ToString();
        }

		/// <summary>
		/// Gets bytes representation of the string with the default encoding.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static byte[] GetBytes(this string value)
		{
			// On .NET Framework, Encoding.Default is the machine's ANSI code page, so the
			// resulting bytes can differ from one machine to another.
			return GetBytes(value, Encoding.Default);
		}

		/// <summary>
		/// Gets bytes representation of the string with the specific encoding.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public static byte[] GetBytes(this string value, Encoding encoding)
		{
			return encoding.GetBytes(value);
		}

		/// <summary>
		/// Checks whether the string matches the given regular expression pattern.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="regexp"></param>
		/// <returns></returns>
		public static bool IsMatch(this string value, string regexp)
		{
			return Regex.IsMatch(value, regexp);
		}

		/// <summary>
		/// Removes s2 from the start of s1. Throws exception if they are not equal.
		/// </summary>
		/// <param name="s1"></param>
		/// <param name="s2"></param>
		/// <returns></returns>
		public static string Sub(this string s1, string s2) {
			if (s1 == null) throw new ArgumentNullException();
			if (String.IsNullOrEmpty(s2)) return s1;
			// StartsWith(string) compares using the current culture, not ordinal rules.
			if (!s1.StartsWith(s2)) throw new InvalidOperationException("The first operand must start with the second one");
			return s1.Substring(s2.Length);

		}

		/// <summary>
		/// For example, "ab" repeated 3 times gives "ababab", and 0 gives "". A null s also gives
		/// "", because appending null adds nothing.
		/// </summary>
		public static string Multiply(this string s, int num)
		{
			if (num < 0) throw new ArgumentException("The multiplicator must be greater or equal to zero");
			var sb = new StringBuilder();
			for (int i = 0; i < num; i++)
			{
				sb.Append(s);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Performs enum parsing from string (ignoring case)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="type">enum type to search for</param>
		/// <returns>enum item with the given name or exception (this operation mimics the Enum.Parse(Type, string) method)</returns>
		public static T ParseEnum<T>(this string type)
		{
			return ParseEnum<T>(type, true);
		}

		/// <summary>
		/// Performs enum parsing from string
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="type">enum type to search for</param>
		/// <param name="ignoreCase">true to ignore case; false to regard case.</param>
		/// <returns>enum item with the given name or exception (this operation mimics the Enum.Parse(Type, string, bool)) method)</returns>
		public static T ParseEnum<T>(this string type, bool ignoreCase)
		{
			// Enum.Parse also accepts numeric text and comma-separated names, so "5" yields value
			// 5 even when no member has it. Null throws, and a T that is not an enum throws
			// ArgumentException.
			return (T)Enum.Parse(typeof(T), type, ignoreCase);
		}

		/// <summary>
		/// Performs enum parsing from string
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="type">enum type to search for</param>
		/// <param name="ignoreCase">true to ignore case; false to regard case.</param>
		/// <param name="defaultValue">is the value to be returned in case the enum item with the given name was not found</param>
		/// <returns>enum item with the given name or default value (this operation mimics the Enum.Parse(Type, string, bool)) method)</returns>
		public static T ParseEnum<T>(this string type, bool ignoreCase, T defaultValue)
		{
			// Every failure is caught, whether it comes from null, an unknown name or a non-enum
			// T, and each one returns defaultValue.
			try
			{
				return (T)Enum.Parse(typeof(T), type, ignoreCase);
			}
			catch
			{
				return defaultValue;	
			}
		}

        /// <summary>
        /// Returns path1 relative to path2, and both paths must be absolute. A directory given as
        /// path2 needs a trailing '\': against "C:\a\", "C:\a\b\c.txt" gives "b\c.txt", but against
        /// "C:\a" it gives "a\b\c.txt".
        /// </summary>
        public static string MakeRelativePath(this string path1, string path2)
        {
            Uri fullPath = new Uri(path1);
            Uri pathTo = new Uri(path2);
            var result = Uri.UnescapeDataString(pathTo.MakeRelativeUri(fullPath).ToString());
            return result.Replace('/', '\\');
        }

        /// <summary>
        /// Parses the angle value from DMS (Degrees Minutes Seconds) representation.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static double ParseAngle(this string value)
        {
            double angle = 0;

            string[] res = ParseAngleSections(value);

            for (int i = 0; i < res.Length; i++) {
                // Section i is weighted by 1/60^i. "60° 30' 30.5\" W" gives 60 + 30/60 + 30.5/3600
                // ≈ 60.50847. The direction letter parses to the default 0, so it adds nothing.
                angle += res[i].ParseDouble(0) / Math.Pow(60, i);
            }

            // Only an exact uppercase W or S negates the angle; E, N or no letter keeps the sign.
            if (res.Contains("W") || res.Contains("S")) angle *= -1;
            return angle;
        }

        /// <summary>
        /// Splits the DMS angle from the string in format &quot;60° 30' 30.5\&quot; W&quot;, &quot;60° 30.5' N&quot; or &quot;60.349° S&quot; into easy to parse form.
        /// </summary>
        /// <param name="value">Value to parse</param>
        /// <returns>Array of strings [0] - Degrees part [1] - Minutes part [2] - Seconds part [3] - Characther part</returns>
        public static string[] ParseAngleSections(this string value)
        {
            // The patterns are anchored only at the start, so trailing text is ignored. They are
            // tried as DMS, then DM, then D, because a shorter pattern also matches a prefix of a
            // longer form: "60 30 30" would match d as plain 60.
            string dms = @"^(?<degrees>0*[0-9]{1,3})(° *| +)(?<minutes>0*[0-9]{1,2})(' *| +)(?<seconds>(0*[0-9]{1,2}((\.|,)[0-9]*)?))\""? *(?<direction>[EWNS]?)";
            string dm = @"^(?<degrees>0*[0-9]{1,3})(° *| +)(?<minutes>(0*[0-9]{1,2}((\.|,)[0-9]*)?))'? *(?<direction>[EWNS]?)";
            string d = @"^(?<degrees>(0*[0-9]{1,3}((\.|,)[0-9]*)?))°? *(?<direction>[EWNS]?)";

            string[] res = null;
            Match m;
            if ((m = Regex.Match(value, dms)).Success) 
            {
                // The array holds 4, 3 or 2 items, always with the direction last (possibly
                // empty); ParseAngle relies on this layout.
                res = new string[4];
                res[0] = m.Groups["degrees"].Value;
                res[1] = m.Groups["minutes"].Value;
                res[2] = m.Groups["seconds"].Value;
                res[3] = m.Groups["direction"].Value;
            }

	        else if ((m = Regex.Match(value, dm)).Success) 
            {
                res = new string[3];
                res[0] = m.Groups["degrees"].Value;
                res[1] = m.Groups["minutes"].Value;
                res[2] = m.Groups["direction"].Value;
            }

            else if ((m = Regex.Match(value, d)).Success) 
            {
                res = new string[2];
                res[0] = m.Groups["degrees"].Value;
                res[1] = m.Groups["direction"].Value;
            }

            else {
                // No range is checked, so degrees up to 999 and minutes up to 99 are accepted.
                throw new ArgumentException("The argument value is not in valid coordinate format: " + value);
            }

            return res;
        }

        /// <summary>
        /// Parses string containing distance information. The format is in form 5.0 cm. Allow '.' or ',' numbers, doesn't allow numbers with exponents.
        /// </summary>
        /// <param name="value">String to parse</param>
        /// <param name="units">OUT parameter with undefined content in case the operation fails</param>
        /// <returns>double.NaN if unsuccessfull, double other wise</returns>
        public static double ParseDistance(this string value, out string units)
        {
            string number;
            ParseDistanceSections(value, out number, out units);
            // A sign is not part of the distance group, so "-5 m" gives NaN. "cm" alone gives NaN
            // with units "cm".
            if (string.IsNullOrEmpty(number)) return double.NaN;
            return number.ParseDouble(double.NaN);
        }

        /// <summary>
        /// Parses string containing distance information. The format is in form 5.0 cm. Allows ., and numbers, whitespaces in number and units and doesn't allow numbers with exponents.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="numberSection">OUT parameter with undefined content in case the operation fails</param>
        /// <param name="unitsSection">OUT parameter with undefined content in case the operation fails</param>
        public static void ParseDistanceSections(this string value, out string numberSection, out string unitsSection)
        {
            // Every part of the pattern is optional, so any non-null string matches. Units keep
            // only the word characters after white space: "5 m/s" gives "m", and "5e3" gives 5
            // with units "e3".
            string regex = @"^(?<distance>[0-9]*[.|,]*[0-9]*)(?<units>[\s]{0,99}\w*)";
            numberSection = "";
            // unitsSection stays null only if the match fails, which a non-null value never
            // causes.
            unitsSection = null;
            Match m;
            if ((m = Regex.Match(value, regex)).Success)
            {
                numberSection = m.Groups["distance"].Value;
                unitsSection = m.Groups["units"].Value;
                if (!string.IsNullOrEmpty(unitsSection)) unitsSection = unitsSection.Trim();
            }
        }

        public static bool ContainsIgnoreCase(this string source, string toCheck)
        {
            // The comparison is ordinal and culture-independent. An empty toCheck returns true,
            // and a null in either argument throws.
            return source.IndexOf(toCheck, StringComparison.OrdinalIgnoreCase) >= 0;
        }
	}
}

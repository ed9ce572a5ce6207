/*
 * Checks the string extension methods: culture-sensitive number parsing with optional fallback
 * values, enum parsing, angle and distance parsing, text helpers, and environment-variable
 * expansion. Overloads given a default return it on bad input. Overloads without one throw
 * FormatException, OverflowException or ArgumentException. Number tests run under both fr-FR and
 * en-US scopes, so comma and dot decimal separators are exercised in each.
 */
using System;
using System.IO;
using System.Text;
using WELNEVEL.SystemEx.Extension.ArrayExtensions;
using WELNEVEL.SystemEx.Extension.StringExtensions;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class StringExtensionsTests
    {
        [Fact]
        public void ParseNumbers()
        {
            // fr-FR takes the comma; the dot is retried as en-US.
            using (new CultureScope("fr-FR"))
            {
                Assert.Equal(1.5, "1,5".ParseDouble());
                Assert.Equal(1.5, "1.5".ParseDouble(0));
                Assert.Equal(7, "abc".ParseDouble(7));
                // NaN parses as a double, yet the default is returned unless the third argument is
                // true.
                Assert.Equal(7, "NaN".ParseDouble(7));
                Assert.True(double.IsNaN("NaN".ParseDouble(7, true)));
                Assert.Throws<FormatException>(() => "abc".ParseDouble());
                Assert.True("2.5".IsNumber());
                Assert.False("abc".IsNumber());
            }
            using (new CultureScope("en-US"))
            {
                // The comma is a decimal point, not the en-US group separator; null gives the default.
                Assert.Equal(1.5, "1,5".ParseDouble());
                Assert.Equal(1.5, "1,5".ParseDouble(0));
                Assert.Equal(7, ((string)null).ParseDouble(7));
                Assert.False(((string)null).IsNumber());
                Assert.Equal(42, "42".ParseInt());
                Assert.Equal(5, "x".ParseInt(5));
                Assert.Equal(-9000000000L, "-9000000000".ParseLong());
                Assert.Equal(3L, "x".ParseLong(3L));
                Assert.Equal(255, "255".ParseByte());
                // 256 is outside the byte range: with a default the fallback 1 comes back, and
                // without one the parse overflows.
                Assert.Equal(1, "256".ParseByte(1));
                Assert.Throws<OverflowException>(() => "256".ParseByte());
                Assert.Equal(255L, "FF".ParseHexToLong());
                // Sixteen F digits fill all 64 bits and read as two's-complement -1 instead of
                // overflowing.
                Assert.Equal(-1L, "FFFFFFFFFFFFFFFF".ParseHexToLong());
                Assert.True("True".ParseBoolean());
                // A default turns unrecognised text into that value. Without one, only Boolean's
                // own spellings parse.
                Assert.True("yes".ParseBoolean(true));
                Assert.Throws<FormatException>(() => "yes".ParseBoolean());
            }
        }

        [Fact]
        public void ParseEnum()
        {
            Assert.Equal(DayOfWeek.Monday, "monday".ParseEnum<DayOfWeek>());
            // Matching ignores case by default. Passing false makes it case-sensitive, so
            // lowercase monday fails.
            Assert.Throws<ArgumentException>(() => "monday".ParseEnum<DayOfWeek>(false));
            // With the first argument true and unknown text, the supplied fallback is returned
            // instead of throwing.
            Assert.Equal(DayOfWeek.Sunday, "nope".ParseEnum(true, DayOfWeek.Sunday));
        }

        [Fact]
        public void AnglesAndDistances()
        {
            using (new CultureScope("en-US"))
            {
                // The parts add as d + m/60 + s/3600, giving 60 + 0.5 + 0.0084722 ≈ 60.5084722,
                // and W makes it negative.
                Assert.Equal(-(60 + 30 / 60.0 + 30.5 / 3600), "60° 30' 30.5\" W".ParseAngle(), 1e-12);
                Assert.Equal(60 + 30.5 / 60, "60° 30.5' N".ParseAngle(), 1e-12);
                // S also negates, and a lone decimal degree value passes through unchanged.
                Assert.Equal(-60.349, "60.349° S".ParseAngle(), 1e-12);
                Assert.Equal(new[] { "60", "30", "30", "E" }, "60 30 30 E".ParseAngleSections());
                // With no hemisphere letter, the last section is empty. Two numbers give three
                // sections, not four.
                Assert.Equal(new[] { "60", "30.5", "" }, "60 30.5".ParseAngleSections());
                Assert.Throws<ArgumentException>(() => "north".ParseAngle());

                string units;
                Assert.Equal(5.5, "5.5 cm".ParseDistance(out units));
                Assert.Equal("cm", units);
                // Units without a number give NaN rather than an exception.
                Assert.True(double.IsNaN("km".ParseDistance(out units)));
                string number;
                "12,5km".ParseDistanceSections(out number, out units);
                Assert.Equal("12,5", number);
                Assert.Equal("km", units);
            }
        }

        [Fact]
        public void TextHelpers()
        {
            // Letters with diacritics become their base letters, and spaces are kept.
            Assert.Equal("Prilis zlutoucky kun", "Příliš žluťoučký kůň".ToAscii());
            Assert.Equal("def", "abcdef".Sub("abc"));
            Assert.Throws<ArgumentNullException>(() => ((string)null).Sub("a"));
            // The prefix must be present. Its absence throws instead of returning the input
            // unchanged.
            Assert.Throws<InvalidOperationException>(() => "abc".Sub("x"));
            Assert.Equal("ababab", "ab".Multiply(3));
            Assert.Throws<ArgumentException>(() => "ab".Multiply(-1));
            Assert.True("abc123".IsMatch(@"^[a-c]+\d+$"));
            Assert.True("Hello World".ContainsIgnoreCase("WORLD"));
            // The result uses backslashes and a plain space, so it is a relative file path rather
            // than an escaped URI.
            Assert.Equal(@"b\c.txt", "file:///a/b/c.txt".MakeRelativePath("file:///a/"));
            Assert.Equal(@"a b\c.txt", "file:///x/a b/c.txt".MakeRelativePath("file:///x/"));

            byte[] bytes = "héllo".GetBytes(Encoding.UTF8);
            // é takes two bytes in UTF-8, so five characters give six bytes.
            Assert.Equal(6, bytes.Length);
            Assert.Equal("héllo", ArrayExtensions.GetString(bytes, Encoding.UTF8));
            Assert.Equal("héllo", ByteExtensions.GetString(bytes, 0, 6, Encoding.UTF8));
            // Offset 3 skips h and the two bytes of é, leaving llo.
            Assert.Equal("llo", ByteExtensions.GetString(bytes, 3, 3, Encoding.UTF8));
        }

        [Fact]
        public void EnvironmentText()
        {
            Environment.SetEnvironmentVariable("WELNEVEL_TEST_A", "va");
            try
            {
                // Unknown variables stay as written, and each of two adjacent references expands
                // separately.
                Assert.Equal("va-%WELNEVEL_NOPE%-vava", "%WELNEVEL_TEST_A%-%WELNEVEL_NOPE%-%WELNEVEL_TEST_A%%WELNEVEL_TEST_A%".ExpandEnvironmentVariables());
                Assert.Equal("%WELNEVEL_NOPE%x", "%WELNEVEL_NOPE%x".ExpandEnvironmentVariables());
                // $(APPLICATION_DIRECTORY) becomes the base directory passed through
                // Path.GetDirectoryName, and %...% variables expand in the same call.
                Assert.Equal(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + "|va",
                    "$(APPLICATION_DIRECTORY)|%WELNEVEL_TEST_A%".EvaluateEnvironmentVariables());
                Assert.Null(((string)null).EvaluateEnvironmentVariables());
            }
            finally
            {
                // Cleared afterwards so the variable does not leak into other tests in the same
                // process.
                Environment.SetEnvironmentVariable("WELNEVEL_TEST_A", null);
            }
        }
    }
}

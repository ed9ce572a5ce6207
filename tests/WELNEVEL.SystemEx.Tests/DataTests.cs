/*
 * Covers the double helpers and DoubleFormatter, and the IDataReader extensions on both values and
 * DBNull. It also checks DictionarySerializer round trips through a stream, a text writer and an
 * XML writer, plus the MSSQL full-text clause builder. Tests that format numbers run inside
 * CultureScope("en-US") so the decimal point is fixed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using WELNEVEL.SystemEx.Extension.DataReaderExtensions;
using WELNEVEL.SystemEx.Extension.DoubleExtensions;
using WELNEVEL.SystemEx.Formatters;
using WELNEVEL.SystemEx.Utils;
using Xunit;

namespace WELNEVEL.SystemEx.Tests
{
    public class DataTests
    {
        [Fact]
        public void Doubles()
        {
            Assert.True(1.05.EqualsInTolerance(1.0, 0.1));
            // With zero tolerance even equal values are not counted as equal, so the tolerance
            // bound is exclusive.
            Assert.False(1.0.EqualsInTolerance(1.0, 0));
            // 1.05 is 0.05 above 1.0, within the 0.1 tolerance, so it does not count as greater.
            // 1.2 is 0.2 above, so it does.
            Assert.False(1.05.GreatThanInTolerance(1.0, 0.1));
            Assert.True(1.2.GreatThanInTolerance(1.0, 0.1));
            Assert.True(0.8.LessThanInTolerance(1.0, 0.1));
            Assert.False(1.2.LessThanInTolerance(1.0, 0.1));
            Assert.Equal(Math.PI, 180.0.DegreesToRadians(), 1e-15);
            Assert.Equal(90, (Math.PI / 2).RadiansToDegrees(), 1e-12);
            using (new CultureScope("en-US"))
            {
                // NaN prints as the given "-", 1.5 with F2 prints as "1.50", and null prints as
                // nothing.
                Assert.Equal("-|1.50|", string.Format(new DoubleFormatter("-"), "{0:F2}|{1:F2}|{2}", double.NaN, 1.5, null));
            }
        }

        [Fact]
        public void DataReader()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Big", typeof(long));
            table.Columns.Add("Value", typeof(double));
            table.Columns.Add("When", typeof(DateTime));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Flag", typeof(bool));
            var when = new DateTime(2020, 5, 17, 8, 30, 0);
            table.Rows.Add(5, 6000000000L, 2.5, when, "five", true);
            // An all-DBNull row, read below to check each extension's default.
            table.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

            using (IDataReader reader = table.CreateDataReader())
            {
                Assert.True(reader.Read());
                Assert.Equal(5, reader.ToNullableInt("Id"));
                Assert.Equal(5, reader.ToInt("Id"));
                // 6000000000 is beyond the int range, hence the long column.
                Assert.Equal(6000000000L, reader.ToLong("Big"));
                Assert.Equal(2.5, reader.ToDouble("Value"));
                Assert.Equal(when, reader.ToDateTime("When"));
                Assert.Equal("five", DataReaderExtensions.ToString(reader, "Name"));
                Assert.True(reader.ToBoolean("Flag"));

                Assert.True(reader.Read());
                // The defaults for DBNull are null, 0, 0L, NaN, DateTime.MinValue, null and false.
                Assert.Null(reader.ToNullableInt("Id"));
                Assert.Equal(0, reader.ToInt("Id"));
                Assert.Equal(0L, reader.ToLong("Big"));
                Assert.True(double.IsNaN(reader.ToDouble("Value")));
                Assert.Equal(DateTime.MinValue, reader.ToDateTime("When"));
                Assert.Null(DataReaderExtensions.ToString(reader, "Name"));
                Assert.False(reader.ToBoolean("Flag"));
            }
            // A new reader is needed because the first one has been read to the end.
            using (IDataReader reader = table.CreateDataReader())
            {
                // Each row comes back as an object array, with DBNull left in place.
                List<object[]> rows = reader.ToList();
                Assert.Equal(2, rows.Count);
                Assert.Equal(new object[] { 5, 6000000000L, 2.5, when, "five", true }, rows[0]);
                Assert.Equal(DBNull.Value, rows[1][4]);
            }
        }

        [Fact]
        public void DictionarySerializerRoundTrip()
        {
            var serializer = new DictionarySerializer<int, double>();
            var dictionary = new Dictionary<int, double> { { 1, 0.5 }, { 2, -3.25 } };

            var stream = new MemoryStream();
            serializer.Serialize(dictionary, stream);
            // Rewound so that Deserialize reads from the start of what was written.
            stream.Position = 0;
            Assert.Equal(dictionary, serializer.Deserialize(stream));

            var text = new StringWriter();
            serializer.Serialize(dictionary, text);
            Assert.Equal(dictionary, serializer.Deserialize(new StringReader(text.ToString())));

            var xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                serializer.Serialize(dictionary, writer);
            }
            // The XmlWriter is disposed by its using block before the text is read back, so all of
            // its output has reached the builder.
            Assert.Equal(dictionary, serializer.Deserialize(XmlReader.Create(new StringReader(xml.ToString()))));
        }

        [Fact]
        public void FulltextClause()
        {
            using (new CultureScope("en-US"))
            {
                // Each term is quoted with a trailing * and joined by AND. A comma between digits
                // is read as a decimal separator, so "3,5" becomes 3.5, "7.0" becomes 7, and the
                // quotes around say are dropped.
                Assert.Equal("\"foo*\" AND \"bar*\" AND \"3.5*\" AND \"7*\" AND \"1*\" AND \"say*\"",
                    MSSQLUtils.ConvertToFulltextClause(" foo,bar 3,5 7.0 1, \"say\" "));
            }
        }
    }
}

/*
 * Runs the same scenarios against two StreamExtensions classes, aliased IOStreams and ExStreams,
 * mostly by looping over delegates to both so every assertion covers each one. Integers written by
 * one class are read back by the other, which only passes if both use the same widths and byte
 * order. Other checks cover end-of-stream errors, reading from the current position to the end,
 * copying with optional position restore, and splitting lines on CR, LF and CRLF. The last checks
 * write text with no added bytes and replace longer file content.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using ExStreams = WELNEVEL.SystemEx.Extension.StreamExtensions.StreamExtensions;
using IOStreams = System.IO.StreamExtensions;

namespace WELNEVEL.SystemEx.Tests
{
    /// <summary>
    /// Both stream extension classes, each writing what the other reads.
    /// </summary>
    public class StreamExtensionsTests
    {
        /// <summary>
        /// Six distinct bytes reused as input, so offsets are easy to read off the results.
        /// </summary>
        private static readonly byte[] Six = { 1, 2, 3, 4, 5, 6 };

        [Fact]
        public void IntegersRoundTrip()
        {
            var ms = new MemoryStream();
            IOStreams.WriteInt16(ms, -2);
            IOStreams.WriteInt32(ms, 70000);
            IOStreams.WriteInt64(ms, -5000000000L);
            ExStreams.WriteInt16(ms, -3);
            ExStreams.WriteInt32(ms, -70000);
            ExStreams.WriteInt64(ms, 5000000000L);
            // Rewind so reads start at the first value. The stream holds 2+4+8+2+4+8 = 28 bytes.
            ms.Position = 0;

            Assert.Equal(-2, ExStreams.ReadInt16(ms));
            Assert.Equal(70000, ExStreams.ReadInt32(ms));
            Assert.Equal(-5000000000L, ExStreams.ReadInt64(ms));
            // -3 as a 16-bit two's-complement value is 0xFFFD, so reading it unsigned gives 65533.
            Assert.Equal(65533, IOStreams.ReadUInt16(ms));
            Assert.Equal(-70000, IOStreams.ReadInt32(ms));
            Assert.Equal(5000000000L, IOStreams.ReadInt64(ms));

            // All 28 bytes are consumed, so a single-byte read must throw rather than report end
            // of stream through its return value.
            Assert.Throws<EndOfStreamException>(() => IOStreams.ReadOneByte(ms));
            Assert.Throws<EndOfStreamException>(() => ExStreams.ReadOneByte(ms));
            // One byte is left but two are requested, so a short read must throw instead of
            // returning a partly filled buffer.
            ms.Position = ms.Length - 1;
            Assert.Throws<EndOfStreamException>(() => IOStreams.ReadWholeArray(ms, new byte[2]));
            ms.Position = ms.Length - 1;
            Assert.Throws<EndOfStreamException>(() => ExStreams.ReadWholeArray(ms, new byte[2]));
        }

        [Fact]
        public void ReadToEnd()
        {
            // The second argument is 4, 6 and 0 against a six-byte stream, and every value must
            // still return all six bytes.
            foreach (var read in new Func<Stream, int, byte[]>[] { IOStreams.ReadAllBytes, ExStreams.ReadFully })
            {
                Assert.Equal(Six, read(new MemoryStream(Six), 4));
                Assert.Equal(Six, read(new MemoryStream(Six), 6));
                Assert.Equal(Six, read(new MemoryStream(Six), 0));
            }
            foreach (var read in new Func<Stream, byte[]>[] { IOStreams.ReadAllBytes, ExStreams.ReadFully })
            {
                var ms = new MemoryStream(Six);
                // Reading starts at the current position, not at 0, so the first two bytes are
                // skipped.
                ms.Position = 2;
                Assert.Equal(new byte[] { 3, 4, 5, 6 }, read(ms));
            }
        }

        [Fact]
        public void CopyAndLines()
        {
            foreach (var copy in new Action<Stream, Stream, int, bool>[] { IOStreams.CopyTo, ExStreams.CopyTo })
            {
                var input = new MemoryStream(Six);
                input.Position = 1;
                var output = new MemoryStream();
                // With true, the input position returns to 1 after bytes 2 through 6 are copied.
                // With false, it is left at the end, 6.
                copy(input, output, 4, true);
                Assert.Equal(new byte[] { 2, 3, 4, 5, 6 }, output.ToArray());
                Assert.Equal(1, input.Position);
                copy(input, output, 4, false);
                Assert.Equal(6, input.Position);
            }
            foreach (var readLine in new Func<Stream, string>[] { IOStreams.ReadLine, ExStreams.ReadLine })
            {
                // Mixed terminators: CRLF, a lone CR, LF, then an empty line and a final line with
                // no terminator.
                var ms = new MemoryStream(Encoding.ASCII.GetBytes("a\r\nbc\rd\n\ne"));
                Assert.Equal("a", readLine(ms));
                Assert.Equal("bc", readLine(ms));
                Assert.Equal("d", readLine(ms));
                Assert.Equal("", readLine(ms));
                Assert.Equal("e", readLine(ms));
                // Null marks the end of the stream, distinct from the empty string returned for
                // the blank line.
                Assert.Null(readLine(ms));
            }
        }

        [Fact]
        public void WriteTextAndFiles()
        {
            foreach (var write in new Action<Stream, string>[] { IOStreams.Write, ExStreams.Write })
            {
                var ms = new MemoryStream();
                write(ms, "abc");
                // An empty string adds no bytes.
                write(ms, "");
                Assert.Equal(new byte[] { 97, 98, 99 }, ms.ToArray());
            }
            string file = Path.GetTempFileName();
            try
            {
                foreach (var writeToFile in new Action<string, string, Encoding>[] { IOStreams.WriteToFile, ExStreams.WriteToFile })
                {
                    // Pre-filled with longer text so the assertion shows the file is truncated,
                    // not overwritten in place.
                    File.WriteAllText(file, "longer old content");
                    writeToFile("é", file, Encoding.UTF8);
                    // Only the two UTF-8 bytes of é remain, so no byte order mark is written.
                    Assert.Equal(new byte[] { 0xC3, 0xA9 }, File.ReadAllBytes(file));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

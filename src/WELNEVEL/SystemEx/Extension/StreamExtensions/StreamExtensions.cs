using System;
using System.Text;
using System.IO;
using WELNEVEL.SystemEx.Extension.StringExtensions;

namespace WELNEVEL.SystemEx.Extension.StreamExtensions
{
		/// <summary>
		/// provade stream extetion methods
		/// </summary>
		public static class StreamExtensions
		{
			/// <summary>
			/// tries to read next single byte. Throw end of stream if end was reached 
			/// </summary>
			/// <param name="input">The input</param>
			/// <returns>read byte</returns>
			public static byte ReadOneByte(this Stream input)
			{
				int intValue = input.ReadByte();
				if (intValue < 0)
					throw new EndOfStreamException(string.Format("End of stream reached with {0} bytes left to read",
																												 1));

				return (byte) intValue;
			}

			/// <summary>
			/// tries to read next 2 byte. Throw end of stream if end was reached
			/// </summary>
			/// <param name="input">The input</param>
			/// <returns>read 2 bytes</returns>
			public static Int16 ReadInt16(this Stream input)
			{
				byte[] bytes = new byte[2];
				ReadWholeArray(input, bytes);
				// BitConverter uses the machine's byte order, so values written by the Write
				// methods read back correctly only on a machine with the same byte order.
				return BitConverter.ToInt16(bytes, 0);
			}

			/// <summary>
			/// tries to read next 2 byte. Throw end of stream if end was reached
			/// </summary>
			/// <param name="input">The input</param>
			/// <returns>read 2 bytes</returns>
			public static UInt16 ReadUInt16(this Stream input)
			{
				byte[] bytes = new byte[2];
				ReadWholeArray(input, bytes);
				return BitConverter.ToUInt16(bytes, 0);
			}
			/// <summary>
			/// tries to read next 4 byte. Throw end of stream if end was reached
			/// </summary>
			/// <param name="input">The input</param>
			/// <returns>read 4 bytes</returns>
			public static Int32 ReadInt32(this Stream input)
			{
				byte[] bytes = new byte[4];
				ReadWholeArray(input, bytes);
				return BitConverter.ToInt32(bytes, 0);
			}

			/// <summary>
			/// tries to read next 8 byte. Throw end of stream if end was reached
			/// </summary>
			/// <param name="input">The input</param>
			/// <returns>read 8 bytes</returns>
			public static Int64 ReadInt64(this Stream input)
			{
				byte[] bytes = new byte[8];
				ReadWholeArray(input, bytes);
				return BitConverter.ToInt64(bytes, 0);
			}

			/// <summary>
			/// writes Int16 to the output staream
			/// </summary>
			/// <param name="output">The output.</param>
			/// <param name="value">The value.</param>
			public static void WriteInt16(this Stream output, Int16 value)
			{
				// The bytes are in machine byte order, matching the Read methods.
				byte[] bytes = BitConverter.GetBytes(value);
				output.Write(bytes, 0, bytes.Length);
			}

			/// <summary>
			/// writes int32 to the output stream
			/// </summary>
			/// <param name="output">The output.</param>
			/// <param name="value">The value.</param>
			public static void WriteInt32(this Stream output, Int32 value)
			{
				byte[] bytes = BitConverter.GetBytes(value);
				output.Write(bytes, 0, bytes.Length);
			}

			/// <summary>
			/// writes int64 to the output stream
			/// </summary>
			/// <param name="output">The output.</param>
			/// <param name="value">The value.</param>
			public static void WriteInt64(this Stream output, Int64 value)
			{
				byte[] bytes = BitConverter.GetBytes(value);
				output.Write(bytes, 0, bytes.Length);
			}

			/// <summary>
			/// Copies stream form one strema to another
			/// </summary>
			/// <param name="input">The input.</param>
			/// <param name="output">The output.</param>
			public static void CopyTo(this Stream input, Stream output)
			{
				int bufferSize = 32768;
				// For short inputs the buffer is shrunk to the stream length; Length must be
				// supported, and an empty input gives a zero-size buffer that copies nothing.
				if (input.Length < bufferSize)
				{
					bufferSize = (int)input.Length;
				}
				CopyTo(input, output, bufferSize);
			}

			/// <summary>
			/// Copies stream form one strema to another
			/// </summary>
			/// <param name="input">The input.</param>
			/// <param name="output">The output.</param>
			/// <param name="bufferSize">Size of the buffer. - How much data to get per one read</param>
			public static void CopyTo(this Stream input, Stream output, int bufferSize)
			{
				CopyTo(input, output, bufferSize, true);
			}

			/// <summary>
			/// Copies stream form one strema to another
			/// </summary>
			/// <param name="input">The input.</param>
			/// <param name="output">The output.</param>
			/// <param name="bufferSize">Size of the buffer. - How much data to get per one read</param>
			/// <param name="resetPosition">if true, sets input stream position back to the beginning of the copy</param>
			public static void CopyTo(this Stream input, Stream output, int bufferSize, bool resetPosition)
			{
				byte[] buffer = new byte[bufferSize];
				long startPosition = input.Position;

				while (true)
				{
					// Reads until Read returns zero, so the copy runs from the current position to
					// the end, not from the start.
					int read = input.Read(buffer, 0, buffer.Length);
					if (read <= 0)
						break;
					output.Write(buffer, 0, read);
				}

				if (resetPosition)
				{
					// Puts the input back at the position it had before the copy, which requires a
					// seekable input.
					input.Position = startPosition;
				}
			}

			/// <summary>
			/// Readthe whole buffer up to the end. Thows exception if end is reached before the buffer is filled
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <param name="data">The data.</param>
			public static void ReadWholeArray(this Stream stream, byte[] data)
			{
				ReadWholeArray(stream, data, 0, data.Length);
			}

			/// <summary>
			/// Writes the whole buffer up to the end. 
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <param name="data">The data.</param>
			public static void WriteWholeArray(this Stream stream, byte[] data)
			{
				stream.Write(data, 0, data.Length);
			}

			/// <summary>
			/// Readthe whole buffer up to the end. Thows exception if end is reached before the buffer is filled
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <param name="data">The data.</param>
			/// <param name="offset">The offset.</param>
			/// <param name="count">The count.</param>
			public static void ReadWholeArray(this Stream stream, byte[] data, int offset, int count)
			{
				int bytesRead = count;
				while (bytesRead > 0)
				{
					// Read may return fewer bytes than asked for, so the loop keeps reading and
					// moves the offset forward until count bytes are in.
					int read = stream.Read(data, offset, bytesRead);
					if (read <= 0)
						throw new EndOfStreamException
								(string.Format("End of stream reached with {0} bytes left to read", bytesRead));

					bytesRead -= read;
					offset += read;
				}
			}

			/// <summary>
			/// Reads the stream up to the end
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <returns>data form stream</returns>
			public static byte[] ReadFully(this Stream stream)
			{
				byte[] buffer = new byte[32768];
				using(MemoryStream ms = new MemoryStream())
				{
					while(true)
					{
						int read = stream.Read (buffer, 0, buffer.Length);
						if (read <= 0)
							return ms.ToArray ();
						
						ms.Write (buffer, 0, read);
					}
				}
			}

			/// <summary>
			/// Reads the stream up to the end
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <param name="initialLength">initial buffer length</param>
			/// <returns>data form stream</returns>
			public static byte[] ReadFully(this Stream stream, int initialLength)
			{
				// A zero or negative size falls back to 32768, so the buffer never starts empty.
				if (initialLength < 1)
				{
					initialLength = 32768;
				}

				byte[] buffer = new byte[initialLength];
				int read = 0;


				int chunk;
				while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
				{
					read += chunk;

					// If we've reached the end of our buffer, check to see if there's
					// any more information
					if (read == buffer.Length)
					{
						int nextByte = stream.ReadByte();

						// End of stream? If so, we're done
						if (nextByte == -1)
						{
							// Returns the buffer itself when the data fills it exactly, so no
							// trimming copy is made.
							return buffer;
						}

						// Nope. Resize the buffer, put in the byte we've just
						// read, and continue
						byte[] newBuffer = new byte[buffer.Length*2];
						Array.Copy(buffer, newBuffer, buffer.Length);
						newBuffer[read] = (byte) nextByte;
						buffer = newBuffer;
						read++;
					}
				}
				// Buffer is now too big. Shrink it.
				byte[] returnBuffer = new byte[read];
				Array.Copy(buffer, returnBuffer, read);
				return returnBuffer;
			}


			/// <summary>
			/// Reads next line from a stream, eats end of line character(s) and moves stream
			/// position to the next character in a stream
			/// </summary>
			/// <param name="stream">The stream.</param>
			/// <returns>next line in he stream or null read length is 0 (which means end has been reached)</returns>
			public static string ReadLine(this Stream stream)
			{
				// Seeking is required because the stream is repositioned after reading ahead in
				// blocks.
				if (!stream.CanSeek)
				{
					throw new IOException("Stream must support 'Seek' operation.");
				}

				// save stream start position
				long start = stream.Position;
				const int charBufferLength = 256;
				byte[] bytes = new byte[charBufferLength];
				int read = stream.Read(bytes, 0, bytes.Length);

				// no data - endo of the stream
				if (read <= 0)
					return null;

				StringBuilder sb = new StringBuilder((charBufferLength / 2));
				int eolLength = 0;
				bool lineEnd = false;

				while (read > 0 && !lineEnd)
				{
					for (int i = 0; i < read && !lineEnd; i++)
					{
						// Each byte is cast straight to a char, so only single-byte text gives
						// correct characters; multi-byte sequences come out as separate chars.
						char ch = (char) bytes[i];
						switch (ch)
						{
							case '\r':
								// A second '\r' ends the line, so "\r\r" is read as a line ending
								// in one '\r' and the next '\r' starts the next line.
								if (eolLength > 0) // eat called can appear only once
									lineEnd = true;
								else
									eolLength++;
								break;
							case '\n':
								eolLength++;
								lineEnd = true;
								break;
							default:
								// After a lone '\r', the first ordinary character ends the line
								// without being consumed, so "a\rb" yields "a" and leaves the
								// stream on 'b'.
								if (eolLength > 0) // if eol-ed, i assume that i a line is not empty
									lineEnd = true;
								else
									sb.Append(ch);
								break;
						}
					}
					if (!lineEnd)
						read = stream.Read(bytes, 0, bytes.Length);
				}

				// Reads go ahead in 256-byte blocks, so the stream is moved back to just after the
				// line and its end-of-line bytes; for "ab\r\n" that is start + 2 + 2. This relies
				// on one byte per char, which holds because of the cast above.
				stream.Seek(start + (sb.Length + eolLength), SeekOrigin.Begin);
				return sb.ToString();
			}

			/// <summary>
			/// sync write - encoding.Default is used to get a bytes from string
			/// </summary>
			/// <param name="data">The data to store</param>
			/// <param name="fileName">file to write to</param>
			public static void WriteToFile(this string data, string fileName)
			{
				WriteToFile(data, fileName, Encoding.Default);
			}

			/// <summary>
			/// stores data in the file
			/// </summary>
			/// <param name="data">The data to store</param>
			/// <param name="fileName">file to write to</param>
			/// <param name="encoding">The text encoding to use to get a bytes</param>
			/// <semantic>Synchronous</semantic>
			public static void WriteToFile(this string data, string fileName, Encoding encoding)
			{
				WriteToFile(encoding.GetBytes(data), fileName);
			}

			/// <summary>
			/// sync write to the file - if files exists, ovewrites it
			/// </summary>
			/// <param name="data">The data to store</param>
			/// <param name="fileName">file to write to</param>
			public static void WriteToFile(this byte[] data, string fileName)
			{
				// FileMode.Create overwrites an existing file and creates a missing one.
				FileStream fileStream = new FileStream(fileName, FileMode.Create);
				try
				{
					fileStream.Write(data, 0, data.Length);
				}
				finally
				{
					fileStream.Close();
				}
			}

			/// <summary>
			/// Writes a string data to the stream
			/// <para>stream can be also user - the encoding from config will be userd</para>
			/// </summary>
			/// <param name="stream">The stream</param>
			/// <param name="data">The data</param>
			public static void Write(this Stream stream, string data)
			{
				Write(stream, data, true);
			}

			/// <summary>
			/// Writes a string data to the stream
			/// </summary>
			/// <param name="stream">The stream</param>
			/// <param name="data">The data</param>
			/// <param name="flush">If true, each action including last one will be flushed.</param>
			/// <remarks>
			/// if stream ="Console.OpenStandardOutput()" parameter flush == true generates console messages available for all turminal handlers (filter, grep etc.)
			/// </remarks>
			public static void Write(this Stream stream, string data, bool flush)
			{
				// A null or empty string writes nothing and skips the flush as well.
				if (string.IsNullOrEmpty(data))
					return;

				// The encoding comes from the string extension GetBytes, not from a parameter of
				// this method.
				byte[] bytes = data.GetBytes();
				stream.Write(bytes, 0, bytes.Length);
				if (flush)
				{
					stream.Flush();
				}
			}
		}
}

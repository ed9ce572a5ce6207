using System;
using System.IO;
using System.Text;
using WELNEVEL.SystemEx.Extension.StringExtensions;

namespace System.IO
{
	/// <summary>
	/// StreamExtensions class
	/// </summary>
	public static class StreamExtensions
	{
		/// <summary>
		/// Reads exactly one byte from this stream. Blocks
		/// until a byte is returned or the end of the stream is detected.
		/// </summary>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before any more data is available.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <returns>
		/// The byte
		/// </returns>
		public static byte ReadOneByte( this Stream input )
		{
			// ReadByte returns -1 at the end of the stream. Only values 0 to 255 reach the cast
			// below.
			int result = input.ReadByte();
			if( result < 0 )
			{
				throw new EndOfStreamException( string.Format("End of stream reached with {0} bytes left to read", 1));
			}
			return (byte)result;
		}

		/// <summary>
		/// Reads an Int16 with the underlying bytes in the endianness
		/// of the current platform directly from a stream.
		/// </summary>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the 2 bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <returns>
		/// The Int16
		/// </returns>
		public static Int16 ReadInt16( this Stream input )
		{
			byte[] data = new byte[2];
			ReadWholeArray( input, data );
			// BitConverter uses the byte order of the machine, so these values can only be read
			// back correctly on a platform with the same endianness that wrote them.
			return BitConverter.ToInt16( data, 0 );
		}

		/// <summary>
		/// Reads an UInt16 with the underlying bytes in the endianness
		/// of the current platform directly from a stream.
		/// </summary>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the 2 bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <returns>
		/// The UInt16
		/// </returns>
		public static UInt16 ReadUInt16( this Stream input )
		{
			byte[] data = new byte[2];
			ReadWholeArray( input, data );
			return BitConverter.ToUInt16( data, 0 );
		}

		/// <summary>
		/// Reads an Int32 with the underlying bytes in the endianness
		/// of the current platform directly from a stream.
		/// </summary>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the 4 bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <returns>
		/// The Int32
		/// </returns>
		public static Int32 ReadInt32( this Stream input )
		{
			byte[] data = new byte[4];
			ReadWholeArray( input, data );
			return BitConverter.ToInt32( data, 0 );
		}

		/// <summary>
		/// Reads an Int64 with the underlying bytes in the endianness
		/// of the current platform directly from a stream.
		/// </summary>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the 8 bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <returns>
		/// The Int64
		/// </returns>
		public static Int64 ReadInt64( this Stream input )
		{
			byte[] data = new byte[8];
			ReadWholeArray( input, data );
			return BitConverter.ToInt64( data, 0 );
		}

		/// <summary>
		/// Writes an Int16 to a stream.
		/// </summary>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="output">
		/// The output.
		/// </param>
		/// <param name="value">
		/// The value.
		/// </param>
		public static void WriteInt16( this Stream output, Int16 value )
		{
			// These writes produce bytes in platform endianness, matching the Read methods above.
			byte[] data = BitConverter.GetBytes( value );
			output.Write( data, 0, data.Length );
		}

		/// <summary>
		/// Writes an Int32 to a stream.
		/// </summary>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="output">
		/// The output.
		/// </param>
		/// <param name="value">
		/// The value.
		/// </param>
		public static void WriteInt32( this Stream output, Int32 value )
		{
			byte[] data = BitConverter.GetBytes( value );
			output.Write( data, 0, data.Length );
		}

		/// <summary>
		/// Writes an Int64 to a stream.
		/// </summary>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="output">
		/// The output.
		/// </param>
		/// <param name="value">
		/// The value.
		/// </param>
		public static void WriteInt64( this Stream output, Int64 value )
		{
			byte[] data = BitConverter.GetBytes( value );
			output.Write( data, 0, data.Length );
		}

		/// <summary>
		/// Copies the contents of the input stream into the output
		/// stream. The origin of both streams is preserved.
		/// </summary>
		/// <exception cref="IOException">Some problem reading or writng data.
		/// </exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <param name="output">
		/// The output.
		/// </param>
		public static void CopyTo( this Stream input, Stream output )
		{
			int bufferSize = 32768;
			// A stream shorter than 32 KB gets a buffer of exactly its length. A zero-length
			// stream therefore gets a zero-byte buffer, Read returns 0, and nothing is copied.
			// Length must be supported, so non-seekable streams throw here.
			if ( input.Length < bufferSize )
			{
				bufferSize = ( int )input.Length;
			}
			CopyTo( input, output, bufferSize );
		}

		/// <summary>
		/// Copies the contents of the input stream into the output
		/// stream using a specified buffer size. The origin of both streams is preserved.
		/// </summary>
		/// <exception cref="IOException">Some problem reading or writng data.
		/// </exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <param name="output">
		/// The output.
		/// </param>
		/// <param name="bufferSize">
		/// Size of the buffer to read/write with.
		/// </param>
		public static void CopyTo( this Stream input, Stream output, int bufferSize )
		{
			CopyTo( input, output, bufferSize, true );
		}

		/// <summary>
		/// Copies the contents of the input stream into the output
		/// stream using a specified buffer size.
		/// </summary>
		/// <exception cref="IOException">Some problem reading or writng data.
		/// </exception>
		/// <param name="input">
		/// The input.
		/// </param>
		/// <param name="output">
		/// The output.
		/// </param>
		/// <param name="bufferSize">
		/// Size of the buffer to read/write with.
		/// </param>
		/// <param name="resetPosition">
		/// Whether to reset the position of the source stream when finished copying.
		/// </param>
		public static void CopyTo( this Stream input, Stream output, int bufferSize, bool resetPosition )
		{
			byte[] buffer = new byte[ bufferSize ];
			// Position is read even when resetPosition is false, so the input must always support
			// seeking.
			long origin = input.Position;
			while ( true )
			{
				int read = input.Read( buffer, 0, buffer.Length );
				if ( read <= 0 )
				{
					break;
				}
				output.Write( buffer, 0, read );
			}

			if ( resetPosition )
			{
				input.Position = origin;
			}
		}

		/// <summary>
		/// Reads the given number of bytes from the stream.
		/// </summary>
		/// <param name="stream">
		/// The stream.
		/// </param>
		/// <param name="data">
		/// The data.
		/// </param>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the <code>data.Length</code> bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		public static void ReadWholeArray( this Stream stream, byte[] data )
		{
			ReadWholeArray( stream, data, 0, data.Length );
		}

		/// <summary>
		/// Writes a whole arry to the stream.
		/// </summary>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		/// <param name="stream">
		/// The stream.
		/// </param>
		/// <param name="data">
		/// The data.
		/// </param>
		public static void WriteWholeArray( this Stream stream, byte[] data )
		{
			stream.Write( data, 0, data.Length );
		}

		/// <summary>
		/// Reads the given number of bytes from the stream.
		/// </summary>
		/// <param name="stream">
		/// The stream.
		/// </param>
		/// <param name="data">
		/// The data.
		/// </param>
		/// <param name="offset">
		/// The offset to start reading data
		/// </param>
		/// <param name="count">
		/// The bytes count to read
		/// </param>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the <code>data.Length</code> bytes are read.</exception>
		/// <exception cref="IOException">Some other I/O error occurred.</exception>
		public static void ReadWholeArray( this Stream stream, byte[] data, int offset, int count )
		{
			// Read may return fewer bytes than asked, so it is called in a loop until count bytes
			// arrive. For example, count 8 filled 5 then 3 finishes after two calls. A count of 0
			// reads nothing.
			int bytesRead = count;
			while ( bytesRead > 0 )
			{
				int read = stream.Read( data, offset, bytesRead );
				if ( read <= 0 )
					throw new EndOfStreamException
						( String.Format( "End of stream reached with {0} bytes left to read", bytesRead ) );

				bytesRead -= read;
				offset += read;
			}
		}

		/// <summary>
		/// Reads all the bytes from the stream.
		/// </summary>
		/// <param name="stream">
		/// The stream.
		/// </param>
		/// <returns>
		/// The bytes
		/// </returns>
		public static byte[] ReadAllBytes( this Stream stream )
		{
			// There is no size hint here, so the bytes are gathered in a MemoryStream until Read
			// returns 0.
			var buffer = new byte[ 32768 ];

			using ( var ms = new MemoryStream() )
			{
				while ( true )
				{
					int read = stream.Read( buffer, 0, buffer.Length );
					if ( read <= 0 )
						return ms.ToArray();
					ms.Write( buffer, 0, read );
				}
			}
		}

		/// <summary>
		/// Reads all bytes from a stream and stores them in a byte array.
		/// </summary>
		/// <param name="stream">The stream</param>
		/// <param name="initialLength">The Initial Length</param>
		/// <returns>
		/// The bytes
		/// </returns>
		public static byte[] ReadAllBytes( this Stream stream, int initialLength )
		{
			// If we've been passed an unhelpful initial length, just use 32K.
			if ( initialLength < 1 )
			{
				initialLength = 32768;
			}

			var buffer = new byte[ initialLength ];
			int position = 0;
			int chunk;
			// The buffer is filled up to its length; when it is full, a single extra byte is read
			// to tell the end of the stream apart from more data. With an initial length of 4 and
			// 6 bytes in the stream, the fifth byte triggers growth to 8 and the result is trimmed
			// to 6.
			while ( ( chunk = stream.Read( buffer, position, buffer.Length - position ) ) > 0 )
			{
				position += chunk;

				// If we're at the end of the buffer, check for EOS.
				if ( position == buffer.Length )
				{
					int nextByte = stream.ReadByte();

					// If it isn't the end of the stream, must allocate new buffer.
					if ( nextByte != -1 )
					{
						var tmp = new byte[buffer.Length * 2];
						Array.Copy( buffer, tmp, buffer.Length );
						tmp[ position ] = (byte)nextByte;
						buffer = tmp;
						position++;
					}
					else
					{
						// When the stream ends exactly at the buffer size, the buffer itself is
						// returned without being copied.
						return buffer; // Exactly made it to the end of the array.
					}
				}
			}

			// Return a smaller array.
			var result = new byte[ position ];
			Array.Copy( buffer, result, position );

			return result;
		}

		/// <summary>
		/// Reads a line of text from the stream.
		/// </summary>
		/// <param name="stream">The stream</param>
		/// <returns>Returns the line of text from the stream or <code>null</code> if the end of the stream is reached.</returns>
		/// <exception cref="EndOfStreamException">The end of the stream
		/// is reached before the <code>data.Length</code> bytes are read.</exception>
		public static string ReadLine( this Stream stream )
		{
			// Seeking is required because a whole block is read ahead, and the position is then
			// moved back to just after the line ending.
			if ( !stream.CanSeek )
			{
				throw new IOException( "Stream must support 'Seek' operation." );
			}

			long orig = stream.Position;
			byte[] buffer = new byte[ 256 ];
			int nread = stream.Read( buffer, 0, buffer.Length );

			if ( nread <= 0 )
			{
				return null;
			}
			else
			{
				StringBuilder sb = new StringBuilder( 128 );
				int nMatch = 0;
				bool endOfLine = false;

				while ( nread > 0 )
				{
					for ( int i = 0; i < nread; ++i )
					{
						// Each byte is turned into a char on its own, so this is correct only for
						// single-byte text; multi-byte UTF-8 sequences come out garbled.
						char nextCh = (char)buffer[ i ];

						// "\r", "\n" and "\r\n" each end a line. Because a line ends on the first
						// "\n", "\n\r" is treated as one ending and the "\r" begins the next line.
						// nMatch counts the ending bytes that were consumed.
						if ( nextCh == '\r' )
						{
							if ( nMatch > 0 )
							{
								endOfLine = true;
								break;
							}

							nMatch++;
						}
						else if ( nextCh == '\n' )
						{
							nMatch++;
							endOfLine = true;
							break;
						}
						else
						{
							if ( nMatch > 0 )
							{
								endOfLine = true;
								break;
							}

							sb.Append( nextCh );
						}
					}

					if ( endOfLine )
					{
						break;
					}

					nread = stream.Read( buffer, 0, buffer.Length );
				}

				// The position is restored to the start of the line plus the characters kept plus
				// the ending bytes. This is exact because every char came from exactly one byte.
				stream.Seek( orig + sb.Length + nMatch, SeekOrigin.Begin );
				return sb.ToString();
			}
		}

		/// <summary>
		/// Writes the collection into a file.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="fileName">Name of the file.</param>
		public static void WriteToFile( this string data, string fileName )
		{
			data.WriteToFile( fileName, Encoding.Default );
		}

		/// <summary>
		/// Writes the collection into a file given a specific encoding.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="encoding">The <code>Encoding</code> to use.</param>
		public static void WriteToFile( this string data, string fileName, Encoding encoding )
		{
			encoding.GetBytes( data ).WriteToFile( fileName );
		}

		/// <summary>
		/// Writes the data to a file.
		/// </summary>
		/// <param name="data">The data byte array to write to the file.</param>
		/// <param name="fileName">Name of the file.</param>
		public static void WriteToFile( this byte[] data, string fileName )
		{
			// FileMode.Create replaces any existing file completely.
			var fs = new FileStream( fileName, FileMode.Create );
			try
			{
				fs.Write( data, 0, data.Length );
			}
			finally
			{
				fs.Close();
			}
		}
		
		/// <summary>
		/// Writes the specified string to this stream and flushes the stream.
		/// </summary>
		/// <param name="stream">The <code>Stream</code> to write into.</param>
		/// <param name="data">The string to write into this stream.</param>
		public static void Write( this Stream stream, string data )
		{
			stream.Write( data, true );
		}

		/// <summary>
		/// Writes the specified string to this stream and flushes the stream.
		/// </summary>
		/// <param name="stream">The <code>Stream</code> to write into.</param>
		/// <param name="data">The string to write into this stream.</param>
		/// <param name="flush">if set to <c>true</c> [flushes the stream].</param>
		public static void Write( this Stream stream, string data, bool flush )
		{
			// Null or empty data writes nothing and also skips the flush.
			if ( String.IsNullOrEmpty( data ) ) return;
			var output = data.GetBytes();
			stream.Write( output, 0, output.Length );
			if ( flush )
			{
				stream.Flush();
			}
		}
	}
}

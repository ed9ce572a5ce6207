using System.Text;

namespace WELNEVEL.SystemEx.Extension.ArrayExtensions
{
	/// <summary>
	/// <code>ArrayExtensions</code> data static class holder
	/// </summary>
	public static class ArrayExtensions
	{
		/// <summary>
		/// Gets the string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static string GetString( this byte[] value )
		{
			// Encoding.Default is the system ANSI code page, so the same bytes can decode to
			// different text on machines with different regional settings.
			return value.GetString( Encoding.Default );
		}

		/// <summary>
		/// gets the string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="encoding">The <code>Encoding</code> configuration.</param>
		/// <returns></returns>
		public static string GetString( this byte[] value, Encoding encoding )
		{
			return encoding.GetString( value );
		}
	}
}

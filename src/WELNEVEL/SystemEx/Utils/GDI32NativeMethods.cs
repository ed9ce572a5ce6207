using System;
using System.Runtime.InteropServices;

namespace WELNEVEL.SystemEx.Utils
{
	/// <summary>
	/// gdi32.dll functions
	/// </summary>
	internal static class GDI32NativeMethods
	{
		/// <summary>
		/// Deletes a GDI object and frees its resources.
		/// </summary>
		/// <param name="hObject">The handle of the object.</param>
		/// <returns>true when the object was deleted</returns>
		[DllImport( "gdi32.dll" )]
		[return: MarshalAs( UnmanagedType.Bool )]
		internal static extern bool DeleteObject( IntPtr hObject );
	}
}

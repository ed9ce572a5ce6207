using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageSource=System.Windows.Media.ImageSource;

namespace WELNEVEL.SystemEx.Utils
{
	/// <summary>
	/// ImageUtils static class declaration holder
	/// </summary>
	public static class ImageUtils
	{
		/// <summary>
		/// Converts the icon into a <code>System.Windows.Media.ImageSource</code> instance
		/// </summary>
		/// <param name="icon">The icon.</param>
		/// <returns></returns>
		public static ImageSource ToImageSource( this Icon icon )
		{
			if ( icon == null ) return null;

			// The WPF image is created from the icon's handle, so the icon must stay undisposed
			// until this call returns.
			var source = Imaging.CreateBitmapSourceFromHIcon( icon.Handle, 
				System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions() );

			return source;
		}

		/// <summary>
		/// Converts the <code>System.Drawing.Image</code> instance into a <code>System.Windows.Media.Imaging.BitmapSource</code>.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		public static BitmapSource ToBitmapSource( this System.Drawing.Image source )
		{
			// The copy turns any Image into a Bitmap. It is disposed in the finally block, which
			// is possible because the GDI bitmap handle is released once the conversion is done.
			Bitmap bitmap = new Bitmap( source );

			try
			{
				return bitmap.ToBitmapSource();
			}
			finally
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}

		/// <summary>
		/// Converts the <code>System.Drawing.Bitmap</code> instance into a <code>System.Windows.Media.Imaging.BitmapSource</code>.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		public static BitmapSource ToBitmapSource( this Bitmap source )
		{
			if ( source == null ) return null;
			BitmapSource bs = null;
			// GetHbitmap creates a GDI object that the garbage collector does not track. It is
			// deleted in the finally block after WPF has copied its pixels; without that, every
			// call would leak a GDI handle.
			IntPtr hBitmap = source.GetHbitmap();
			
			try
			{
				try
				{
					bs = Imaging.CreateBitmapSourceFromHBitmap(
						hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions() );
				}
				catch ( Win32Exception )
				{
					// A Win32 failure during the conversion gives a null result, the same as a
					// null input.
					bs = null;
				}
			}
			finally
			{
				GDI32NativeMethods.DeleteObject( hBitmap );
			}

			return bs;
		}
	}
}

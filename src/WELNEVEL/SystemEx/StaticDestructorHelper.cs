using System;

namespace WELNEVEL.SystemEx
{
	/// <summary>
	/// StaticDestructorHelper class for replacing the static class destructors using the outside Disposing event
	/// </summary>
	public sealed class StaticDestructorHelper : Disposable
	{
		/// <summary>
		/// Occurs when [disposing].
		/// </summary>
		public event EventHandler Disposing;

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		/// false if destructor called
		/// </param>
		protected override void Dispose( bool disposing )
		{
			// The handler is copied to a local first so that the null test and the call see the
			// same delegate. Exceptions from handlers are swallowed, because this may run during
			// finalization, where an escaping exception would end the process.
			var disposeHandler = Disposing;

			if( disposeHandler != null )
			{
				try
				{
					// raise the disposing event through the event registered
					disposeHandler( this, null );
				}
				catch
				{
					// ignore this on destruction
				}
			}
		}
	}
}

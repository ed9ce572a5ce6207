using System;
using System.Linq.Expressions;
using System.Reflection;

namespace WELNEVEL.SystemEx
{
	/// <summary>
	/// ExceptionExtension class
	/// </summary>
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Internal exception field used to persist the remote stack trace
		/// </summary>
		private static readonly FieldInfo remoteStackTraceString =
			typeof ( Exception ).GetField( "_remoteStackTraceString", BindingFlags.Instance | BindingFlags.NonPublic ) ??
			typeof ( Exception ).GetField( "remote_stack_trace", BindingFlags.Instance | BindingFlags.NonPublic );

		/// <summary>
		/// Rethrows without losing the stack trace
		/// </summary>
		/// <param name="ex"></param>
		public static void RethrowWithNoStackTraceLoss( this Exception ex )
		{
			// The current trace is stored in the runtime's private remote-trace field, so it is
			// prepended to the trace of the rethrow. The field name is looked up under two
			// spellings; if neither exists, the field is null and this line throws
			// NullReferenceException instead.
			remoteStackTraceString.SetValue( ex, ex.StackTrace + Environment.NewLine );
			throw ex;
		}

		/// <summary>
		/// Throws <code>ArgumentNullException</code> when the value is null
		/// </summary>
		/// <param name="value">The value to check.</param>
		/// <param name="expression">The expression naming the value, e.g. <code>() => value</code>.</param>
		public static void ThrowIfNull( this object value, Expression<Func<object>> expression )
		{
			if ( value == null )
				throw new ArgumentNullException( Property.GetPropertyName( expression ) );
		}
	}
}

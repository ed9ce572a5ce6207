using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace WELNEVEL.SystemEx
{
	/// <summary>
	/// A base class raising property change notifications.
	/// </summary>
	public class NotifyPropertyChanged : INotifyPropertyChanged
	{

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		// provides for firing the PropertyChanged event using a lambda
		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="expression">The expression</param>
		protected void OnPropertyChanged( Expression<Func<object>> expression )
		{
			// and then call the main version of this method
			OnPropertyChanged( Property.GetPropertyName( expression ) );
		}

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged( string propertyName )
		{
			// Testing the event field for null before invoking it means a notification with no
			// subscribers does nothing instead of throwing. The field is read twice, so a handler
			// removed on another thread between the test and the call can still make the call
			// fail.
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}

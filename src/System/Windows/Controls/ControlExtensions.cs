using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows.Controls
{
	/// <summary>
	/// ControlExtensions class.
	/// </summary>
	public static class ControlExtensions
	{
		/// <summary>
		/// Finds a child visual of the given type
		/// </summary>
		/// <typeparam name="T">Type of class to retrieve</typeparam>
		/// <param name="depObj">The dependency object.</param>
		/// <returns>
		/// The child visual item.
		/// </returns>
		public static T FindVisualChild<T>( this DependencyObject depObj ) where T : DependencyObject
		{
			if ( depObj == null ) return null;

			// The search is depth-first and returns the first match in child order. A child's
			// whole subtree is searched before its next sibling is looked at. depObj itself is
			// never tested.
			for ( int i = 0; i < VisualTreeHelper.GetChildrenCount( depObj ); i++ )
			{
				DependencyObject child = VisualTreeHelper.GetChild( depObj, i );
				if ( child != null && child is T )
				{
					return ( T ) child;
				}
				T childItem = FindVisualChild<T>( child );
				if ( childItem != null )
					return childItem;
			}
			return null;
		}

		/// <summary>
		/// Returns false when no ScrollViewer lies below the element, for example before its
		/// template has been applied.
		/// </summary>
		public static bool IsVerticalScrollBarVisible( this DependencyObject dataGrid )
		{
			var scrollViewer = dataGrid.FindVisualChild<ScrollViewer>();

			return scrollViewer != null && scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
		}
	}
}

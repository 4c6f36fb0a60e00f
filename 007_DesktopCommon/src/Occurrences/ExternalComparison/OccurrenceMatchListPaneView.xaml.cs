/*
 * Code-behind for the list pane that turns row double-clicks, Enter key presses and grid selection
 * changes into weak events that other code subscribes to.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Notification;
using System.Windows.Input;
using System.Windows.Media;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.View;
using Key = System.Windows.Input.Key;

namespace Desktop.Common.Occurrences.ExternalComparison {
	public partial class OccurrenceMatchListPaneView : IView {
		public WeakEvent DoubleClick { get; set; } = new WeakEvent();

		public WeakEvent<IList> SelectionChanged { get; set; } = new WeakEvent<IList>();

		public OccurrenceMatchListPaneView() {
			InitializeComponent();
		}

		/// <summary>
		/// Hit-tests the mouse position and walks up the visual tree until it reaches a
		/// ListViewItem, so double-clicks on headers or empty space return false.
		/// </summary>
		private static bool IsDoubleClickingListItemItem( object sender, MouseButtonEventArgs e ) {
			var gridView = sender as GridListView;
			if( gridView == null )
				return false;

			DependencyObject originalSource = VisualTreeHelper.HitTest( gridView, e.GetPosition( gridView ) )?.VisualHit;

			while( originalSource != null ) {
				if( originalSource is ListViewItem )
					break;

				originalSource = VisualTreeHelper.GetParent( originalSource );
			}

			return originalSource != null;
		}

		private void OnMouseDoubleClick( object sender, MouseButtonEventArgs e ) {
			if( !IsDoubleClickingListItemItem( sender, e ) )
				return;

			DoubleClick.Fire();
		}

		private void OnKeyDown( object sender, KeyEventArgs e ) {
			// Keys other than Enter are ignored; Enter raises the same DoubleClick event as a
			// mouse double-click.
			if( e.Key != Key.Enter && e.Key != Key.Enter )
				return;

			DoubleClick.Fire();
		}

		private void OnSelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// Passes the grid's current SelectedItems list, not the added or removed items from
			// the event args.
			SelectionChanged.Fire( GridListView.SelectedItems );
		}
	}
}

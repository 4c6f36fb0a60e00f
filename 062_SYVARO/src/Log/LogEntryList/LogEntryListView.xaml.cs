/*
 * Code-behind for a list of log entries that forwards the list's selection to weak-event
 * subscribers. It also lets callers set the selection, open the column editor, or run the Excel
 * export through the inner list's commands.
 */
using System.Collections;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using IView = Frontend.WPF.View.IView;

namespace SYVARO.Log.LogEntryList {
	public partial class LogEntryListView : UserControl, IView {
		public WeakEvent<IList> SelectionChanged = new WeakEvent<IList>();
		/// <summary>
		/// Cleared while ChangeSelection rewrites the selection, so the programmatic Clear and Add
		/// calls don't each fire SelectionChanged back to listeners.
		/// </summary>
		private bool notifyEvents = true;

		public LogEntryListView() {
			InitializeComponent();
		}

		public void ChangeSelection(global::System.Collections.Generic.IEnumerable<object> items) {
			this.notifyEvents = false;
			this.ListView.SelectedItems.Clear();
			items.ForEach(x => this.ListView.SelectedItems.Add(x));
			this.notifyEvents = true;
		}

		public void EditColumns() {
			this.ListView.EditColumnsCommand.Execute(null);
		}

		public void ExportToExcel(string title) {
			this.ListView.ExportToExcelCommand.Execute(title);
		}

		object IView.DataContext {
			set { this.DataContext = value; }
		}

		Dispatcher IView.Dispatcher {
			get { return this.Dispatcher; }
		}

		private void ListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (this.notifyEvents) {
				this.SelectionChanged.Fire(this.ListView.SelectedItems);
			}
		}
	}
}

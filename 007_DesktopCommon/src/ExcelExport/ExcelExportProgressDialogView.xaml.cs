/*
 * The code-behind for the export progress window. It raises Cancel both from the button and when
 * the window closes, and exposes DataContext and Dispatcher through IView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace Desktop.Common.ExcelExport
{
	public partial class ExcelExportProgressDialogView : DialogWindow, IView
	{
		/// <summary>
		/// Fired from both the button handler and the Closed handler, so closing the window by any
		/// route also signals cancellation.
		/// </summary>
		public WeakEvent Cancel { get; set; } = new WeakEvent();

		public ExcelExportProgressDialogView(Window owner)
			: base(owner)
		{
			InitializeComponent();

			SaveSize = false;
        }

		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			Cancel.Fire();
		}

		private void ExcelExportProgressDialogView_OnClosed(object sender, EventArgs e)
		{
			Cancel.Fire();
		}

		#region IView Members

		/// <summary>
		/// Explicit IView members forward to the window's own DataContext and Dispatcher.
		/// </summary>
		object IView.DataContext { set { DataContext = value; } }
		Dispatcher IView.Dispatcher => Dispatcher;

		#endregion
	}
}

/*
 * WPF control that shows a search tree through IView and raises its OnDoubleClick event when Enter
 * is pressed, so keyboard activation reaches the same subscribers.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Infrastructure.Notification;
using Frontend.WPF.View;

namespace Desktop.Common.Search
{
	public partial class SearchTreeView : UserControl, IView
	{
		public SearchTreeView()
		{
			this.InitializeComponent();
			this.OnDoubleClick = new WeakEvent();
		}

		public WeakEvent OnDoubleClick { get; set; }

		private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
		{
			// Enter is routed to the double-click event rather than a separate one.
			if (e.Key == Key.Return || e.Key == Key.Enter)
			{
				this.OnDoubleClick.Fire();
			}
		}

		/// <summary>
		/// IView gets only a setter here; it writes straight through to the control's own
		/// DataContext.
		/// </summary>
		object IView.DataContext
		{
			set { base.DataContext = value; }
		}

		Dispatcher IView.Dispatcher
		{
			get { return base.Dispatcher; }
		}
	}
}

/*
 * Code-behind for a user control that turns mouse presses into two events: a press on the text
 * block fires Select, and a press on the other handled element fires Expand.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.FileClassifications
{
	public partial class FileClassificationView : UserControl, IView
	{
		public FileClassificationView()
		{
			InitializeComponent();
		}

		public WeakEvent Select { get; set; } = new WeakEvent();

		public WeakEvent Expand { get; set; } = new WeakEvent();

		private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Select.Fire();
		}

		private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			Expand.Fire();
		}

		/// <summary>
		/// Lets IView callers set the binding context and reach the control's dispatcher without
		/// depending on the concrete control type.
		/// </summary>
		object IView.DataContext
		{
			set { DataContext = value; }
		}

		Dispatcher IView.Dispatcher
		{
			get { return Dispatcher; }
		}
	}
}

/*
 * Code-behind for a user control that turns two mouse-down handlers into parameterless weak
 * events, Select from the TextBlock handler and Expand from the other, and forwards the IView data
 * context to DataContext.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.Files.Views
{
	public partial class FileClassificationView : UserControl, IView
	{
		public WeakEvent Select = new WeakEvent();
		public WeakEvent Expand = new WeakEvent();

		public FileClassificationView()
		{
			InitializeComponent();
		}

		private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Select.Fire();
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			Expand.Fire();
		}
	}
}

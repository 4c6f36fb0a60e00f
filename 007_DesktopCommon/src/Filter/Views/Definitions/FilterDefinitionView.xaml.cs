/*
 * Code-behind of the filter definition control: each of the three button click handlers fires its
 * matching WeakEvent (Create, Replace or Delete) for whatever subscribed. IView is implemented
 * explicitly, giving a write-only route to the control's DataContext and read access to its
 * Dispatcher.
 */
namespace Desktop.Common.Filter.Views.Definitions
{
	using System.Windows;
	using System.Windows.Controls;

	using Frontend.WPF.View;

	using Infrastructure.Notification;

	/// <summary>
	/// Interaction logic for FilterDefinitionView.xaml
	/// </summary>
	public partial class FilterDefinitionView : UserControl, IView
	{
		public WeakEvent Create = new WeakEvent();

		public WeakEvent Replace = new WeakEvent();

		public WeakEvent Delete = new WeakEvent();

		public FilterDefinitionView()
		{
			this.InitializeComponent();
		}

		object IView.DataContext
		{
			set
			{
				this.DataContext = value;
			}
		}

		System.Windows.Threading.Dispatcher IView.Dispatcher
		{
			get
			{
				return this.Dispatcher;
			}
		}

		private void OnButtonCreateClick(object sender, RoutedEventArgs e)
		{
			this.Create.Fire();
		}

		private void OnButtonReplaceClick(object sender, RoutedEventArgs e)
		{
			this.Replace.Fire();
		}

		private void OnButtonDeleteClick(object sender, RoutedEventArgs e)
		{
			this.Delete.Fire();
		}
	}
}

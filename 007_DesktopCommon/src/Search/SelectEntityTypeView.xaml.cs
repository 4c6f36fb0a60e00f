/*
 * Code-behind of a dialog for picking an entity type. The OK and Cancel buttons only fire the Ok
 * and Cancel weak events, leaving selection and closing to the subscribers, such as
 * SelectEntityTypeViewModel.
 */
using System.Windows;

using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

using Windows = System.Windows;

namespace Desktop.Common.Search
{
	/// <summary>
	/// Interaction logic for SelectEntityTypeView.xaml
	/// </summary>
	public partial class SelectEntityTypeView : DialogWindow, IView
	{
		#region Fields
		public WeakEvent Cancel = new WeakEvent();
		public WeakEvent Ok = new WeakEvent(); 
		#endregion

		#region Public Constructors

		public SelectEntityTypeView()
		{
			this.InitializeComponent();
		}

		#endregion Public Constructors

		#region Methods

		private void OnButtonCancelClick(object sender, RoutedEventArgs e)
		{
			this.Cancel.Fire();
		}

		private void OnButtonOkClick(object sender, RoutedEventArgs e)
		{
			this.Ok.Fire();
		}
		#endregion Methods
	}
}

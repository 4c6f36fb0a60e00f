/*
 * WPF user control that exposes its DataContext setter and Dispatcher through an explicit IView
 * implementation.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Search
{
	public partial class SingleSearchView : UserControl, IView
	{
		public SingleSearchView()
		{
			InitializeComponent();
		}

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

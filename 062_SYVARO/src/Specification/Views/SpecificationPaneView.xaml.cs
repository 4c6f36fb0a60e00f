/*
 * WPF code-behind for the specification pane that builds its XAML content and exposes it through
 * IView.
 */
using Desktop.Common.Property;
using Frontend.WPF.View;
using Torvoza.Galtenix;
using System.Windows;
using System.Windows.Controls;
using Task=System.Threading.Tasks.Task;

namespace SYVARO.Specification.Views
{
	/// <summary>
	/// Interaction logic for SpecificationPaneView.xaml
	/// </summary>
	public partial class SpecificationPaneView : UserControl, IView
	{
		public SpecificationPaneView()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Code holding the view as IView can only assign the data context, and that value goes
        /// straight to the WPF DataContext used by bindings.
        /// </summary>
        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }
	}
}

/*
 * WPF user-control code-behind, typed as an IView, whose constructor loads the layout declared in
 * its markup.
 */
namespace SYVARO.Pictures.Views
{
    using System.Windows.Controls;
    using Frontend.WPF.View;

    /// <summary>
    /// Interaction logic for ControlsView.xaml
    /// </summary>
    public partial class ControlsView : UserControl, IView
    {
        public ControlsView()
        {
            // Builds the controls declared in the XAML; without this call the view would show
            // nothing.
            this.InitializeComponent();
        }
    }
}

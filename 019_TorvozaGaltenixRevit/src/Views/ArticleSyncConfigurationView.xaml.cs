/*
 * Code-behind that only builds the control's XAML-defined content and marks the control as an
 * IView.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Interaction logic for ArticleSyncConfigurationView.xaml
    /// </summary>
    public partial class ArticleSyncConfigurationView : UserControl, IView
    {
        public ArticleSyncConfigurationView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the system selector user control; its constructor only loads the XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public partial class SystemSelectorView : UserControl, IView
    {
        public SystemSelectorView()
        {
            InitializeComponent();
        }
    }
}

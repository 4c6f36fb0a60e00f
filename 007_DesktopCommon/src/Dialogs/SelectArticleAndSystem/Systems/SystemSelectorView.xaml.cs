/*
 * Code-behind of a WPF user control tagged as an IView; its only work is loading the XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    /// <summary>
    /// Interaction logic for SystemSelectorView.xaml
    /// </summary>
    public partial class SystemSelectorView : UserControl, IView
    {
        public SystemSelectorView()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}

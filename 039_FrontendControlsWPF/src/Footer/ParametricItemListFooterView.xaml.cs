/*
 * Code-behind for the footer user control; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.Footer
{
    public partial class ParametricItemListFooterView : UserControl, IView
    {
        public ParametricItemListFooterView()
        {
            this.InitializeComponent();
        }
    }
}

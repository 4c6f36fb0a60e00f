/*
 * Code-behind for a WPF view whose constructor only loads its XAML component tree.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Galtenix.Client.Shell
{
    public partial class ViewsMenuView : IView
    {
        public ViewsMenuView()
        {
            this.InitializeComponent();
        }
    }
}

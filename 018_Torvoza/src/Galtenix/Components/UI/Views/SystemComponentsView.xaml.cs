/*
 * WPF window, usable as an IView, whose layout comes from XAML.
 */
using System.Windows;
using Frontend.WPF.View;

namespace Galtenix.Components.UI.Views
{
    public partial class SystemComponentsView : Window, IView {
        public SystemComponentsView() {
            // Builds the XAML-declared controls; without this the window shows nothing.
            InitializeComponent();
        }
    }
}

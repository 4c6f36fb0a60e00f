/*
 * Code-behind for a view that only loads its XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Win32Interop.Views
{
    public partial class Win32ControlOwner : IView
    {
        public Win32ControlOwner()
        {
            InitializeComponent();
        }
    }
}

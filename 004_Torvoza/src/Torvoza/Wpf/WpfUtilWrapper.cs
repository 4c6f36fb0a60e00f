/*
 * Exposes the static DialogHelper through the IWpfUtilWrapper interface, so callers can show a
 * window with its view model through an object they can swap out.
 */
namespace Torvoza.Wpf
{
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.ViewModel;
    using System.Windows;
    using System.Windows.Threading;

    public class WpfUtilWrapper : IWpfUtilWrapper
    {
        public bool ShowDialog(Window win, ViewModelBase viewModel, bool setOwner)
        {
            return DialogHelper.ShowDialog(win, viewModel, setOwner);
        }
    }
}

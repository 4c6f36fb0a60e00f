/*
 * Log dialog row that supplies its own WPF UserControl for display.
 */
using System.Windows.Controls;

namespace Torvoza.Galtenix.ViewModel.LogDialog
{
    public interface ILogRow
    {
        UserControl View { get; }
    }
}

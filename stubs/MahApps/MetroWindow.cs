// Stand-in for MahApps.Metro (a WPF look-and-feel library: styled windows and controls), which can't be
// had here. Plain stand-in: MetroWindow is an ordinary WPF window (no custom title bar or styling).
// Only the members the code calls.
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// The client's main window derives from it (014's ShellView).
    /// </summary>
    public class MetroWindow : Window
    {
    }
}

/*
 * Window code-behind that loads its XAML layout and exposes the window through IView.
 */
using System.Windows;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Systems.View
{
  /// <summary>
  /// Interaktionslogik für SystemSyncWindow.xaml
  /// </summary>
  public partial class SystemSyncWindow : Window, IView
  {
    public SystemSyncWindow()
    {
      InitializeComponent();
    }
  }
}

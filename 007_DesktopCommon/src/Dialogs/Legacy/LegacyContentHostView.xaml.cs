/*
 * Shows a ControlHost as its content once the view is loaded, and drops it again on Unload or
 * Dispose. Unloaded is passed on to OnUnloaded subscribers with the original sender and arguments.
 * The IView members map to the control's own DataContext and Dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.Legacy
{
  /// <summary>
  /// Interaction logic for LegacyContentHostView.xaml
  /// </summary>
  public sealed partial class LegacyContentHostView : UserControl, IView, IUnloadableView, IDisposable
  {
    private readonly ControlHost vulcanWin;

    public LegacyContentHostView(ControlHost controlHost)
    {
      vulcanWin = controlHost;
      InitializeComponent();

      Loaded += LegacyWindow_Loaded;
      Unloaded += ViewUnloaded;
    }

    object IView.DataContext { set { DataContext = value; } }

    public event EventHandler OnUnloaded;

    public void Unload()
    {
      Dispose();
    }

    public void Dispose()
    {
      // Clearing Content is all Dispose does, so Unload only removes the hosted control. The
      // Loaded handler stays attached and sets it again on a later load.
      Content = null;
    }

    private void LegacyWindow_Loaded(object sender, RoutedEventArgs e)
    {
      Content = vulcanWin;
    }

    private void ViewUnloaded(object sender, RoutedEventArgs routedEventArgs)
    {
      if (OnUnloaded != null)
        OnUnloaded(sender, routedEventArgs);
    }

    Dispatcher IView.Dispatcher
    {
      get { return Dispatcher; }
    }
  }
}

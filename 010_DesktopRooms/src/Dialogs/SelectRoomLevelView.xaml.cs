/*
 * Window code-behind for the room-level selection dialog, exposing its DataContext and Dispatcher
 * through IView.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Threading;

namespace Desktop.Rooms.Dialogs
{
  /// <summary>
  /// Interaction logic for SelectRoomLevelView.xaml
  /// </summary>
  public partial class SelectRoomLevelView : DialogWindow, IView
  {
    public SelectRoomLevelView()
    {
      InitializeComponent();
    }

    object IView.DataContext { set => DataContext = value; }
    Dispatcher IView.Dispatcher => Dispatcher;
  }
}

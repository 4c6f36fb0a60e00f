using System.Collections.Generic;
using Domain;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RDS.Panes
{
  /// <summary>
  /// ViewModel base class for view model for the RDS card
  /// </summary>
  public abstract class RoomRdsPaneViewModelBase : ViewModelBase
  {
    /// <summary>
    /// A weak event, so panes do not keep their listeners alive.
    /// </summary>
    public WeakEvent<IEnumerable<Room>> Created { get; set; } = new WeakEvent<IEnumerable<Room>>();
    public IList<Room> Rooms { get; set; }

    /// <summary>
    /// Derived panes take the selection here; Rooms is set by them, not by this base.
    /// </summary>
    public abstract void Load(IEnumerable<Room> rooms);
    public abstract void Save();
    public abstract bool HasChanges();
  }
}

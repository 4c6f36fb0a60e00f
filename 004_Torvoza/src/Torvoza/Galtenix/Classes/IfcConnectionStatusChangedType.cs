
namespace Torvoza.Galtenix.Classes
{
  /// <summary>
  /// States a model tool connection can report, including a reconnect and a change of the viewed
  /// model.
  /// </summary>
  public enum IfcConnectionStatusChangedType
  {
    Connected, DisConnected, ReConnected, ViewerModelChanged,
    // The names the client's project window reads for the same four states.
    IfcConnected = Connected, IfcDisconnected = DisConnected, IfcReconnected = ReConnected, IfcViewerModelUpdated = ViewerModelChanged
  }
}

/*
 * Lists four connection status changes, with ViewerModelChanged beside the three connect states.
 */
namespace Torvoza.Galtenix.Classes {
	public enum IfcConnectionStatusChangedType { Connected, DisConnected, ReConnected, ViewerModelChanged };
}

/*
 * Declares the contract between the ArchiCAD add-on and the Galtenix side. IGaltenixHandler covers
 * login, configuration, sync and link dialogs, linked room and article lookups, the WCF service,
 * change-list logging, WPF panels and IFC export notice, while IACSelectionHandler receives zone
 * and object selection changes. Most members return a bool and pass error text back through an
 * errMsg out parameter.
 */
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.ArchiCAD
{
	public interface IGaltenixHandler
	{
		bool OpenAttributeConfiguration(out string errMsg);
		bool OpenLoginDialog(out bool isConnected, out string errMsg);
		/// <summary>
		/// The connection state comes back in isConnected, apart from the bool result of the call
		/// itself.
		/// </summary>
		bool EnsureLoggedIn(out bool isConnected, out string errMsg);
		bool OpenSyncZonesDialog(out string syncResult, out string errMsg);
		bool OpenSyncObjectsDialog(string objGuid, out string syncResult, out string errMsg);
		bool OpenSyncInstancesDialog(string objGuid, out string syncResult, out string errMsg);
		bool ShowLinkedZonesDialog(out string errMsg);
		bool ShowLinkedObjectsDialog(string objGuid, out string errMsg);
		bool OpenLinkObjectsDialog(string objGuid, bool newObject, out string errMsg);
		bool OpenLinkRoomDialog(string guid, bool newRoom, out string errMsg);
		bool OpenItemToFavoriteDialog(out string errMsg);
		bool OpenImportRoomsDialog(out string errMsg);
		bool OpenObjectConfiguration(string objGuid, out string errMsg);
		bool OpenOccurrenceConfiguration(string objGuid, out string errMsg);
		bool TryGetLinkedRoomInfo(string zoneGuid, out bool isLinked, out LinkedRoomInfo roomInfo, out string errMsg);
		bool TryGetLinkedArticleInfo(global::System.Collections.Generic.IList<string> objGuids, string defaultObjGuid, out bool isLinked, out LinkedObjectInfo articleInfo, out string errMsg);
		bool TryGetObjectConfigName(out string configName);
		bool TryGetRoomConfigName(out string configName);
		/// <summary>
		/// Takes the room id as an int, while the LinkZoneToRoomId delegate below passes a room id
		/// as a string.
		/// </summary>
		bool TryOpenRDSForSelectedZone(int roomId, out string errMsg);
		void StartWcfService();
		void StopWcfService();
		/// <summary>
		/// Start and stop each return a bool result plus a separate loggingStarted or
		/// loggingStopped flag.
		/// </summary>
		bool StartLoggingToChangeList(out bool loggingStarted, out string errMsg);
		bool StopLoggingToChangeList(out bool loggingStopped, out string errMsg);
		System.Windows.Controls.UserControl CreatePropertyPanel();
		System.Windows.Controls.UserControl CreateEquipmentPanel();
		void SetPropertyPanelVisibility(bool isVisible);
		void SetEquipmentPanelVisibility(bool isVisible);
		bool PassKeyPressedEventToWPFUserControl(char keyChar, bool isSpecial, System.Windows.Input.Key specialKey);
		void IFCExported(string ifcFilePath);
		bool IsLoggedIn();
	}

	public interface IACSelectionHandler
	{
		bool NotifyZoneSelectionChange(global::System.Collections.Generic.IList<string> zoneGuids, out string errMsg);
		bool NotifyObjectSelectionChange(global::System.Collections.Generic.IList<string> objectGuids, out string errMsg);
	}

	public delegate void LinkZoneToRoomId(string roomId);
}

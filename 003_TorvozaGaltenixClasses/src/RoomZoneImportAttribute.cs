/*
 * Imports a room's zone named cName from a cell. The text must be one of aZoneOptions or empty,
 * and is then set directly on an import room, or on a stored room only when it differs from the
 * current zone.
 */
using Domain;
using Domain.Services;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Library;
namespace Torvoza.Galtenix.Classes {
	public class RoomZoneImportAttribute : AbstractRoomZoneImportAttribute {
		public RoomZoneImportAttribute(string cName, Project oProject, Vulcan.__Array aZoneOptions) : base(cName, oProject, aZoneOptions){
		}
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null) {
			var retVal = false;
			string cValue = "";
			var lSuccess = true;
			var oRoom = (Room) oItem;
			cValue = global::Library.Functions.FromExcelToString(uValue);
			// An empty value passes this check, so it clears the zone; an unknown value is logged
			// with the list of options and returns true without a change.
			if (AScan(aZoneOptions, cValue) == 0 && !Empty(cValue)) {
				oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(Languages.Language.GetLang("LANG_IS_NOT_VALID_OPTION"), new Vulcan.__Array(new __Usual[] {"'" + cValue + "'", _OptionsAsString(aZoneOptions)})));
				retVal = true;
			} else {
				if (IsInstanceOf(oItem, "IMPORTROOM")) {
					var oImport = (ImportRoom) oItem;
					oImport.SetZone(cName, cValue);
				} else if (!global::Library.Functions.StrEquals(oRoom.GetZone(cName),cValue)) {
					lSuccess = oRoom.SetZone(cName, cValue);
					if (lSuccess) oLogger.CurrentRowAffected = true;
				}
				retVal = lSuccess;
			}
			return retVal;
		}
	}
}

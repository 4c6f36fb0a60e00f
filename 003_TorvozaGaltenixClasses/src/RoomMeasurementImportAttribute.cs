/*
 * Imports one numeric value into a room measurement of the type given at construction. The value
 * is normalised to a number, then written either to an import room through SetMeasurment or to the
 * room's stored measurement, which is saved only when its value changed.
 */
using Domain;
using Domain.Services;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Library;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Class for importing data for specific room measurements.</summary>
	public class RoomMeasurementImportAttribute : ImportAttribute {
		public RoomMeasurementImportAttribute(string cName, int nType, Project oProject) : base(cName, oProject)
		{
			this.nType = nType;
		}


		protected int nType;
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null) {
			var retVal = false;
			Roommeasurement oMeas;
			__Usual uWorkValue = uValue;
			var lSuccess = true;
			Room oRoom = (Room) oItem;
			// A missing cell counts as 0, so the measurement is set to zero rather than skipped.
			if (IsNil(uWorkValue)) {
				uWorkValue = 0;
			}
			// Numeric strings are parsed by ParseNumericString: the current culture's decimal
			// separator, or '.' between digits, as the numeric import column reads them.
			if (IsString(uWorkValue) && IsStringNumeric((string) uWorkValue)) {
				uWorkValue = ParseNumericString((string) uWorkValue);
			}
			// A non-numeric value is logged as a column error, and the method returns true without
			// writing anything.
			if (!IsNumeric(uWorkValue)) {
				oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + AsString(uWorkValue));
				retVal = true;
			} else {
				if (IsInstanceOf(oItem, "IMPORTROOM")) {
					var oImport = (ImportRoom) oItem;
					oImport.SetMeasurment((int) nType, (Vulcan.__VOFloat) uWorkValue);
				} else {
					oMeas = oRoom.GetMeasurement(nType);
					global::Library.Functions.DebugOutput(__Usual.op_Implicit(oMeas));
					if (Empty(__Usual.op_Implicit(oMeas))) {
						global::Library.Functions.DebugOutput("ERROR: unable to get measurement for type: ", nType);
						// When the room has no measurement of this type there is only debug
						// output, nothing is logged, and false is returned.
						return false;
					}
					oMeas.Value = (Vulcan.__VOFloat) uWorkValue;
					if (oMeas.HasChanged) {
						lSuccess = oMeas.Save();
						oLogger.CurrentRowAffected = true;
					}
				}
				retVal = lSuccess;
			}
			return retVal;
		}
	}
}

/*
 * Sets one named zone of a standard room from an imported value. A non-empty value that is not
 * found in aZoneOptions is logged together with the valid options and nothing is set.
 * ImportStandardRoom items get SetZone called every time. Other rooms are changed only when the
 * stored zone differs, and a successful change marks the current row as affected. The result of
 * SetZone decides the return value.
 */
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class StandardRoomZoneImportAttribute : AbstractRoomZoneImportAttribute
	
	{
	
		
		public StandardRoomZoneImportAttribute(string cName, Project oProject, __Array aZoneOptions) :
				base(cName, oProject, aZoneOptions)
		{
		}
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
		{
			bool lReturn;
			string cZone = "";
			bool lSetValue = true;
			// The cast comes before any check, so every item passed in must be a StandardRoom.
			StandardRoom oSR = (StandardRoom) oItem;
			cZone = global::Library.Functions.FromExcelToString(uValue);
			// An empty zone skips the option check and is passed on to SetZone.
			if (VulcanRTFuncs.Functions.AScan(aZoneOptions, cZone) == 0 && !VulcanRTFuncs.Functions.Empty(cZone))
			{
				oLogger.LogErrCol(this, global::Library.Functions.StringMergeArray(global::Languages.Language.GetLang("LANG_IS_NOT_VALID_OPTION"), new __Array(new __Usual[] {"'" + cZone + "'", _OptionsAsString(aZoneOptions)})));
				lReturn = true;
				return lReturn;
			}
			if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "IMPORTSTANDARDROOM"))
			{
				ImportStandardRoom oSmall = (ImportStandardRoom) oItem;
				oSmall.SetZone(cName, cZone);
			}
			else if (!global::Library.Functions.StrEquals(oSR.GetZone(cName), cZone))
			{
				lSetValue = oSR.SetZone(cName, cZone);
				if (lSetValue)
				{
					oLogger.CurrentRowAffected = true;
				}
			}
			return lSetValue;
		}
	}
}

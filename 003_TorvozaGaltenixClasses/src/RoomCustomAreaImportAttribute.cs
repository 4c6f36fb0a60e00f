/*
 * Imports the area of a Room selected by cType, using GetSqm and SetSqm rather than a named
 * property. Input is normalised as in RoomAreaImportAttribute: NIL becomes 0 and numeric strings
 * are parsed. A negative value or a refused SetSqm returns false, and a non-numeric value is
 * logged but returns true.
 */
using Domain;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomCustomAreaImportAttribute : ImportAttribute
	{
		protected string cType = "";

		public RoomCustomAreaImportAttribute(string cName, string cType, Project oProject) : base(cName, oProject)
		{
			this.cType = cType;
		}

		protected override bool DoImportData(DBItem oItem, __Usual uValue, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUType, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUName, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUPrefix)
		{
			bool r;
			// The cast throws if the item is not a Room, so this attribute only works for room
			// imports.
			Room oRoom = (Room) oItem;
			__Usual uArea = uValue;
			if (uArea == __Usual._NIL)
			{
				// NIL counts as 0, so an empty cell sets the area to zero when the current area
				// differs.
				uArea = 0;
			}
			if (VulcanRTFuncs.Functions.IsString(uArea) && this.IsStringNumeric((string)uArea))
			{
				uArea = this.ParseNumericString((string)uArea);
			}
            if (VulcanRTFuncs.Functions.IsNumeric(uArea))
            {
                __VOFloat fCurrent = oRoom.GetSqm(this.cType);
                __VOFloat fNew = (__VOFloat)uArea;
                if (fNew < new __VOFloat(0d, 0, 0))
                {
                    this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_FIELD_MUST_BE_POSITIVE") + ": " + VulcanRTFuncs.Functions.AsString(fNew));
                    r = false;
                    return r;
                }
                if ((fCurrent != fNew))
                {
                    // When SetSqm refuses the value, the row is not marked affected and false goes
                    // back to the caller.
                    if (((oRoom.SetSqm(this.cType, fNew)) == false))
                    {
                        r = false;
                        return r;
                    }
                    this.oLogger.CurrentRowAffected = true;
                }
            }
            else
            {
                this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uArea));
            }
            r = true;
			return r;
		}
	}
}

/*
 * Imports one numeric area into an item property named by symAssign, reading and writing it by
 * name through IVarGet and IVarPut. The value is normalised first: NIL becomes 0 and numeric
 * strings are parsed. A negative number fails the row, an equal value leaves the item untouched,
 * and a changed value is written and the row marked affected.
 */
using Domain;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomAreaImportAttribute : ImportAttribute
	{
		protected __Symbol symAssign;

		public RoomAreaImportAttribute(string cName, __Symbol symAssign, Project oProject) : base(cName, oProject)
		{
			this.symAssign = symAssign;
		}

		protected override bool DoImportData(DBItem oItem, __Usual uValue, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUType, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUName, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUPrefix)
		{
			bool r;
			__Usual uArea = uValue;
			// Example: an empty cell arriving as NIL imports as area 0.
			if (uArea == __Usual._NIL)
			{
				uArea = 0;
			}
			if (VulcanRTFuncs.Functions.IsString(uArea) && this.IsStringNumeric((string)uArea))
			{
				uArea = this.ParseNumericString((string)uArea);
			}
            if (VulcanRTFuncs.Functions.IsNumeric(uArea))
            {
                __VOFloat fCurrent = (__VOFloat)VulcanRTFuncs.Functions.IVarGet(oItem, (string)this.symAssign);
                __VOFloat fNew = (__VOFloat)uArea;
                if (fNew < new __VOFloat(0d, 0, 0))
                {
                    this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_FIELD_MUST_BE_POSITIVE") + ": " + VulcanRTFuncs.Functions.AsString(fNew));
                    r = false;
                    return r;
                }
                // Writing only on change keeps CurrentRowAffected false for rows that already
                // match.
                if ((fCurrent != fNew))
                {
                    VulcanRTFuncs.Functions.IVarPut(oItem, (string)this.symAssign, fNew);
                    this.oLogger.CurrentRowAffected = true;
                }
            }
            else
            {
                // A non-numeric value is only logged; the method still returns true, unlike the
                // negative case.
                this.oLogger.LogErrCol(this, Languages.Language.GetLang("LANG_ISNOTNUMERIC") + ": " + VulcanRTFuncs.Functions.AsString(uArea));
            }
            r = true;
			return r;
		}
	}
}

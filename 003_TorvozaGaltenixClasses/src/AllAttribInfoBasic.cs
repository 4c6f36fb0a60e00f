/*
 * A thin AllAttribInfo subclass that builds an attribute from eight caller values and fills every
 * other base argument with a fixed default.
 */
using Domain;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class AllAttribInfoBasic : AllAttribInfo

    {
		/// <summary>
		/// The remaining base arguments are fixed: 888, zero, a null symbol, NIL, empty strings,
		/// false and two nulls.
		/// </summary>
		public AllAttribInfoBasic(string cName, int nIncludeOption, Vulcan.__Symbol symVarAccess, int nWidth, string cFormatType, string cSelect, string cSelectAs, int nExportType) : base(cName, 888, nIncludeOption, symVarAccess, 0, new __Symbol((string)null), __Usual._NIL, nWidth, cFormatType, cSelect, cSelectAs, "", false, null, null, nExportType)
		{
		}
	}
}

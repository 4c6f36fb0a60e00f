/*
 * Imports the room description of type cType. The cell is converted with FromExcelToString,
 * compared with the current text through StrEquals, and written with SetRoomDescription only when
 * it differs. The result is SetRoomDescription's outcome, or true when nothing changed; the row is
 * marked affected only after a successful write.
 */
using Domain;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Library;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class RoomDescriptionImportAttribute : ImportAttribute
	{
		public RoomDescriptionImportAttribute(string cName, string cType, Project oProject) : base(cName, oProject)
		{
			this.cType = cType;
		}


		protected string cType;

		protected override bool DoImportData(DBItem oItem, __Usual uValue, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUType, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUName, [Vulcan.Internal.DefaultParameterValue(null, 0)] string cUPrefix)
		{
			bool r;
			string cOldDesc = "";
			string cNewDesc = "";
			bool lOkay;
			// The cast requires every item passed in to derive from AbstractRoom.
			AbstractRoom oRoom = (AbstractRoom) oItem;
			cOldDesc = oRoom.GetRoomDescription(this.cType);
			cNewDesc = global::Library.Functions.FromExcelToString(uValue);
			lOkay = true;
			if (!(global::Library.Functions.StrEquals(cOldDesc, cNewDesc)))
			{
				lOkay = oRoom.SetRoomDescription(this.cType, cNewDesc);
				if (lOkay)
				{
					this.oLogger.CurrentRowAffected = true;
				}
			}
			r = lOkay;
			return r;
		}
	}
}

using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Picture record for a room; only the table and key column differ from the base
	/// picture record.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)] public class RoomPicture : DBItemPicture
	{
		public RoomPicture(Project oProject, int nID, string cTime, string cUser, string cNote, int nPosition) : base(oProject, (__Usual)nID, cTime, cUser, cNote, nPosition)
		{
			this._cTable = "room_image";
			this._cItemAtt = "room_id";
			return;
		}
	}
}

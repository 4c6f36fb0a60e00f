/*
 * A true read-only request reaches the base only when the user's RoomRights exceed 2; a false
 * request makes no call.
 */
using Vo.ProjectLibrary;

namespace JrxmlUI
{
	public class RoomPictureAndDocumentsTabPage : PictureAndDocumentsTabPage
	{
		public RoomPictureAndDocumentsTabPage(params Vulcan.__Usual[] args) : base(args) { }
		public override void SetReadOnly(bool lValue)
		{
			if (lValue)
			{
				if ((int)oProject.User.RoomRights <= 2)
				{
					return;
				}
				base.SetReadOnly(lValue);
			}
		}
	}
}

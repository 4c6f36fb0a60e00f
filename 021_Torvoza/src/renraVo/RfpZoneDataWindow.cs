/*
 * Loads an item through the base flat window and then makes it read-only when the user's room
 * rights are numerically above Edit. A failed base load returns false before that check.
 */
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
    public class RfpZoneDataWindow : FlatFlagWindow
    {
        public RfpZoneDataWindow(params Vulcan.__Usual[] args) : base(args) { }

        public override bool Load(DBItem oItem, bool lSavingFirst)
        {
          if (!base.Load(oItem, lSavingFirst))
            return false;
          if ((int)oProject.User.RoomRights>(int)Domain.PermissionLevel.Edit)
            SetReadOnly(true);
          return true;
       
        }
    }

}

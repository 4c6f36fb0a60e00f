/*
 * Ties room zone items to the room_zone relation. They can be edited only when the current user's
 * room rights equal the write level, and any other value makes them read-only.
 */
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ORM.Attribute;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using Infrastructure;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Classes.Item
{
    public class RoomZone : DbItem
    {
        #region Properties
        public override bool IsEditable
        {
            get
            {
                return ((ProjectBase.CurrentInstance.CurrentUser.RoomRights == (int)UserRights.Write));
            }
        }

        protected override string DbRelationName { get { return "room_zone"; } }
        #endregion
    }
}

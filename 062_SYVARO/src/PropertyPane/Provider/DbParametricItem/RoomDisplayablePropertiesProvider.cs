/*
 * Property-pane provider for a room. It adds only a fixed icon, a localized label and a read-only
 * state based on the current user's room rights, and leaves loading and saving to the base class.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class RoomDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.Room> {
        public RoomDisplayablePropertiesProvider(Domain.Room forItem) : base(forItem, new SqlExecuter()) { }

        public override object Icon
        {
            get { return IconManager.GetRoomImage("Room32"); }
        }

        public override bool IsReadOnly
        {
            // Room rights above 1 make the pane read-only; this is checked again on every access.
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights > 1; }
        }

        public override string Label
        {
            get { return Language.GetLang("LANG_ROOM"); }
        }
    }
}

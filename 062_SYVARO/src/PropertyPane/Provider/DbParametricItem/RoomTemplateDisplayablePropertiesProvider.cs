/*
 * Property-pane provider for a room template. It follows the room rule that room rights above 1
 * make it read-only, and it gives every template the same localized standard-room label rather
 * than its own number or name.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class RoomTemplateDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.RoomTemplate> {
        public RoomTemplateDisplayablePropertiesProvider(Domain.RoomTemplate forItem)
            : base(forItem, new SqlExecuter()) {

        }

        public override object Icon
        {
            get { return IconManager.GetRoomTemplateImage("RoomTemplate32"); }
        }

        public override bool IsReadOnly
        {
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights > 1; }
        }

        public override string Label
        {
            get { return Language.GetLang("LANG_STANDARD_ROOM"); }
        }
    }
}

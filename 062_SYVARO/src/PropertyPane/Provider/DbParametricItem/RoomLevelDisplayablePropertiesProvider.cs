/*
 * Property-pane provider for a room level. It has no icon and is read-only whenever the current
 * user's room rights are above 1.
 */
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class RoomLevelDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.RoomLevel> {
        public RoomLevelDisplayablePropertiesProvider(Domain.RoomLevel forItem)
            : base(forItem, new SqlExecuter()) {
        }

        public override object Icon {
            get { return null; }
        }

        public override bool IsReadOnly {
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights > 1; }
        }

        public override string Label {
            // Example: a level numbered "01" named "Ground" shows the localized room-level word
            // followed by ": 01 - Ground".
            get { return Language.GetLang("LANG_ROOMLEVEL") + ": " + Item.Number + " - " + Item.Name; }
        }
    }
}

/*
 * Property-pane provider for an occurrence in a room template. Its read-only state comes from the
 * item's own check against the current user. Both save paths refuse to write when that check says
 * read-only and return false instead of calling the base save.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class TemplateOccurrenceDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Domain.TemplateOccurrence> {
        public TemplateOccurrenceDisplayablePropertiesProvider(Domain.TemplateOccurrence forItem)
            : base(forItem, new SqlExecuter()) {
        }

        public override object Icon {
            get { return IconManager.GetOccurrenceImage("OccurrenceInRoomTemplate32"); }
        }

        public override bool IsReadOnly {
            get {
                return Item.IsReadOnly(ProjectBase.CurrentInstance.CurrentUser);
            }
        }

        public override string Label {
            get { return Item.Label; }
        }

        public override bool Save() {
            return !IsReadOnly && base.Save();
        }

        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers) {
            // The batch is all or nothing: one read-only provider makes the whole call return
            // false without saving any of them. Every provider in the list must be of this type,
            // or the cast throws while Any enumerates.
            return providers.Cast<TemplateOccurrenceDisplayablePropertiesProvider>().Any(i => i.IsReadOnly) ? false : base.SaveMultiple(providers);
        }
    }
}

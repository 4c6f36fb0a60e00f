/*
 * Feeds the generic property dialog with one room. The displayable-properties provider is loaded
 * with that room at construction and supplies the title and property groups. Multi-edit is off and
 * focus goes to the first editable field. Before editing, EnsureAllDataIsLoaded reloads the room
 * for exactly the attribute definitions the provider exposes.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomPropertyDialogDataProvider<TRoom> : IPropertyDialogDataProvider where TRoom : AbstractRoom, new()
    {
        private readonly TRoom room;

        private readonly ISqlExecuterWithParams sqlExecuter;

        private readonly IDisplayablePropertiesProvider provider;
        
        public RoomPropertyDialogDataProvider(TRoom room, DbParametricItemDisplayablePropertiesProvider<TRoom> provider, ISqlExecuterWithParams sqlExecuter)
        {
            this.room = room;
            this.sqlExecuter = sqlExecuter;
            this.provider = provider;
            // The provider must be loaded here because Title and PropertiesGroupCollection read
            // from it without loading.
            this.provider.Load(this.room);
        }

        public bool IsMultiEdit => false;

        public string Title => provider.Label;

        public bool FocusFirstEditable => true;

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection =>
            provider.GetDisplayablePropertiesGroupCollection();

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            return new List<IDisplayablePropertiesProvider>() {provider};
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return new List<DbParametricItem>() {room};
        }

        public void EnsureAllDataIsLoaded()
        {
            var dbItemBuilder = new DbItemBuilder<TRoom>(DbItemMapperManager.GetInstance<TRoom>(), sqlExecuter);
            // A fresh builder is made from the shared mapper for TRoom and the executer, and it
            // reloads the room instance held here for the provider's attributes only.
            dbItemBuilder.Reload(room, provider.GetAttributeDefinitions().ToList());
        }
    }
}

/*
 * Supplies the property rows shown when creating a room template. There is one group, named after
 * the category of the Name property, holding Name and Description. ProgramArea is added when the
 * constructor flag is set. Everything else about the item comes from the single-item base
 * provider.
 */
using Desktop.Common.Property;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property;
using Infrastructure.Property.Model;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class NewRoomTemplateDialogDataProvider : SingleItemDialogDataProvider<RoomTemplate>
    {
        private readonly bool showPropertiesForNewRoomTemplate;

        public NewRoomTemplateDialogDataProvider(RoomTemplate item, IDisplayablePropertiesProvider provider, ISqlExecuter executer, bool showPropertiesForNewRoomTemplate) : base(item, provider, executer)
        {
            this.showPropertiesForNewRoomTemplate = showPropertiesForNewRoomTemplate;
        }

        /// <summary>
        /// The collection is rebuilt on each read, so every caller gets new group objects. The flag
        /// fixed at construction is the only thing that changes the content.
        /// </summary>
        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                var mapper = LegacyItemPropertyMapperFactory.Create<RoomTemplate>();
                var baseGroup = new DisplayablePropertiesGroup(mapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);

                baseGroup.AddRow(mapper.GetProperty(x => x.Name));
                baseGroup.AddRow(mapper.GetProperty(x => x.Description));

                if (showPropertiesForNewRoomTemplate)
                {
                    baseGroup.AddRow(mapper.GetProperty(x => x.ProgramArea));
                }

                var displayablePropertiesGroupCollection = new DisplayablePropertiesGroupCollection();
                displayablePropertiesGroupCollection.AddGroup(baseGroup);

                return displayablePropertiesGroupCollection;
            }
        }
    }
}

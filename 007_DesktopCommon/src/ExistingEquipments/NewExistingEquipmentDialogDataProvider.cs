/*
 * Supplies the dialog data for a new existing equipment item with a fixed property layout, not one
 * taken from the properties provider. The getter builds a single group named after the Name
 * property's category, holding Name, Model, Manufacturer, RegistrationNumber and Status in that
 * order.
 */
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.ExistingEquipments
{
    public class NewExistingEquipmentDialogDataProvider : SingleItemDialogDataProvider<ExistingEquipment>
    {
        public NewExistingEquipmentDialogDataProvider(ExistingEquipment existingEquipment, IDisplayablePropertiesProvider provider, ISqlExecuter executer)
            : base(existingEquipment, provider, executer)
        {
        }

        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            get
            {
                // The layout is rebuilt on every read, so each access returns a new collection;
                // the provider given to the constructor only reaches the base class.
                var mapper = LegacyItemPropertyMapperFactory.Create<ExistingEquipment>();
                var displayableAttributes = new DisplayablePropertiesGroup(
                    mapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);
                displayableAttributes.AddRow(mapper.GetProperty(x => x.Name));
                displayableAttributes.AddRow(mapper.GetProperty(x => x.Model));
                displayableAttributes.AddRow(mapper.GetProperty(x => x.Manufacturer));
                displayableAttributes.AddRow(mapper.GetProperty(x => x.RegistrationNumber));
                displayableAttributes.AddRow(mapper.GetProperty(x => x.Status));

                var displayablePropertiesGroupCollection = new DisplayablePropertiesGroupCollection();
                displayablePropertiesGroupCollection.AddGroup(displayableAttributes);

                return displayablePropertiesGroupCollection;
            }
        }
    }
}

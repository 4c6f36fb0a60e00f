/*
 * Supplies the data for an edit dialog for one existing equipment item, taking its property groups
 * from the properties provider passed in.
 */
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;

namespace Desktop.Common.ExistingEquipments
{
    public class EditExistingEquipmentDialogDataProvider : SingleItemDialogDataProvider<ExistingEquipment>
    {
        private readonly IDisplayablePropertiesProvider provider;

		public EditExistingEquipmentDialogDataProvider(ExistingEquipment existingEquipment, IDisplayablePropertiesProvider provider, ISqlExecuter executer) : base(existingEquipment, provider, executer)
        {
            this.provider = provider;
            // The item is loaded into the provider at construction so that
            // PropertiesGroupCollection, which only asks the provider, describes this item.
            provider.Load(existingEquipment);
        }

        public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection 
            => provider.GetDisplayablePropertiesGroupCollection();
    }
}

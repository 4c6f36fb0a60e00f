/*
 * Syncs Revit systems with database systems through SystemSyncItem wrappers. Saving persists the
 * wrapped Domain.System, and editing is refused with a GaltenixException when the wrapper reports
 * it is not editable.
 */
using Integration.Concepts.Configurations;
using Domain;
using Torvoza.Galtenix.Addins;
using Integration.Concepts;
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
    public class RevitSystemSyncManager : RevitSyncManager<RevitSystem, SystemSyncItem>
    {
        public RevitSystemSyncManager(IAttributeConfigurationExtended config) : base(config)
        {
        }

        protected override bool Save(SystemSyncItem item)
        {
            Domain.System system = item.Item;
            return new DbItemPersister<Domain.System>().Save(system);
        }

        protected override void CheckIfItemIsEditable(SystemSyncItem item, string errorMessageIfNot)
        {
            if (!item.IsEditable)
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}

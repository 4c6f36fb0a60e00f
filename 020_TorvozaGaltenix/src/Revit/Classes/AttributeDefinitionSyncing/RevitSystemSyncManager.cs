/*
 * Syncs Revit systems with SystemSyncItem wrappers. Saving persists the Domain.System held in
 * item.Item, and the edit check uses the wrapper's IsEditable flag, throwing GaltenixException
 * with the caller's message when it is false.
 */
using Infrastructure.ORM.Persistence;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing
{
  public class RevitSystemSyncManager : RevitSyncManager<RevitSystem, SystemSyncItem>
  {
    public RevitSystemSyncManager(IAttributeConfigurationExtended config) : base(config)
    {
    }

    protected override bool Save(SystemSyncItem item)
    {
      var persister = new DbItemPersister<Domain.System>();
      return persister.Save(item.Item);
    }

    protected override void CheckIfItemIsEditable(SystemSyncItem item, string errorMessageIfNot)
    {
      if (!item.IsEditable)
        throw new Frontend.Infrastructure.GaltenixException(errorMessageIfNot);
    }
  }
}

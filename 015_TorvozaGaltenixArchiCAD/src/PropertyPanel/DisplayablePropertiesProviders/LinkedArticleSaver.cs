/*
 * Saves a linked article by syncing its data with the external item. It then persists the article
 * to the database, but only when the user may write it and no attribute flows to the external
 * application.
 */
using Domain;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using System.Linq;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.PropertyPanel.DisplayablePropertiesProviders;

public class LinkedArticleSaver : LinkedParametricItemSaver<Article>, ILinkedArticleSaver
{
    public LinkedArticleSaver(ISyncDataManager<Article> syncDataManager, IUserPermission userPermission, IDbItemPersister<Article> persister) : base(syncDataManager, userPermission, persister) { }

    public override bool Save(Article galtenixItem, IExternalItem externalItem, IAttributeConfiguration configuration)
    {
        // Computed once and passed to the sync as well, so sync and persist agree on writability.
        bool shouldPersist = galtenixItem.IsReadOnly(UserPermission) ==false;
        bool sync = SyncDataManager.SyncItemData(galtenixItem, externalItem, shouldPersist);
        if (shouldPersist)
        {
            // Any attribute synced to the external (remote) application means the database write is skipped.
            if (configuration.Elements.Any(x => x.Direction == AttributeConfigurationElementDirection.ToExternalApplication))
            {
                return sync;
            }
            // && skips the persister when the sync failed.
            return sync && Persister.Save(galtenixItem);
        }
        return sync;
    }
}

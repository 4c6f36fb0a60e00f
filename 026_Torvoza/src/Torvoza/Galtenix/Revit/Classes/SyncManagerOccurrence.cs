/*
 * Supplies the Revit-specific save and edit checks for a sync manager of ordinary occurrences
 * only. Saving goes straight to the occurrence persister. Editing is refused with a
 * GaltenixException carrying the caller's message when the item is read-only for the current user.
 */
using AddIns;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Infrastructure.Extensions;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SyncManagerOccurrence : SyncManagerBase<IRevitInstance, Occurrence>, ISyncManagerOccurrence
    {
        private readonly IDbItemPersister<Occurrence> persister;
        
        private readonly IUserPermission currentUser;

        public SyncManagerOccurrence(IDbItemPersister<Occurrence> persister,
                                     IUserPermission currentUser,
                                     IMessageBoxService messageBoxService,
                                     IAttributeConfiguration config)
            : base(config, messageBoxService)
        {
            this.persister = persister;
            this.currentUser = currentUser;
        }

        public override string ExternalLinkedApplicationName => "Revit";

        /// <summary>
        /// Returns whatever the persister reports; no type check is needed because the item type is
        /// fixed to Occurrence.
        /// </summary>
        protected override bool Save(Occurrence item) => persister.Save(item);
        
        protected override void CheckIfItemIsEditable(Occurrence item, string errorMessageIfNot)
        {
            if (item.IsReadOnly(currentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}

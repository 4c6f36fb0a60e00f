/*
 * Links and unlinks planned occurrences with model items through three implementations of the
 * planned-occurrence storage interface. StorageAnyOccurrenceInRevit only dispatches on
 * occurrence.Host, sending Room occurrences to StorageOccurrenceInRevit and RoomTemplate
 * occurrences to StorageTemplateOccurrenceInRevit. Each concrete storage resolves the planned
 * occurrence to its domain entity and then calls WriteKeyData or Unlink on its sync manager viewed
 * as SyncDataManagerBase. The room storage also records an IFC GUID when the user's permission on
 * the article is limited. The template storage creates its sync manager lazily.
 */
using System;
using Domain;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class StorageAnyOccurrenceInRevit : Addins.IPlannedOccurrenceStorageInModel
    {
        private readonly StorageOccurrenceInRevit storageOccurrence;
        private readonly StorageTemplateOccurrenceInRevit storageTemplateOccurrence;

        public StorageAnyOccurrenceInRevit(
          StorageOccurrenceInRevit storageOccurrence,
          StorageTemplateOccurrenceInRevit storageTemplateOccurrence)
        {
            this.storageOccurrence = storageOccurrence;
            this.storageTemplateOccurrence = storageTemplateOccurrence;
        }

        public bool Link(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            // Any host other than Room or RoomTemplate throws ArgumentException; the message
            // carries only the parameter name.
            if (occurrence.Host == AddIns.OccurrenceHost.Room)
                return this.storageOccurrence.Link(occurrence, instance);
            else if (occurrence.Host == AddIns.OccurrenceHost.RoomTemplate)
                return this.storageTemplateOccurrence.Link(occurrence, instance);
            else
                throw new System.ArgumentException(nameof(occurrence));
        }

        /// <summary>
        /// Uses the same host dispatch as Link, so both operations reach the same storage for a
        /// given occurrence.
        /// </summary>
        public void Unlink(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            if (occurrence.Host == AddIns.OccurrenceHost.Room)
                this.storageOccurrence.Unlink(occurrence, instance);
            else if (occurrence.Host == AddIns.OccurrenceHost.RoomTemplate)
                this.storageTemplateOccurrence.Unlink(occurrence, instance);
            else
                throw new System.ArgumentException(nameof(occurrence));
        }
    }

    public class StorageOccurrenceInRevit : Addins.IPlannedOccurrenceStorageInModel
    {
        private readonly Addins.Repositories.ICanResolve<AddIns.IAmPlannedOccurrence, Occurrence> resolver;
        private readonly SyncManagerOccurrence syncManager;
        private readonly Domain.Services.OccurrenceIfcGuidPersister ifcGuidPersister;

        public StorageOccurrenceInRevit(
          Addins.Repositories.ICanResolve<AddIns.IAmPlannedOccurrence, Occurrence> resolver,
          SyncManagerOccurrence syncManager,
          Domain.Services.OccurrenceIfcGuidPersister ifcGuidPersister)
        {
            this.resolver = resolver;
            this.syncManager = syncManager;
            this.ifcGuidPersister = ifcGuidPersister;
        }

        public bool Link(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            Occurrence resolvedOccurrence = this.resolver.Resolve(occurrence);
            // The two trailing arguments are passed as null; the returned flag decides whether the
            // rest of the linking runs.
            var keyDataWritten = ((Integration.Desktop.SyncDataManagerBase<Occurrence>)this.syncManager).WriteKeyData(resolvedOccurrence, instance, null, null);
            // A failed key-data write returns false before anything is written to the database.
            if (!keyDataWritten)
                return false;
            // With limited permission, the item's UniqueId is turned into an IFC GUID and stored
            // under the occurrence id as a one-element array; the cast requires the item to be a
            // RevitInstance.
            if (resolvedOccurrence.Article.UserPermission.HasLimitedPermission())
                this.ifcGuidPersister.StoreInDb(resolvedOccurrence.Id, new string[1]
                {
                    Infrastructure.Integration.IfcGuid.RevitElementUniqueIdToIfcGuid(((RevitInstance) instance).UniqueId)
                });
            return true;
        }

        /// <summary>
        /// The occurrence is resolved again here, and the sync manager is asked to unlink with its
        /// flag set to false.
        /// </summary>
        public void Unlink(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            ((Integration.Desktop.SyncDataManagerBase<Occurrence>)this.syncManager).Unlink(this.resolver.Resolve(occurrence), instance, false);
        }
    }

    public class StorageTemplateOccurrenceInRevit : Addins.IPlannedOccurrenceStorageInModel
    {
        private readonly Addins.Repositories.ICanResolve<AddIns.IAmPlannedOccurrence, TemplateOccurrence> resolver;
        /// <summary>
        /// Lazy defers building the sync manager until the first Link or Unlink reads Value.
        /// </summary>
        private readonly Lazy<SyncManagerTemplateOccurrence> syncManager;

        public StorageTemplateOccurrenceInRevit(
          Addins.Repositories.ICanResolve<AddIns.IAmPlannedOccurrence, TemplateOccurrence> resolver,
          Lazy<SyncManagerTemplateOccurrence> syncManager)
        {
            this.resolver = resolver;
            this.syncManager = syncManager;
        }

        public bool Link(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            TemplateOccurrence resolvedOccurrence = this.resolver.Resolve(occurrence);
            // The WriteKeyData result is returned directly; unlike the room storage, no IFC GUID
            // is stored.
            return ((Integration.Desktop.SyncDataManagerBase<TemplateOccurrence>)this.syncManager.Value).WriteKeyData(resolvedOccurrence, instance, null, null);
        }

        public void Unlink(AddIns.IAmPlannedOccurrence occurrence, Integration.Concepts.Model.IExternalItem instance)
        {
            ((Integration.Desktop.SyncDataManagerBase<TemplateOccurrence>)this.syncManager.Value).Unlink(this.resolver.Resolve(occurrence), instance, false);
        }
    }
}

using AddIns;
using Autodesk.Revit.DB;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Desktop;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Synchronizes template occurrences with Revit instances on top of SyncManagerBase, which gets
    /// the attribute configuration and message box service. This class supplies the linked
    /// application name "Revit", saving through the injected persister, and an editability check
    /// against the current user's permissions.
    /// </summary>
    public class SyncManagerTemplateOccurrence : SyncManagerBase<RevitInstance, TemplateOccurrence>
    {
        private readonly IDbItemPersister<TemplateOccurrence> persister;
        private readonly IUserPermission currentUser;

        public SyncManagerTemplateOccurrence(IDbItemPersister<TemplateOccurrence> persister, IUserPermission currentUser, IMessageBoxService messageBoxService, IAttributeConfiguration config) : base(config, messageBoxService)
        {
            this.persister = persister;
            this.currentUser = currentUser;
        }

        public override string ExternalLinkedApplicationName { get { return "Revit"; } }

        /// <summary>
        /// Returns the persister's result unchanged, so a failed save reaches the base as false.
        /// </summary>
        protected override bool Save(TemplateOccurrence item)
        {
            return persister.Save(item);
        }

        /// <summary>
        /// A template occurrence that is read-only for the current user aborts the operation with a
        /// GaltenixException carrying the caller's message.
        /// </summary>
        protected override void CheckIfItemIsEditable(TemplateOccurrence item, string errorMessageIfNot)
        {
            if (item.IsReadOnly(currentUser))
                throw new GaltenixException(errorMessageIfNot);
        }
    }
}

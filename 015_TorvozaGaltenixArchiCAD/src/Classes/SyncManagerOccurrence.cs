/*
 * Links ArchiCAD object items to Galtenix occurrences by reusing the shared SyncManagerBase flow.
 * Its persister, message-box service and current user are all injected, so saving and the
 * permission check use exactly the instances the caller provides.
 */
using Domain;
using Frontend.Infrastructure;
using Integration.Concepts;
using Integration.Desktop;
using Frontend.WPF.Services;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class SyncManagerOccurrence : SyncManagerBase<ACObjectItem, Occurrence>
    {
        private readonly DbItemPersister<Occurrence> persister;
        private readonly IUser currentUser;

        public SyncManagerOccurrence(DbItemPersister<Occurrence> persister, IAttributeConfiguration config, IMessageBoxService messageBoxService, IUser currentUser) : base(config, messageBoxService)
        {
            this.persister = persister;
            this.currentUser = currentUser;
        }

        public override string ExternalLinkedApplicationName => "ArchiCAD";

        protected override bool Save(Occurrence item)
        {
            // The same injected persister instance is reused for every save.
            return persister.Save(item);
        }

        protected override void CheckIfItemIsEditable(Occurrence item, string errorMessageIfNot)
        {
            // The check uses the user passed in at construction, even if the session's current
            // user changes later.
            if (item.IsReadOnly(currentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}

/*
 * Supplies the Revit-specific save and edit checks for a sync manager that handles both ordinary
 * and template occurrences. Save picks one of two persisters by the item's runtime type. The edit
 * check throws when the item is read-only for the current user. The attribute configuration and
 * message box service go to the base class.
 */
using System;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Desktop;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SyncManagerAbstractOccurrence : SyncManagerBase<IRevitInstance, AbstractOccurrence>
    {
        private readonly IDbItemPersister<Occurrence> persister;
        private readonly IDbItemPersister<TemplateOccurrence> persisterTemplate;
        private readonly IUserPermission currentUser;

        public SyncManagerAbstractOccurrence(IDbItemPersister<Occurrence> persister,
                                             IDbItemPersister<TemplateOccurrence> persisterTemplate,
                                             IUserPermission currentUser,
                                             IMessageBoxService messageBoxService,
                                             IAttributeConfiguration config)
            : base(config, messageBoxService)
        {
            this.persister = persister;
            this.persisterTemplate = persisterTemplate;
            this.currentUser = currentUser;
        }

        public override string ExternalLinkedApplicationName => "Revit";

        protected override bool Save(AbstractOccurrence item)
        {
            // Each persister's result is returned as it is; any other AbstractOccurrence subtype
            // falls through to the exception below.
            var occurrence = item as Occurrence;
            if (occurrence != null)
            {
                return persister.Save(occurrence);
            }

            var templateOccurrence = item as TemplateOccurrence;
            if (templateOccurrence != null)
            {
                return persisterTemplate.Save(templateOccurrence);
            }

            // An item of any other type, or null, ends here with an exception naming the two
            // accepted types.
            throw new ArgumentException(nameof(item),
                                        "Explected to be one of the following types: " +
                                        string.Join(", ", new[] {nameof(Occurrence), nameof(TemplateOccurrence)}));
        }

        /// <summary>
        /// Throws rather than returning false, so the message the caller gives reaches the user
        /// through GaltenixException.
        /// </summary>
        protected override void CheckIfItemIsEditable(AbstractOccurrence item, string errorMessageIfNot)
        {
            if (item.IsReadOnly(currentUser))
            {
                throw new GaltenixException(errorMessageIfNot);
            }
        }
    }
}

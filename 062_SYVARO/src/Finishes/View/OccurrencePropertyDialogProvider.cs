/*
 * Feeds a property dialog with one or more room occurrences. It holds the occurrence view models
 * and a room-occurrences service, both given by the caller. It builds the title and the multi-edit
 * flag from the number of occurrences. Lists, providers and groups all work on each occurrence's
 * Item, and the service does the loading and grouping.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM;

namespace SYVARO.Finishes.View
{
    public class OccurrencePropertyDialogProvider : IPropertyDialogDataProvider
    {
        private readonly IEnumerable<IOccurrenceViewModel> occurrences;
        private readonly IRoomOccurrences roomOccurrences;

        public OccurrencePropertyDialogProvider(IRoomOccurrences roomOccurrences, IEnumerable<IOccurrenceViewModel> occurrences)
        {
            this.roomOccurrences = roomOccurrences;
            this.occurrences = occurrences;
        }

        public bool IsMultiEdit
        {
            get
            {
                if (occurrences == null)
                {
                    return false;
                }

                // Count() walks the sequence on every read; two or more occurrences make it a
                // multi-edit.
                return occurrences.Count() > 1;
            }
        }

        public string Title
        {
            get
            {
                if (IsMultiEdit)
                {
                    return Torvoza.Galtenix.Language.Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
                }

                // Exactly one occurrence gives its article as "number - name"; for example, number
                // A12 and name Chair give "A12 - Chair".
                if (occurrences != null && occurrences.Count() == 1)
                {
                    return string.Format("{0} - {1}",
                        occurrences.First().Item.Article.Number,
                        occurrences.First().Item.Article.Name);
                }

                // A null or empty set of occurrences gives an empty title.
                return string.Empty;
            }
        }

        public bool FocusFirstEditable
        {
            get { return true; }
        }

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            // One provider per occurrence, looked up by its item from the shared manager.
            return occurrences.Select(x => DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(x.Item));
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            return occurrences.Select(x => x.Item);
        }

        public void EnsureAllDataIsLoaded()
        {
            // The first occurrence's provider decides which property definitions are loaded for
            // all of them, so the list must not be empty (First throws) and its items are loaded
            // by the same definitions.
            var displayablePropertiesProvider = DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(occurrences.First().Item);
            roomOccurrences.EnsureAllDataIsLoaded(occurrences.Select(x => x.Item), displayablePropertiesProvider.GetDisplayablePropertyDefinitions());
        }
        

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection
        {
            // The service rebuilds the groups on every read of this property.
            get { return roomOccurrences.PropertiesGroupCollection(occurrences.Select(x => x.Item)); }
        }
    }
}

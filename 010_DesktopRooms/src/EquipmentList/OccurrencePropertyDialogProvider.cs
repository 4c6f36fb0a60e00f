/*
 * Supplies the data for the property dialog when one or more room occurrences are edited. It turns
 * the given occurrences into a title, displayable property providers and the entities to show.
 * Property groups and data loading are handed to the room occurrences service. The occurrences
 * sequence is enumerated again on each member access.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Property;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Rooms.EquipmentList
{
    public class OccurrencePropertyDialogProvider<TOccurrence> : IPropertyDialogDataProvider
        where TOccurrence : AbstractOccurrence
    {
        private readonly IRoomOccurrences<TOccurrence> roomOccurrences;
        private readonly IEnumerable<TOccurrence> occurrences;

        public OccurrencePropertyDialogProvider(IRoomOccurrences<TOccurrence> roomOccurrences, IEnumerable<TOccurrence> occurrences)
        {
            this.roomOccurrences = roomOccurrences;
            this.occurrences = occurrences;
        }

        /// <summary>
        /// Multi-edit means more than one occurrence. Count() enumerates the sequence each time
        /// this is read.
        /// </summary>
        public bool IsMultiEdit => occurrences != null && occurrences.Count() > 1;

        public string Title
        {
            get
            {
                if (IsMultiEdit)
                {
                    return Language.GetLang("LANG_EDITING_OF_MULTIPLE_ITEMS");
                }

                // With exactly one occurrence the title is "number - name", for example "A12 -
                // Chair". With null or no occurrences it is empty.
                return occurrences != null && occurrences.Count() == 1
                    ? $"{occurrences.First().Article.Number} - {occurrences.First().Article.Name}"
                    : string.Empty;
            }
        }

        public bool FocusFirstEditable => true;

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection => roomOccurrences.PropertiesGroupCollection(occurrences);

        public IEnumerable<IDisplayablePropertiesProvider> GetDisplayablePropertiesProviders()
        {
            // Each occurrence gets its own displayable properties provider from the shared
            // manager.
            return occurrences.Select(x => DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(x));
        }

        public IEnumerable<DbParametricItem> GetEntitiesForDisplay()
        {
            // The identity Select wraps the sequence as a lazily evaluated
            // IEnumerable<DbParametricItem> instead of returning the original collection object.
            return occurrences.Select(x => x);
        }

        public void EnsureAllDataIsLoaded()
        {
            // The first occurrence's editable attribute definitions stand for all the occurrences,
            // so at least one occurrence must be present. First throws on an empty sequence.
            // Read-only attributes are filtered out.
            var displayablePropertyList = DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(occurrences.First()).GetDisplayablePropertyDefinitions()
                                                                             .OfType<IDisplayableAttributeDefinition>()
                                                                             .Select(displayableAttributeDefinition => displayableAttributeDefinition.Definition)
                                                                             .Where(attributeDefinition => !attributeDefinition.IsReadOnly).ToList();
            // Only occurrences without unsaved modifications are passed for loading. The query
            // stays lazy until the service enumerates it.
            var notModifiedOccurrences = occurrences.Where(x => !x.IsModified).Select(x => x);
            roomOccurrences.EnsureAllDataIsLoaded(notModifiedOccurrences, displayablePropertyList);
        }
    }
}

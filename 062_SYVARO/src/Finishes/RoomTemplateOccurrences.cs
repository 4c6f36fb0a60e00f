/*
 * Connects room template occurrences to the finishes editor. It creates, saves, deletes and loads
 * template occurrences and wraps each one in a RoomTemplateOccurrenceViewModel tied to its
 * category group. Loading filters stored occurrences by equipment list type and room template.
 * Each result gets the category group for its CategoryId. Missing attribute values for the shown
 * property columns can then be reloaded in one batch.
 */
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Mappers;
using Frontend.Controls.WPF.Property;

namespace SYVARO.Finishes
{
    public class RoomTemplateOccurrences : IRoomOccurrences
    {
        /// <summary>
        /// Source of category lists and shared category groups, used both when creating and when
        /// loading view models.
        /// </summary>
        private readonly ICategoryGroups categoryGroups;

        public RoomTemplateOccurrences(ICategoryGroups categoryGroups)
        {
            this.categoryGroups = categoryGroups;
        }

        public Type TargetType { get { return typeof(TemplateOccurrence); } }

        public bool Save(IOccurrenceViewModel occurrence)
        {
            // The new flag is cleared before the save runs, whatever the save returns.
            occurrence.IsNew = false;
            return DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(occurrence.Item).Save();
        }

        public bool Delete(IOccurrenceViewModel occurrence)
        {
            // The deleted flag is cleared before the row is removed, whatever the delete returns.
            occurrence.IsDeleted = false;
            return new DbItemPersister<TemplateOccurrence>().Delete((TemplateOccurrence)occurrence.Item);
        }

        /// <summary>
        /// Builds an unsaved occurrence with quantity 1 in the given category. The room must be a
        /// RoomTemplate, or the cast throws. The returned view model is marked new so it shows as a
        /// pending change until saved.
        /// </summary>
        public IOccurrenceViewModel New(AbstractRoom room, EquipmentListCategory category, RoomEquipmentType roomEquipmentType, Article article)
        {
            var occurrence = new TemplateOccurrence
            {
                Article = article,
                Quantity = 1,
                CategoryId = category.Id,
                RoomTemplate = (RoomTemplate)room,
                EquipmentListType = category.EquipmentListType,
            };

            return new RoomTemplateOccurrenceViewModel(occurrence, this.categoryGroups.CreateOrGetCategoryGroup(category)) { IsNew = true };
        }

        public IEnumerable<IOccurrenceViewModel> GetAllForRoom(AbstractRoom room, EquipmentListType type, ICollection<AttributeDefinition> attributeDefinitions)
        {
            // The query is materialised here, so each call to this method runs it again.
            var occurrences = GetRoomOccurrences(type, (RoomTemplate)room, attributeDefinitions).ToList();
            this.SetupHierarchy(occurrences);

            return occurrences;
        }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection(IEnumerable<AbstractOccurrence> occurrences)
        {
            // Only these four template occurrence properties are offered as editable columns. The
            // occurrences passed in are not consulted.
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(new List<IDisplayablePropertyDefinition>
            {
                mapper.GetProperty(x => x.Quantity),
                mapper.GetProperty(x => x.Priority),
                mapper.GetProperty(x => x.Owner),
                mapper.GetProperty(x => x.Comment)
            });
        }

        public void EnsureAllDataIsLoaded(IEnumerable<AbstractOccurrence> occurrences, IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions)
        {
            // Only stored, top-level occurrences are considered; if none remain there is nothing
            // to reload.
            var templateOccurrences = occurrences.OfType<TemplateOccurrence>().Where(t => !t.IsNew && !t.IsSubOccurrence).ToList();
            if (!templateOccurrences.Any())
            {
                return;
            }

            var roomTemplateId = templateOccurrences.First().RoomTemplateId;

            // Reuses the sequence as a list when it already is one, so it is enumerated only once.
            var propertyDefinitionsList = propertyDefinitions as IList<IDisplayablePropertyDefinition> ?? propertyDefinitions.ToList();
            // Collects the plain attribute definitions plus the ones other definitions depend on,
            // with Union dropping duplicates. A definition is kept if at least one occurrence
            // lacks it. For example, if two of three occurrences already hold Priority but one
            // does not, Priority is reloaded for all three.
            var attributeDefinitions = propertyDefinitionsList
                .OfType<DbAttributeDefinition>()
                .Union(propertyDefinitionsList.OfType<Infrastructure.ORM.Attribute.IHasDependentDbAttributeDefinitions>().SelectMany(d => d.DependentDefinitions))
                .Where(d => templateOccurrences.Any(i => !i.HasAttribute(d)))
                .ToList();

            if (attributeDefinitions.Any())
            {
                // Reloads the selected attributes into the existing occurrences, restricted to
                // rows whose Source matches the fixed value given here.
                new TemplateOccurrenceMapperBuilder().Reload(templateOccurrences, attributeDefinitions.ToList(), new DbFilterBuilder<TemplateOccurrence>().Where(f => f.Source).IsEqualTo("article_std_room_quantity").GetFilter());
            }
        }

        private IEnumerable<OccurrenceViewModel> GetRoomOccurrences(
            EquipmentListType equipmentListType,
            RoomTemplate room,
            IEnumerable<AttributeDefinition> dbAttributeDefinitions = null)
        {
            return new TemplateOccurrenceMapperBuilder().Filter(f => f
                    .Where(t => t.EquipmentListType).IsEqualTo(equipmentListType.Id)
                    .And(t => t.RoomTemplateId).IsEqualTo(room.Id))
                .Including(o => o.EquipmentListType)
                .Including(o => o.RoomTemplate)
                .WithAttributes(dbAttributeDefinitions)
                .Get()
                .Select(delegate(TemplateOccurrence occurrence)
                {
                    // Uses the first category in this list type with a matching Id. If none
                    // matches, the value is null.
                    var category = categoryGroups.GetCategories(equipmentListType).FirstOrDefault(c => c.Id == occurrence.CategoryId);
                    EquipmentListCategoryGroup categoryGroup = categoryGroups.CreateOrGetCategoryGroup(category);

                    // Each occurrence gets its own view model, while categoryGroups decides
                    // whether the group object is shared.
                    return new RoomTemplateOccurrenceViewModel(occurrence, categoryGroup);
                });
        }

        private void SetupHierarchy(IEnumerable<OccurrenceViewModel> occurrences)
        {
        }
    }
}

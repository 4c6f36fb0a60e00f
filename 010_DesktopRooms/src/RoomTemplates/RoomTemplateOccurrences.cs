/*
 * Loads, saves, deletes and prepares display properties for the template occurrences of a room
 * template. GetAllForRoom queries the shared DbItemBuilder, filtered by list type and room
 * template and optionally without sub-articles. It wraps each row in a
 * RoomTemplateOccurrenceViewModel with its category group, then links sub-occurrences to their
 * parents. Save and Delete delegate to the persister and copy its result into the view model
 * flags. EnsureAllDataIsLoaded fetches attribute values that loaded occurrences still lack.
 */
namespace Desktop.Rooms.RoomTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using Desktop.Common.Property;
    using Desktop.Rooms.Commands;
    using Desktop.Rooms.Dialogs;
    using Desktop.Rooms.EquipmentList;
    using Desktop.Rooms.EquipmentList.Finishes;
    using Desktop.Rooms.EquipmentList.RoomTemplates;

    using Domain;

    using Frontend.Controls.WPF.Property;
    using Frontend.Infrastructure;

    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Internal;
    using Infrastructure.ORM.Persistence;
    using Infrastructure.ORM.Read;
    using Infrastructure.Property.Model;

    using IHasDependentDbAttributeDefinitions = Infrastructure.ORM.Attribute.IHasDependentDbAttributeDefinitions;

    /// <inheritdoc cref="IRoomOccurrences{TTargetType}" />
    public class RoomTemplateOccurrences : IRoomOccurrences<TemplateOccurrence>
    {
        private readonly IEquipmentListCategoryGroupProvider equipmentListCategoryGroupProvider;

        private readonly IUserPermission user;

        private readonly DbItemPersisterBase<TemplateOccurrence> occurrencePersister;

        private readonly IShowSubArticlesStatus showSubArticlesStatus;

        /// <summary>
        /// Shared across calls. GetRoomOccurrences sets UseMapperDefaultFilter on it, and that flag
        /// stays set on this instance afterwards.
        /// </summary>
        private readonly DbItemBuilder<TemplateOccurrence> builder;

        public RoomTemplateOccurrences(
            IEquipmentListCategoryGroupProvider equipmentListCategoryGroupProvider,
            IUserPermission user,
            DbItemPersisterBase<TemplateOccurrence> occurrencePersister,
            IShowSubArticlesStatus showSubArticlesStatus,
            DbItemBuilder<TemplateOccurrence> builder)
        {
            this.equipmentListCategoryGroupProvider = equipmentListCategoryGroupProvider;
            this.user = user;
            this.occurrencePersister = occurrencePersister;
            this.showSubArticlesStatus = showSubArticlesStatus;
            this.builder = builder;
        }

        public Type TargetType
        {
            get { return typeof(TemplateOccurrence); }
        }

        public bool Save(IOccurrenceViewModel<TemplateOccurrence> occurrence)
        {
            // If persisting fails, IsNew and HasChanges keep their values, so the row still counts
            // as unsaved.
            if (!this.occurrencePersister.Save(occurrence.Item))
            {
                return false;
            }

            occurrence.IsNew = false;
            occurrence.HasChanges = false;
            return true;
        }

        public bool Delete(IOccurrenceViewModel<TemplateOccurrence> occurrence)
        {
            // IsDeleted is set after the persister runs; the view model flag follows the
            // persister's result.
            var deleted = this.occurrencePersister.Delete(occurrence.Item);
            occurrence.IsDeleted = deleted;
            return deleted;
        }

        public IEnumerable<IOccurrenceViewModel<TemplateOccurrence>> GetAllForRoom(
            AbstractRoom room,
            EquipmentListType type,
            IEnumerable<AttributeDefinition> attributeDefinitions)
        {
            // The cast throws for any AbstractRoom that is not a RoomTemplate. ToList is needed
            // because GetRoomOccurrences is a deferred Select: enumerating it again would create
            // new view models without the parents set below.
            var occurrences = this.GetRoomOccurrences(type, (RoomTemplate)room, attributeDefinitions).ToList();

            // The cast holds because GetRoomOccurrences only creates
            // RoomTemplateOccurrenceViewModel instances.
            SetupHierarchy(occurrences.Cast<RoomTemplateOccurrenceViewModel>());
            return occurrences;
        }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection(
            IEnumerable<AbstractOccurrence> occurrences)
        {
            // The result is a fixed list of four editable properties, always Quantity, Priority,
            // Owner and Comment in that order.
            var mapper = LegacyItemPropertyMapperFactory.Create<TemplateOccurrence>();
            var properties = new List<IDisplayablePropertyDefinition>();
            properties.Add(
                mapper.GetProperty<int>(x => x.Quantity));
            properties.Add(
                mapper.GetProperty<OccurrencePriority>(x => x.Priority));
            properties.Add(
                mapper.GetProperty<OccurrenceOwner>(x => x.Owner));
            properties.Add(
                mapper.GetProperty<string>(x => x.Comment));


            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(properties);
        }

        public void EnsureAllDataIsLoaded(
            IEnumerable<AbstractOccurrence> occurrences,
            IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions)
        {
            // Only persisted top-level occurrences are reloaded. New ones have no database row
            // yet, and sub-occurrences are skipped. An empty result returns early.
            var occurrencesToLoad = occurrences.OfType<TemplateOccurrence>().Where(t => !t.IsNew && !t.IsSubOccurrence).ToList();

            if (!occurrencesToLoad.Any())
            {
                return;
            }

            // The definitions are reused if they already form a list, so the sequence is not
            // enumerated twice.
            var propertyDefinitionsList = propertyDefinitions as IList<IDisplayablePropertyDefinition>
                                          ?? propertyDefinitions.ToList();

            // Gathers plain database definitions plus the dependents of composite definitions,
            // with Union dropping duplicates. It keeps only those missing on at least one
            // occurrence. For example, if Quantity is loaded everywhere but Comment is absent on
            // one row, only Comment is reloaded.
            var dbDefinitions = propertyDefinitionsList.OfType<DbAttributeDefinition>()
                    .Union(
                        propertyDefinitionsList.OfType<IHasDependentDbAttributeDefinitions>()
                        .SelectMany(d => d.DependentDefinitions))
                    .Where(
                        d => occurrencesToLoad.Any(
                            i => !i.HasAttribute(d)))
                    .ToList();

            if (dbDefinitions.Any())
            {
                // The reload is limited to rows whose Source column equals the given value.
                this.builder.Reload(occurrencesToLoad, dbDefinitions.ToList(), new DbFilterBuilder<TemplateOccurrence>().Where(f => f.Source).IsEqualTo("article_std_room_quantity").GetFilter());
            }
        }

        [Conditional("DEBUG")]
        private static void ValidateOccurrenceData(List<OccurrenceViewModel<TemplateOccurrence>> occurrences)
        {
            if (occurrences.DistinctByOrEmpty(ovm => ovm.UniqueRowId).Count() != occurrences.Count)
            {
                throw new InvalidOperationException("Unique row id implementation must be wrong - this will break sorting");
            }
        }

        private static void SetupHierarchy(IEnumerable<RoomTemplateOccurrenceViewModel> occurrenceVms)
        {
            // Each sub-occurrence gets as its Parent the first view model that passes
            // IsFirstParentOfLast. First() throws if no view model in the list matches.
            foreach (var occurrence in occurrenceVms.Where(occurrence => occurrence.IsSubOccurrence))
            {
                occurrence.Parent =
                    occurrenceVms.First(
                        first => IsFirstParentOfLast(first, occurrence));
            }
        }

        private static bool IsFirstParentOfLast(
            RoomTemplateOccurrenceViewModel first,
            RoomTemplateOccurrenceViewModel occurrence)
        {
            // The parent's article id is the second-to-last segment of SubOrderId. For example,
            // "12|34|56" gives "34", so the parent is the row with ArticleId 34 and the same
            // QuantityId. A SubOrderId without a '|' leaves no such segment, and the index is out
            // of range.
            var parts = occurrence.TemplateOccurrence.SubOrderId.Split('|');
            return first.TemplateOccurrence.QuantityId == occurrence.QuantityId
                    && first.TemplateOccurrence.ArticleId.ToString() == parts[parts.Length - 2];
        }

        private IEnumerable<OccurrenceViewModel<TemplateOccurrence>> GetRoomOccurrences(
            EquipmentListType equipmentListType,
            RoomTemplate room,
            IEnumerable<AttributeDefinition> dbAttributeDefinitions = null)
        {
            // Hiding sub-articles turns on the mapper's default filter and also adds the explicit
            // no-sub-articles filter below.
            builder.UseMapperDefaultFilter = !showSubArticlesStatus.ShowSubArticles;

            DbFilter filter = DbFilter.For<TemplateOccurrence>(filterBuilder => filterBuilder.Where(t => t.EquipmentListType).IsEqualTo(equipmentListType.Id).And(t => t.RoomTemplateId).IsEqualTo(room.Id));

            if (!showSubArticlesStatus.ShowSubArticles)
            {
                filter = filter.And(TemplateOccurrenceFilters.GetNoSubArticlesFilter());
            }

            // EquipmentListType and RoomTemplate are loaded with each row. The category group is
            // found by matching CategoryId among the list type's categories. FirstOrDefault passes
            // null to CreateOrGetCategoryGroup when no category matches. The Select is deferred
            // and runs once per enumeration.
            return builder.Filter(filter).Including(o => o.EquipmentListType).Including(o => o.RoomTemplate).WithAttributes(dbAttributeDefinitions).Get()
                .Select(
                    occurrence => new RoomTemplateOccurrenceViewModel(
                        occurrence,
                        equipmentListCategoryGroupProvider.CreateOrGetCategoryGroup(
                            equipmentListCategoryGroupProvider.GetCategories(equipmentListType).FirstOrDefault(
                                c => c.Id == occurrence.CategoryId)),
                        this.user));
        }
    }
}

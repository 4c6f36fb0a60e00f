/*
 * Creates, loads, saves and deletes room occurrences for the equipment-list UI, wrapping each
 * domain Occurrence in a RoomOccurrenceViewModel bound to its category group. GetAllForRoom
 * queries by room and list type through OccurrenceMapperBuilder, then links view models to parents
 * found in the same result. PropertiesGroupCollection builds the property pane from fixed
 * occurrence fields plus attributes shared by all selected occurrences. EnsureAllDataIsLoaded
 * reloads requested attributes that any occurrence lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.ORM;

namespace SYVARO.Finishes
{
    public class RoomOccurrences: IRoomOccurrences
    {
        private readonly ICategoryGroups categoryGroups;
        private readonly IProject project;
        private readonly ISqlExecuter executer;

        public RoomOccurrences(ICategoryGroups categoryGroups, IProject project, ISqlExecuter executer)
        {
            this.categoryGroups = categoryGroups;
            this.project = project;
            this.executer = executer;
        }

        public Type TargetType
        {
            get
            {
                return typeof (Occurrence);
            }
        }

        public IOccurrenceViewModel New(AbstractRoom room, EquipmentListCategory category,RoomEquipmentType roomEquipmentType,Article article)
        {
            // The new occurrence has quantity 1 and the current project's id, and is marked IsNew
            // so its view model shows red until Save clears the flag.
            var newOccurrence = new Occurrence
            {
                Article = article,
                Quantity = 1,
                CategoryId = category.Id,
                RoomEquipmentType = roomEquipmentType,
                ProjectId = project.Id
            };
              
            return new RoomOccurrenceViewModel(newOccurrence, categoryGroups.CreateOrGetCategoryGroup(category)) {IsNew = true};
        }

        public IEnumerable<IOccurrenceViewModel> GetAllForRoom(AbstractRoom room, EquipmentListType type, ICollection<AttributeDefinition> attributeDefinitions)
        {
            // ToList runs the lazy Select once, so SetupHierarchy links the same view model
            // instances that are returned; enumerating again would create new ones. The cast
            // throws InvalidCastException for anything but a Room.
            var result = GetRoomOccurrences(type, (Room) room, attributeDefinitions).ToList();
            
            SetupHierarchy(result);
            return result;
        }

        public IDisplayablePropertiesGroupCollection PropertiesGroupCollection(IEnumerable<AbstractOccurrence> occurrences)
        {
            var nonTemplateOccurrences = occurrences.OfType<Occurrence>().Select(x => (DbParametricItemDisplayablePropertiesProvider<Occurrence>) DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(x)).ToList();
            var propertyMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
            var map = nonTemplateOccurrences.Select(x => new KeyValuePair<IDisplayablePropertiesProvider, IList<AttributeDefinition>>(x, x.GetAttributesForPropertyPane(propertyMapper))).ToDictionary(x => x.Key, x => x.Value);

            // Keeps attributes present in every occurrence's list: lists {A,B} and {B,C} give
            // A,B,B,C, of which only B is in both, and Distinct leaves B. No occurrences give an
            // empty result.
            var availableAttributes =
            nonTemplateOccurrences.SelectMany(x => map[x])
                .Where(x => nonTemplateOccurrences.All(y => map[y].Contains(x)))
                .Distinct()
                .ToList();

            var occurrencePropertyMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();

            var propertyDefinitions = new List<IDisplayablePropertyDefinition>
            {
                //Occurrence
                occurrencePropertyMapper.GetProperty(x => x.Quantity),
                occurrencePropertyMapper.GetProperty(x => x.Priority),
                occurrencePropertyMapper.GetProperty(x => x.Owner),
                occurrencePropertyMapper.GetProperty(x => x.Comment)
            };

            // Only shared attributes whose StringId starts with "occurrence_data" follow the four
            // fixed fields.
            propertyDefinitions.AddRange(availableAttributes.Where(d =>d.StringId.StartsWith("occurrence_data")));
            
            return DisplayablePropertiesGroupCollection.CreateFromDefinitions(propertyDefinitions);
        }

        public void EnsureAllDataIsLoaded(IEnumerable<AbstractOccurrence> occurrences, IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions)
        {
            var nonTemplateOccurrences = occurrences.OfType<Occurrence>().ToList();

            // Collects requested database attributes, including dependents of composite
            // definitions, that at least one occurrence has not loaded; Union drops duplicates.
            var attributesMissing =
                (from d in
                     propertyDefinitions.OfType<DbAttributeDefinition>()
                         .Union(
                             propertyDefinitions.OfType<Infrastructure.ORM.Attribute.IHasDependentDbAttributeDefinitions>()
                                 .SelectMany(
                                     d => d.DependentDefinitions))
                 where nonTemplateOccurrences.Any(i => !i.HasAttribute(d))
                 select d).ToList();

            // When anything is missing, all Occurrence instances are reloaded in one call, not
            // only those lacking data.
            if (attributesMissing.Any())
            {
                //Reload batches
                new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project).Reload(
                    nonTemplateOccurrences,
                    attributesMissing.ToList(),
                    null);
            }
        }

        public IEnumerable<RoomOccurrenceViewModel> GetRoomOccurrences(EquipmentListType equipmentListType, Room room, ICollection<AttributeDefinition> dbAttributeDefinitions = null)
        {
            // Restricts to the room and list type and also loads each occurrence's Article and
            // SubArticleCategory.
            var builder = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project).
                 Filter(f =>
                     f.Where(o => o.Room).IsEqualTo(room)
                         .And(o => o.EquipmentListType).IsEqualTo(equipmentListType)).
                Including(o => o.Article).
                Including(o => o.SubArticleCategory);

            // The category is matched by CategoryId among the list type's categories; with no
            // match, null goes to CreateOrGetCategoryGroup.
            return builder.WithAttributes(dbAttributeDefinitions).Get().
                Select(occurrence => new RoomOccurrenceViewModel(occurrence, categoryGroups.CreateOrGetCategoryGroup(categoryGroups.GetCategories(equipmentListType).FirstOrDefault(c=>c.Id == occurrence.CategoryId))));
        }

        public bool Save(IOccurrenceViewModel occurrence)
        {
            // IsNew is cleared before saving, so it stays cleared even when Save returns false.
            occurrence.IsNew = false;
            return DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(occurrence.Item).Save();
        }

        public bool Delete(IOccurrenceViewModel occurrence)
        {
            occurrence.IsDeleted = false;
            // The cast requires Item to be an Occurrence, otherwise InvalidCastException is
            // thrown.
            return new DbItemPersister<Occurrence>(null).Delete((Occurrence) occurrence.Item);
        }

        private void SetupHierarchy(IEnumerable<RoomOccurrenceViewModel> occurrenceVms)
        {
            foreach (var occurrence in occurrenceVms.Where(occurrence => occurrence.RoomOccurrence.ParentOccurrenceId != 0 || occurrence.RoomOccurrence.ParentOccurrenceId == null))
            {
                // Parents are searched only within this list; an absent parent leaves Parent null.
                occurrence.Parent = occurrenceVms.FirstOrDefault(o => o.RoomOccurrence.Id == occurrence.RoomOccurrence.ParentOccurrenceId);
            }
        }
    }
}

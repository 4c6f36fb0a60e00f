/*
 * Loads, edits and persists the equipment occurrences of one room for a given equipment list type.
 * GetAllForRoom queries the occurrences through GetRoomOccurrences, wraps each in a
 * RoomOccurrenceViewModel with its category group, and then links child view models to their
 * parents. PropertiesGroupCollection builds the property pane for a multi-selection from fixed
 * occurrence fields plus the attributes every selected item shares. EnsureAllDataIsLoaded reloads
 * attribute values that some occurrences lack. Save and Delete go through the injected persister,
 * and Save then reloads the item and saves its displayable properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Configuration;
using Desktop.Common.Events;
using Desktop.Common.Managers;
using Desktop.Common.Occurrences.Providers;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Rooms;
using Domain;
using Frontend.Controls.WPF.Property;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;
using Infrastructure.Property.Model;
using Infrastructure.ORM.Internal;

namespace Desktop.Rooms.RoomDialog
{
	public class RoomOccurrences : IRoomOccurrences<Occurrence>
	{
		private readonly IEquipmentListCategoryGroupProvider equipmentListCategoryGroupProvider;
		private readonly IUserPermission user;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
		private readonly DbItemPersisterBase<Occurrence> occurrencePersister;
		private readonly IArticleLevelInheritedPropertiesManager inheritedPropertiesManager;
		private readonly IItemPropertyMapper<Occurrence> mapper;
		private readonly IShowSubArticlesStatus showSubArticlesStatus;

		public RoomOccurrences(
			IEquipmentListCategoryGroupProvider equipmentListCategoryGroupProvider, 
			IUserPermission user, 
			IDbItemBuilderFactory itemMapperBuilderFactory,
			DbItemPersisterBase<Occurrence> occurrencePersister,
			IArticleLevelInheritedPropertiesManager inheritedPropertiesManager,
			IItemPropertyMapper<Occurrence> mapper, 
			IShowSubArticlesStatus showSubArticlesStatus)
		{
			this.equipmentListCategoryGroupProvider = equipmentListCategoryGroupProvider;
			this.user = user;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
			this.occurrencePersister = occurrencePersister;
			this.inheritedPropertiesManager = inheritedPropertiesManager;
			this.mapper = mapper;
			this.showSubArticlesStatus = showSubArticlesStatus;
		}

		public Type TargetType
		{
			get { return typeof(Occurrence); }
		}

		/// <summary>
		/// The room must be a Room, because it is cast before the query runs.
		/// </summary>
		public IEnumerable<IOccurrenceViewModel<Occurrence>> GetAllForRoom(AbstractRoom room, EquipmentListType type, IEnumerable<AttributeDefinition> attributeDefinitions)
		{
			type.ThrowIfNull("type");
			room.ThrowIfNull("room");
			attributeDefinitions.ThrowIfNullOrEmpty("attributeDefinitions");

			// ToList fixes one set of view model instances; without it, SetupHierarchy and the
			// caller would each enumerate the deferred Select and get different objects, so the
			// Parent links would be lost.
			var occurrenceVms = GetRoomOccurrences(type, (Room)room, attributeDefinitions).ToList();
			SetupHierarchy(occurrenceVms);

			return occurrenceVms;
		}

		public IDisplayablePropertiesGroupCollection PropertiesGroupCollection(IEnumerable<AbstractOccurrence> occurrences)
		{
			var abstractOccurrences = occurrences.ToList();
			// OfType drops template occurrences, which are not Occurrence; the cast expects the
			// provider manager to return an OccurrenceDisplayablePropertiesProvider for each
			// Occurrence.
			var nonTemplateOccurrences =
				abstractOccurrences.OfType<Occurrence>().Select(x => (OccurrenceDisplayablePropertiesProvider) DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(x)).ToList();

			// Gets a collection of lists of the attributes of each type of OccurrenceDisplayablePropertiesProvider (and if the item
			// is part of a list, the attributes from the list are also added) and then ensures that all lists are the same.
			// I.e. the common properties are exactly those which are a part of all selected occurrence list items.
			var map = nonTemplateOccurrences
				.Select(x => new KeyValuePair<IDisplayablePropertiesProvider, IList<AttributeDefinition>>(x, x.GetAttributesForPropertyPane(mapper)))
				.ToDictionary(x => x.Key, x => x.Value);

			// If A has {x, y} and B has {y, z}, only y is kept; Distinct removes the copies that
			// SelectMany yields once per item. With no Occurrence selected the list is empty.
			var commonAttributes =
				nonTemplateOccurrences.SelectMany(x => map[x]).Where(x => nonTemplateOccurrences.All(y => map[y].Contains(x))).Distinct().ToList();

			var existingQuantity = mapper.GetProperty(x => x.ExistingQuantity).AsProxy();

			// Existing quantity becomes read-only if any selected occurrence has a real existing
			// quantity above zero.
			existingQuantity.IsReadOnly =
				abstractOccurrences.OfType<Occurrence>().Any(o => o.RealExistingQuantity > 0);

			// Only attributes whose StringId starts with "occurrence_data", compared ordinally, go
			// to the pane.
			IEnumerable<AttributeDefinition> occurrenceAttributes = commonAttributes
                    .Where(d => d.StringId.StartsWith("occurrence_data", StringComparison.Ordinal));

		    var inheritedViewFilter =
		        inheritedPropertiesManager.GetViewFilter(
		            nonTemplateOccurrences.Select(o => ((Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Occurrence>)o).Item.Article));
		    // A null filter from the inherited properties manager leaves the occurrence attributes
		    // unfiltered.
		    if (inheritedViewFilter != null)
		    {
		        occurrenceAttributes = occurrenceAttributes
		            .Where(f => inheritedViewFilter.IsPropertyIncluded(f));
		    }
	        
            // The five fixed occurrence fields always come first, and the filtered attributes
            // follow in their existing order.
            var bothDefinitions = new List<IDisplayablePropertyDefinition>
			{
				mapper.GetProperty(x => x.Quantity),
				existingQuantity,
				mapper.GetProperty(x => x.Priority),
				mapper.GetProperty(x => x.Owner),
				mapper.GetProperty(x => x.Comment)
			};
			bothDefinitions.AddRange(occurrenceAttributes);

			return DisplayablePropertiesGroupCollection.CreateFromDefinitions(bothDefinitions);
		}

		/// <summary>
		/// An attribute counts as outdated when at least one occurrence lacks it. Then all
		/// non-template occurrences are reloaded once for those definitions; if none is missing,
		/// nothing is read.
		/// </summary>
		public void EnsureAllDataIsLoaded(IEnumerable<AbstractOccurrence> occurrences, IEnumerable<IDisplayablePropertyDefinition> propertyDefinitions)
		{
			var nonTemplateOccurrences = occurrences.OfType<Occurrence>().ToList();
			var outdatedDefinitions =
				propertyDefinitions.OfType<AttributeDefinition>()
					.Where(d => nonTemplateOccurrences.Any(i => !i.HasAttribute(d)))
					.ToList();

			if (outdatedDefinitions.Any())
			{
				itemMapperBuilderFactory.Get<Occurrence>()
					.Reload(nonTemplateOccurrences, outdatedDefinitions.ToList<IAttributeDefinition>());
			}
		}

		
		public IEnumerable<RoomOccurrenceViewModel> GetRoomOccurrences(EquipmentListType equipmentListType, Room room, IEnumerable<AttributeDefinition> dbAttributeDefinitions = null)
		{
			DbItemBuilder<Occurrence> occurrenceMapperBuilder = itemMapperBuilderFactory.Get<Occurrence>();

			// Only occurrences of this room and this equipment list type match; sub-articles are
			// excluded unless the user has chosen to show them.
			DbFilter filter = DbFilter.For<Occurrence>(filterBuilder => filterBuilder
				.Where(o => o.Room).IsEqualTo(room)
				.And(o => o.EquipmentListType).IsEqualTo(equipmentListType));
			
			if (!showSubArticlesStatus.ShowSubArticles)
			{
				filter = filter.And(OccurrenceFilters.GetNoSubArticlesFilter());
			}

			// The article, priority, sub-article category and list type are loaded with each
			// occurrence, together with the requested attribute values.
			IEnumerable<Occurrence> occurrences = occurrenceMapperBuilder
				.Filter(filter)
                .Including(o => o.Article)
				.Including(o => o.Priority)
				.Including(o => o.SubArticleCategory)
				.Including(o => o.EquipmentListType)
				.WithAttributes(dbAttributeDefinitions)
				.Get();

			// The category is looked up by the occurrence's CategoryId among the categories of
			// this list type. If no category matches, FirstOrDefault passes null to
			// CreateOrGetCategoryGroup. The Select is deferred, so each enumeration builds new
			// view models.
			return occurrences.Select(occurrence => new RoomOccurrenceViewModel(occurrence, 
												equipmentListCategoryGroupProvider.CreateOrGetCategoryGroup(equipmentListCategoryGroupProvider.GetCategories(equipmentListType).FirstOrDefault(c => c.Id == occurrence.CategoryId)), 
												user));
		}

		public bool Save(IOccurrenceViewModel<Occurrence> occurrence)
		{
			var o = occurrence.Item;

			// If the persister fails, the view model keeps its IsNew and HasChanges flags.
			if (!occurrencePersister.Save(o))
			{
				return false;
			}

			// Ensure new occurrences are refetched successfully.
			itemMapperBuilderFactory.Get<Occurrence>().Reload(o);
			// The flags are reset before the property save, so they stay cleared even when that
			// save returns false.
			occurrence.IsNew = false;
			occurrence.HasChanges = false;

			// Persist properties
			return
				DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(o).Save();
		}

		public bool Delete(IOccurrenceViewModel<Occurrence> occurrence)
		{
			// IsDeleted is set before the persister runs, so it stays true even if the delete
			// returns false.
			occurrence.IsDeleted = true;
			return occurrencePersister.Delete(occurrence.Item);
		}

		/// <summary>
		/// Because the method is Conditional("DEBUG"), calls to it are dropped from builds where
		/// DEBUG is not defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private static void ValidateOccurrenceData(List<RoomOccurrenceViewModel> occurrences)
		{
			// The unique row identifiers much be unique, or sorting will break
			if (occurrences.DistinctByOrEmpty(ovm => ovm.UniqueRowId).Count() != occurrences.Count)
			{
				throw new InvalidOperationException("Unique row id implementation must be wrong - this will break sorting");
			}
		}

		private static void SetupHierarchy(IEnumerable<RoomOccurrenceViewModel> occurrenceVms)
		{
			// A null or zero ParentOccurrenceId marks a top-level row. A parent outside this list
			// leaves Parent null. Each child scans the whole list, so the cost grows with the
			// square of the row count.
			foreach (var occurrence in occurrenceVms.Where(o => o.RoomOccurrence.ParentOccurrenceId.HasValue && o.RoomOccurrence.ParentOccurrenceId != 0))
			{
				occurrence.Parent = occurrenceVms.FirstOrDefault(o => o.RoomOccurrence.Id == occurrence.RoomOccurrence.ParentOccurrenceId);
			}
		}
	}
}

/*
 * Provides the room variant of the model equipment list. It passes every dependency to the base
 * view model, sets the room attribute configuration for the given command data, and limits the
 * model items to Revit rooms. RoomRead copies a room's name, number and unique id out of a spatial
 * element into a plain object.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI.Selection;
using Desktop.Systems;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Integration.Concepts;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using static Torvoza.Galtenix.Revit.RevitServices.RevitObjectFilter;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Preferences;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Only the room configuration it sets and GetModelItems are defined here; all other behavior
    /// is inherited from ModelEquipmentListViewModel.
    /// </summary>
    public class RoomModelEquipmentListViewModel : ModelEquipmentListViewModel
    {
        /// <summary>
        /// The parameters match the base constructor one for one and in the same order. Adding or
        /// reordering a base dependency means changing both lists together.
        /// </summary>
        public RoomModelEquipmentListViewModel(IRevitCommandData data, GaltenixRevitPlugin plugin, IAttributeConfigurationExtended articleAttributeConfiguration, IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider, IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider, IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository, PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory, Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider, Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel, Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer, IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory, IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory, IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> fakeAggregateOccurrenceColumnBuilderFactoryFactory, IInjectionFactory<IColumnBuilder> columnBuilderFactory, IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper, Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory, Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister, Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory, IAttributeConfigurationGrouper attributeConfigurationGrouper, Lazy<Desktop.Common.Files.IFilePersisterServiceFactory> filePersisterServiceFactory, IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider, IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory, IInjectionFactory<IDocumentCategoryCache> categoryCache, IMessageBoxService messageBoxService, IUserPreferenceService userPreferenceService, IDbItemBuilderFactory itemMapperBuilderFactory, Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, bool, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher, IItemPropertyMapperFactory itemPropertyMapperFactory, IListExporter listExporter)
            : base(data, plugin, articleAttributeConfiguration, defaultAttributeConfigurationProvider, categoryAttributeConfigurationProvider, occurrenceAttributeConfigurationRepository, plannedArticleStorageProxyFactory, getOccurrenceServiceProvider, getOccurrenceServiceProviderInModel, getOccurrenceSyncer, classificationEntryColumnBuilderFactory, articleColumnBuilderFactory, fakeAggregateOccurrenceColumnBuilderFactoryFactory, columnBuilderFactory, itemPropertyMapper, configEditorViewModelFactory, categorySelectionRegistryPersister, attributeConfigurationFactory, attributeConfigurationGrouper, filePersisterServiceFactory, mergedConfigProvider, categoryConfigurationGroupFactory, categoryCache, messageBoxService, userPreferenceService, itemMapperBuilderFactory, buildOccurrenceMatcher, itemPropertyMapperFactory, listExporter)
        {
            // This is assigned after the base constructor has finished, so any base constructor
            // logic sees the property before it is set. The value comes from the plugin singleton,
            // not from the injected parameters.
            UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
        }

        /// <summary>
        /// The return type is SpatialElement, but the query asks for the Room type, so spaces and
        /// other spatial elements are left out. roomFilter and selection are passed to RevitUtils
        /// unchanged.
        /// </summary>
        public override IEnumerable<SpatialElement> GetModelItems(RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
        {
            return RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(roomFilter, data, selection);
        }
    }

    /// <summary>
    /// Holds only strings, so it keeps no reference to the Revit element it was copied from.
    /// </summary>
    public class RoomRead
    {
        /// <summary>
        /// The three values are read once, and later changes to the room do not show in the result.
        /// A null room throws when its Name is read.
        /// </summary>
        public static RoomRead Preserve(SpatialElement room)
        {
            return new RoomRead() {Name = room.Name, Number = room.Number, UniqueId = room.UniqueId};
        }

        public string Name { get; set; }

        public string Number { get; set; }

        public string UniqueId { get; set; }

    }
}

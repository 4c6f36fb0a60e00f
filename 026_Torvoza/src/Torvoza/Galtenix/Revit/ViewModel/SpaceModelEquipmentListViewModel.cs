/*
 * Shows the equipment list for spaces in a Revit model by reusing the generic model equipment list
 * view model. The constructor hands all of its dependencies unchanged to the base class, then sets
 * the space attribute configuration that the list uses. GetModelItems is the single override: it
 * decides which spatial elements the list works on by returning Revit spaces picked by the given
 * filter kind.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrences;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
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
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Files;
using Desktop.Rooms;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Differs from its base only in which configuration is set after construction and in which
    /// element type GetModelItems returns.
    /// </summary>
    public class SpaceModelEquipmentListViewModel : ModelEquipmentListViewModel
    {
        /// <summary>
        /// Every parameter goes straight to the base constructor in the same order, and this class
        /// keeps none of them itself. Adding or removing a dependency therefore means changing both
        /// constructor signatures together.
        /// </summary>
        public SpaceModelEquipmentListViewModel(
            IRevitCommandData data,
            GaltenixRevitPlugin plugin,
            IAttributeConfigurationExtended articleAttributeConfiguration,
            IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
            IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
            IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
            PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory,
            Func<IAttributeConfiguration, LoadOccurrencesFilter, IStorageAnyOccurrence> getOccurrenceServiceProvider,
            Func<IAttributeConfiguration, IPlannedOccurrenceStorageInModel> getOccurrenceServiceProviderInModel,
            Func<ICanGetMergedCondigurationForCategory, bool, IAddonOccurrenceSyncer<RevitInstance>> getOccurrenceSyncer,
            IInjectionFactory<IColumnBuilder<ClassificationEntry>> classificationEntryColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
            IInjectionFactory<IColumnBuilder<FakeAggregateOccurrence>> aggregateOccurrenceColumnBuilderFactory,
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder> columnBuilderFactory,
            IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            Lazy<ICategorySelectionRegistryPersister> categorySelectionRegistryPersister,
            Lazy<IAttributeConfigurationFactory> attributeConfigurationFactory,
            IAttributeConfigurationGrouper attributeConfigurationGrouper,
            Lazy<IFilePersisterServiceFactory> filePersisterServiceFactory,
            IInjectionFactory<IItemCategoryAttributeConfigurationProvider> mergedConfigProvider,
            IInjectionFactory<ICategoryConfigurationGroupFactory> categoryConfigurationGroupFactory,
            IInjectionFactory<IDocumentCategoryCache> categoryCache,
            IMessageBoxService messageBoxService,
            IUserPreferenceService userPreferenceService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            Func<IAttributeConfigurationExtended, ICanGetMergedCondigurationForCategory, bool, ICanMatchOccurrences<RevitInstance>> buildOccurrenceMatcher,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            IListExporter listExporter)
            : base(data,
            plugin,
            articleAttributeConfiguration,
            defaultAttributeConfigurationProvider,
            categoryAttributeConfigurationProvider,
            occurrenceAttributeConfigurationRepository,
            plannedArticleStorageProxyFactory,
            getOccurrenceServiceProvider,
            getOccurrenceServiceProviderInModel,
            getOccurrenceSyncer,
            classificationEntryColumnBuilderFactory,
            articleColumnBuilderFactory,
            aggregateOccurrenceColumnBuilderFactory,
            columnBuilderFactory,
            itemPropertyMapper,
            configEditorViewModelFactory,
            categorySelectionRegistryPersister,
            attributeConfigurationFactory,
            attributeConfigurationGrouper,
            filePersisterServiceFactory,
            mergedConfigProvider,
            categoryConfigurationGroupFactory,
            categoryCache,
            messageBoxService,
            userPreferenceService,
            itemMapperBuilderFactory,
            buildOccurrenceMatcher,
            itemPropertyMapperFactory,
            listExporter)
        {
            // Runs after the base constructor, so it replaces whatever
            // UniqueRoomAttributeConfiguration the base set. The value is read through the static
            // GaltenixRevitPlugin.Plugin for this command's data, not through the plugin argument.
            UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
        }


        /// <summary>
        /// Returns Space elements, the mechanical spatial elements, as the model items of this
        /// list. The filter kind, command data and current selection are passed on to RevitUtils
        /// without change.
        /// </summary>
        public override IEnumerable<SpatialElement> GetModelItems(RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection)
        {
            return RevitUtils.GetRevitElements<Space>(roomFilter, data, selection);
        }
    }
}
